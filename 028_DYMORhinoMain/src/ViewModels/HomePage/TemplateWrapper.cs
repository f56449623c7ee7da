/*
 * Holds the bindable data for one template category on the home page: its display and resource
 * names, a date template path, its template pack, an icon and filter content. Three of its string
 * setters raise change notification by name. The editor name is set without notification and is
 * derived from the display name by a fixed mapping.
 */
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.WPFCommon.MVVM;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public class TemplateWrapper : BasePropertyNotify
    {
        private string displayNameProperty;
        private string ResourcedisplayNameProperty;
        private string EditorNameProperty;
        private string DateTemplatePathProperty;

        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string displayName
        {
            get
            {
                return displayNameProperty;
            }
            set
            {
                displayNameProperty = value;
                // Setting the display name does not update EditorName; only SetEditorName derives
                // that value.
                OnPropertyChanged("displayName");
            }
        }
        public string ResourcedisplayName
        {
            get
            {
                return ResourcedisplayNameProperty;
            }
            set
            {
                ResourcedisplayNameProperty = value;
                OnPropertyChanged("ResourcedisplayName");
            }
        }
        /// <summary>
        /// Its setter raises no change notification, so bound views are not told when the value
        /// changes.
        /// </summary>
        public string EditorName
        {
            get
            {
                return EditorNameProperty;
            }
            set
            {
                EditorNameProperty = value;
            }
        }

        public string DateTemplatePath
        {
            get
            {
                return DateTemplatePathProperty;
            }
            set
            {
                DateTemplatePathProperty = value;
                OnPropertyChanged("DateTemplatePath");
            }
        }

        public ITemplatePack TemplatePack { get; set; }

        /// <summary>
        /// Gets or sets the template icone.
        /// </summary>
        /// <value>
        /// The template icone.
        /// </value>
        public ImageSource TemplateIcone { get; set; }

        public UserControl filtercontent { get; set; }

        /// <summary>
        /// Maps the display name to an editor name by exact, case-sensitive string matching; a null
        /// or unrecognized name yields an empty string. Note that "Safety" maps to
        /// "TerminalBlockEditor".
        /// </summary>
        void SetEditorName()
        {
            switch (displayName)
            {
                case "Patch Panel":
                    EditorName = "PatchPanelEditor";
                    break;
                case "Asset Tracking":
                    EditorName = "AssetTrackingEditor";
                    break;
                case "Materials Management":
                    EditorName = "MaterialsManagementEditor";
                    break;
                case "Safety":
                    EditorName = "TerminalBlockEditor";
                    break;
                default:
                    EditorName = string.Empty;
                    break;
            }
        }

    }
}
