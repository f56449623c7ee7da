using DYMO.Rhino.Common.Events;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino._110Block.Models
{
    /// <summary>
    /// The editor state and data mapping events the 110-block model answers while it is open.
    /// </summary>
    public partial class _110BlockEditorModel
    {
        private void SubscribeToSpecialEvents()
        {
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            _editorStatePropertyChangedEventTicket = EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);

            DataMappingChangedEvnt = EventAggregator.GetEvent<DataMappingChangedEvent>();
            _dataMappingChangedEventEventTicket = DataMappingChangedEvnt.Subscribe(HandleMappingChanged);
        }

        /// <summary>
        /// A mapping change redraws the label, unless a bulk change is still going on.
        /// </summary>
        private void HandleMappingChanged(DataMappingChanges changes)
        {
            if (!StateBulkChangeInProcess)
            {
                OnPropertyChanged("DataMapping");
            }
        }
    }
}
