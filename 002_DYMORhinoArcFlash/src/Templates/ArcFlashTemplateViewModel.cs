/*
 * Holds the arc flash templates offered for selection, the brush used to preview them and the
 * template currently selected, notifying bindings on each change. The constructor sets
 * ForManagementScreen on every template and preselects the first one whose ID text matches the
 * given ID, ignoring case. Setting SelectedTemplate raises a property change and also calls
 * SelectedArcFlashTemplateChanged subscribers with the new template.
 */
using System;
using System.Windows.Media;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.ArcFlash.Templates
{
    public delegate void SelectedArcFlashTemplateChangedHandler(ArcFlashTemplate newTemplate);

    public class ArcFlashTemplateViewModel : BasePropertyNotify
    {
        public event SelectedArcFlashTemplateChangedHandler SelectedArcFlashTemplateChanged;

        private IDZConsumable _currentCassette;
        private Brush _previewBrush;
        private ArcFlashTemplateAdapter _templateData;
        private ArcFlashTemplate _selectedTemplate;

        public ArcFlashTemplateViewModel(ITemplateAdapter templateData, IDZConsumable currentCassette, string selectedID,
            Brush previewBrush, bool forManagementScreen = false)
        {
            PreviewBrush = previewBrush;
            // The loop below requires templateData to be an ArcFlashTemplateAdapter, because the
            // as-cast gives null for any other type.
            TemplateData = templateData as ArcFlashTemplateAdapter;
            _currentCassette = currentCassette;

            foreach (ArcFlashTemplate item in TemplateData.Templates)
            {
                item.ForManagementScreen = forManagementScreen;
                // The null check keeps the first match, so later items with the same ID don't
                // replace it; a null selectedID never matches, which leaves nothing selected.
                if (_selectedTemplate == null && item.ID.ToString().Equals(selectedID, StringComparison.CurrentCultureIgnoreCase))
                {
                    SelectedTemplate = item;
                }
            }
        }

        public Brush PreviewBrush
        {
            get { return _previewBrush; }
            set
            {
                _previewBrush = value;
                OnPropertyChanged("PreviewBrush");
            }
        }

        public ArcFlashTemplateAdapter TemplateData
        {
            get { return _templateData; }
            set
            {
                _templateData = value;
                OnPropertyChanged("TemplateData");
            }
        }

        public ArcFlashTemplate SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                _selectedTemplate = value;
                OnPropertyChanged("SelectedTemplate");
                // This fires even when the value is unchanged or null, and the constructor's
                // preselection fires it before any caller can have subscribed.
                if (SelectedArcFlashTemplateChanged != null)
                {
                    SelectedArcFlashTemplateChanged(value);
                }
            }
        }
    }
}
