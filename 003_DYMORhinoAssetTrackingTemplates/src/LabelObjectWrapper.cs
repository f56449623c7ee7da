/*
 * Pairs a display name with a selection flag for list binding. Only IsSelected raises a change
 * notification, while Name changes do not.
 */
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.AssetTracking.Templates
{
    public class LabelObjectWrapper : BasePropertyNotify
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public string Name { get; set; }


        public LabelObjectWrapper(string name) { Name = name; }
    }
}
