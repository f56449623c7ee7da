/*
 * Sheet editor model that exposes the state's StartCell and adds a StartCell notification to the
 * base state-change handling.
 */
namespace DYMO.Rhino.SelfLam.Models
{
    using DYMO.DLS.Runtime;
    using DYMO.Rhino.Common.Events;
    using System.Collections.Generic;

    public class SheetSelfLamEditorModel : BaseSelfLamEditorModel<SheetSelfLamEditorState>
    {
        public KeyValuePair<int, int> StartCell
        {
            get { return EditorState.StartCell; }
            set { EditorState.StartCell = value; }
        }

        /// <summary>
        /// The base handler runs first; then StartCell, if it is among the changed properties, is
        /// re-raised under its own name for bindings.
        /// </summary>
        protected override void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            base.HandleStatePropertyChanged(changes);

            foreach (var prop in changes.ChangedProperties)
            {
                if (prop == SelfLamEditorState.StartCellName)
                {
                    OnPropertyChanged(prop);
                }
            }
        }
    }
}
