/*
 * Holds the state of a right-to-know template picker. The constructor marks each template with
 * whether it is shown on the management screen and preselects the one whose ID matches a given
 * string. Later selection changes are reported twice, once as a property notification and once
 * through SelectedRTKTrackingTemplateChanged.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;
using DYMO.Rhino.RightToKnow.Templates;
using DYMO.WPFCommon.ViewModels;

namespace DYMO.Rhino.RightToKnow.Templates
{
    public delegate void SelectedRTKTemplateChangedHandler(RTKTemplate newTemplate);

    public class RTKTemplateViewModel : BasePropertyNotify
    {
        #region Events
        public event SelectedRTKTemplateChangedHandler SelectedRTKTrackingTemplateChanged;
        #endregion

        #region Properties

        IDZConsumable _currentCassette; 

        Brush _previewBrush;
        public Brush PreviewBrush
        {
            get { return _previewBrush; }
            set 
            {
                _previewBrush = value;
                OnPropertyChanged("PreviewBrush");
            }
        }

        RTKTemplateAdapter _templateData;
        public RTKTemplateAdapter TemplateData
        {
            get { return _templateData; }
            set 
            {
                _templateData = value;
                OnPropertyChanged("TemplateData");
            }
        }

        RTKTemplate _selectedTemplate;
        public RTKTemplate SelectedTemplate
        {
            get { return _selectedTemplate; }
            set 
            {
                _selectedTemplate = value;
                OnPropertyChanged("SelectedTemplate");
                // Fires on every assignment, even for an unchanged value or null. The
                // constructor's preselection runs before any handler can subscribe, so that first
                // choice is never reported through this event.
                if (SelectedRTKTrackingTemplateChanged != null)
                    SelectedRTKTrackingTemplateChanged(value);
            }
        }

        #endregion Properties

        public RTKTemplateViewModel(ITemplateAdapter templateData, IDZConsumable currentCassette, string selectedID,
            Brush previewBrush, bool _ForManagementScreen = false)
        {
            PreviewBrush = previewBrush;
            // Expects an RTKTemplateAdapter, because any other adapter type casts to null here.
            TemplateData = templateData as RTKTemplateAdapter;
            _currentCassette = currentCassette;

            foreach (RTKTemplate item in TemplateData.Templates)
            {
                item.ForManagementScreen = _ForManagementScreen;
                // The _selectedTemplate check means only the first matching template is selected.
                // IDs are compared as text, ignoring letter case. The loop still runs to the end,
                // so every template receives the ForManagementScreen flag.
                if (_selectedTemplate == null && (item.ID.ToString()).Equals(selectedID, StringComparison.CurrentCultureIgnoreCase))
                {
                    SelectedTemplate = item;
                }
            }
        }
    }
}
