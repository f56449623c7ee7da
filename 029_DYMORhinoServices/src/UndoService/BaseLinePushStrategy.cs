namespace DYMO.Rhino.Services.UndoService
{
    /// <summary>
    /// Push mode strategy
    /// Every push clears stack, including baseline object
    /// </summary>
    public class BaseLinePushStrategy : IStrategy
    {
        /// <summary>
        /// Gets or sets the undo service parent.
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        public UnDoService Service { private get; set; }

        /// <summary>
        /// Pushes the specified undo memento.
        /// </summary>
        /// <param name="memento">The memento.</param>
        public void Push(UndoMemento memento)
        {
            Service._stack.Clear();

            if (memento.IsBase == false)
            {
                memento = new UndoMemento(
                    Service.EditorStateService.CurrentEditorState,
                    Service.LabelService.CurrentLabel, 
                    Service.DataMappingService.CurrentDataMapping,
                    Service.DataService.CurrentDataAggregator,
                    Service.ConsumableService.CurrentSKU);
            }

            Service._stack.Push(memento);
        }

        /// <summary>
        /// Suspends the started.
        /// </summary>
        public void SuspendStarted()
        {
        }

        /// <summary>
        /// Suspends the completed.
        /// </summary>
        public void SuspendCompleted(bool skipLabelChanged)
        {
        }
    }
}
