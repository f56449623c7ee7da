/*
 * Holds a named label object with a selectable flag. Setting the flag raises an IsSelected change
 * notification, so bound list views follow selection toggles.
 */
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.ViewModels;

namespace DYMO.Rhino.RightToKnow.Templates
{
    public class LabelObjectWrapper : BasePropertyNotify
    {
        bool _isSelected;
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

        public LabelObjectWrapper(string name)
        {
            Name = name;
        }
    }
}
