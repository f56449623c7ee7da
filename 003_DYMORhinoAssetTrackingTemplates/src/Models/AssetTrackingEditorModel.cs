/*
 * Editor model for asset tracking labels that keeps the label outline in step with the editor
 * state's ShowOutline. It also updates the templates when a cassette with the asset tracking
 * layout arrives.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;

namespace DYMO.Rhino.AssetTracking.Models
{
    public class AssetTrackingEditorModel : ObjectLayoutEditorModel<AssetTrackingEditorState>
    {
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // The event is kept in a property so that UnSubscribeToEvents removes the handler from
            // the same event object.
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            // This requires SubscribeToEvents to have run first, since that call sets the
            // property.
            EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
        }

        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            foreach (string property in changes.ChangedProperties)
            {
                if (property == TemplateObjectLayoutEditorState.SHOW_OUTLINE)
                {
                    this.LabelHelper.OutlineLabel = EditorState.ShowOutline;
                }
            }
        }

        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if (cassette != null)
            {
                // A cassette whose layout types share nothing with AssetTracking returns early
                // without notifying; a null cassette skips the template update but still raises
                // LabelImageSource.
                if (!cassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.AssetTracking))
                {
                    return;
                }
                TemplateService.UpdateTemplate();
            }

            OnPropertyChanged("LabelImageSource");
        }

        protected override void UpdateLabelLayout()
        {
            if (CurrentLabel == null)
            {
                return;
            }
            // The outline flag is copied from the state onto the service's label before the base
            // rebuilds the layout.
            this.LabelService.CurrentLabel.IsOutlined = EditorState.ShowOutline;

            base.UpdateLabelLayout();
        }
    }
}
