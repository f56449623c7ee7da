/*
 * Wraps a consumable as a selectable list item with a preview label. IsSelected and PreviewLabel
 * raise change notifications, and ToString shows the consumable's paper name.
 */
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.AssetTracking.Templates
{
    public class DieCutWrapper : BasePropertyNotify, ILabelPreview
    {
        private bool _isSelected;

        public IDZConsumable Consumable { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        private Label _previewLabel;

        public DieCutWrapper(IDZConsumable consumable)
        {
            Consumable = consumable;
        }

        public Label PreviewLabel
        {
            get { return _previewLabel; }
            set
            {
                _previewLabel = value;
                OnPropertyChanged("PreviewLabel");
            }
        }

        public override string ToString()
        {
            // Assumes Consumable and its InternalPaperInfo are non-null, which the constructor
            // does not check.
            return Consumable.InternalPaperInfo.Name;
        }
    }
}
