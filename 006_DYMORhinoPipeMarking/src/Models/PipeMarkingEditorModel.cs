/*
 * Editor model for pipe-marking labels that keeps the label layout in step with cassette and
 * editor-state changes. The constructor prepares data mapping for the label's text object.
 * Subscribed events then route state changes, and continuous cassette changes, to
 * UpdateLabelLayout.
 */
using System.Linq;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using Microsoft.Practices.Prism.Events;

namespace DYMO.Rhino.PipeMarking.Models
{
    public class PipeMarkingEditorModel : BaseLabelEditorModel<PipeMarkingEditorState>
    {
        #region Members

        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        #endregion
        /// <summary>
        /// Auto mapping is turned off, and the first TextObject on the current label gets a
        /// DataMapping keyed by its name. The mapping is added only when none already targets that
        /// name, and a label without a text object gets none.
        /// </summary>
        public PipeMarkingEditorModel()
            : base()
        {
            this.DataMappingService.AutoMappingOn = false;
            var lblobj = CurrentLabel.LabelObjects.Where(o => o is TextObject).FirstOrDefault();

            if (lblobj != null)
            {
                if (this.DataMappingService.CurrentDataMapping.Where(datamap => datamap.TargetFieldName == lblobj.Name).Count() <= 0)
                    this.DataMappingService.CurrentDataMapping.Add(new WPFCommon.DataSourceClasses.DataMapping(lblobj.Name));
            }
        }

        #region Methods
        #region Events
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // The event is kept in a property so UnSubscribeToEvents can detach the same handler.
            // That method depends on this one having run first.
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
        }
        #endregion

        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            // Null or non-continuous cassettes return before the base handler runs.
            if (cassette == null || !cassette.LabelLayoutType.IsContinuous())
            {
                return;
            }

            base.HandleCassetteChanged(cassette);

            var labelInfo = LabelService.CurrentLabel.Info as ContinuousLabelInfo;

            // The layout is rebuilt when there is no custom paper info yet, or when its width
            // differs from the related tape width in pixels.
            if (labelInfo.CustomPaperInfo == null || labelInfo.CustomPaperInfo.Width != ConsumableService.RelatedDZSKU.TapeWidthPixels)
            {
                UpdateLabelLayout();
            }
        }

        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            // The layout is rebuilt only when at least one property is reported as changed.
            if (changes.ChangedProperties.Count > 0)
            {
                UpdateLabelLayout();
            }
        }

        /// <summary>
        /// Delegates to the active configuration's GetMinLength with the SKU label width and pipe
        /// diameter. ASME04, for example, returns 0.
        /// </summary>
        private double GetMinFromStandard()
        {
            return EditorState.CurrentLabelConfiguration.GetMinLength(ConsumableService.RelatedDZSKU.LabelWidth, EditorState.PipeDiameter);
        }
        #endregion
    }
}
