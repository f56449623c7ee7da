/*
 * Backs a patch-panel label editor: it merges the editor view's XAML resources into the
 * application, relays model change notifications under this view model's property names, and
 * builds a filterable template picker shown in a popup. Most properties read straight through to
 * _model, so Initialize has to run before they are bound. GetTemplateSelectorContent creates a new
 * selector that reports its picks back to the model and then closes its popup.
 * HandleTemplateSelectorClosed releases that selector, and the list style loaded for it is cached
 * for later openings.
 */
using System;
using System.Collections.ObjectModel;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.PatchPanel.Models;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common;
using DYMO.DLS.Runtime;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using DYMO.WPFCommon.Controls.FilterControl;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using DYMO.Rhino.PatchPanel.Resources.LocalizationResources;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;
using Thickness = System.Windows.Thickness;


namespace DYMO.Rhino.PatchPanel.ViewModels
{
    [LabelEditorExport("PatchPanelEditor", ELabelLayoutType.LabelWriter)]
    public class PatchPanelEditorViewModel : AutoLayoutEditorViewModel<PatchPanelEditorState, 
        PatchPanelEditorModel>, ILabelEditor
    {
        /// <summary>
        /// Loaded on first use by GetTemplateSelectorListViewStyle and shared by every selector
        /// built after that.
        /// </summary>
        private Style _templateStyle = null;
        /// <summary>
        /// Set by GetTemplateSelectorContent and cleared by HandleTemplateSelectorClosed, so it is
        /// null while no picker is open.
        /// </summary>
        private FilterSelector _currentSelector;
        /// <summary>
        /// Fixed port counts held as strings, independent of the model.
        /// </summary>
        private ObservableCollection<String> _defaultPortList = new ObservableCollection<String>() {"6", "8", "12", "24", "36", "48"};

        public PatchPanelEditorViewModel()
        { }

        public override void Initialize()
        {
            base.Initialize();

            // The subscription below needs the model, so model setup comes after the base
            // initialization and before it.
            base.InitializeModel();

            var uriPatchPanelEditorView = new Uri("/DYMO.Rhino.PatchPanel;component/Views/PatchPanelEditorView.xaml", UriKind.Relative);

            ResourceDictionary templateResources = new ResourceDictionary();
            templateResources.Source = uriPatchPanelEditorView;
            // Added to the application-wide resources so the editor view's templates resolve
            // outside this view model.
            Application.Current.Resources.MergedDictionaries.Add(templateResources);
            
            // Maps model property names to the view model's bindings. A gap change also refreshes
            // the derived gap and the printer leader and trailer, and a label change also
            // refreshes the printable area and image. Any other property name is ignored.
            _model.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "LabelGapDistance")
                {
                    OnPropertyChanged("LabelGapDistance");
                    OnPropertyChanged("LabelGapWithMargins");
                    OnPropertyChanged("CurrentPrinterLeader");
                    OnPropertyChanged("CurrentPrinterTrailer");
                }
                else if (args.PropertyName == "CurrentDropType")
                {
                    OnPropertyChanged("CurrentDropType");
                }
                else if (args.PropertyName == "DisplayLabels")
                {
                    OnPropertyChanged("PrintableArea");
                    OnPropertyChanged("DisplayLabels");
                    OnPropertyChanged("ImagePath");
                }
                else if (args.PropertyName == "ShowPortChangeHelp")
                {
                    OnPropertyChanged("ShowPortChangeHelp");
                }
            };
        }

        public ObservableCollection<DYMO.DLS.Runtime.Label> DisplayLabels
        {
            get { return _model.DisplayLabels; }
        }

        public double LabelGapDistance
        {
            get { return _model.LabelGapDistance; }
        }

        public ObservableCollection<String> DefaultPortList
        {
            get { return _defaultPortList; }
        }

        public ObservableCollection<int> NumberPortsPerGroupList
        {
            get { return _model.NumberPortsPerGroupList; }
        }

        public double LabelGapWithMargins
        {
            get { return _model.LabelGapWithMargins; }
        }

        /// <summary>
        /// Loads the adapter styles dictionary only while no style is cached, then returns the
        /// cached one.
        /// </summary>
        private Style GetTemplateSelectorListViewStyle()
        {
            if (_templateStyle == null)
            {
                var dict = new ResourceDictionary();
                dict.Source = new Uri("/DYMO.Rhino.PatchPanel;component/Views/PatchPanelAdapterStyles.xaml", UriKind.Relative);
                // If the key is missing or not a Style, this stays null and the next call loads
                // the dictionary again.
                _templateStyle = dict["PatchPanelAdapterListViewStyle"] as Style;
            }
            return _templateStyle;

        }

        public BitmapImage ImagePath
        {
            get { return base.EditorState.ImagePath; }
        }

        /// <summary>
        /// Builds a new picker each time, filled with the model's current template data and sized
        /// at a fixed 910 by 450.
        /// </summary>
        protected override object GetTemplateSelectorContent()
        {
            _currentSelector = new FilterSelector();
            _currentSelector.BorderThickness = new Thickness(1);
            _currentSelector.BorderBrush = new SolidColorBrush(Colors.Black);
            _currentSelector.CornerRadius = new CornerRadius(5);
            _currentSelector.SelectedItemChanged += new EventHandler(_currentSelector_SelectedItemChanged);
            _currentSelector.TemplateData = _model.GetCurrentTemplateData();
            // Each candidate is checked through ValidateTemplate, which defers to the model.
            _currentSelector.ValidationPredicate = new Predicate<object>(ValidateTemplate);
            _currentSelector.ListViewStyle = GetTemplateSelectorListViewStyle();
            _currentSelector.NoResultsMessage = PatchPanelResources.NoResults;
            _currentSelector.Width = 910;
            _currentSelector.Height = 450;
            return _currentSelector;
        }

        /// <summary>
        /// Gets or sets whether the port change help is shown in the editor box.
        /// </summary>
        public bool ShowPortChangeHelp
        {
            get { return _model.ShowPortChangeHelp; }
            set
            {
                _model.ShowPortChangeHelp = value;
                OnPropertyChanged("ShowPortChangeHelp");
            }
        }

        /// <summary>
        /// Called when the picker closes. A new selector is built the next time the picker opens.
        /// </summary>
        protected override void HandleTemplateSelectorClosed()
        {
            _currentSelector.ListViewStyle = null;
            _currentSelector = null;
        }

        private bool ValidateTemplate(object obj)
        {
            // A candidate that is not a LabelTemplate is passed to the model as null.
            return _model.ValidateTemplate(obj as LabelTemplate);
        }

        private void _currentSelector_SelectedItemChanged(object sender, EventArgs e)
        {
            FilterSelector selector = sender as FilterSelector;
            // A null selection leaves the current template unchanged and the popup open.
            if (selector.SelectedItem != null)
            {
                _model.SetCurrentTemplate(selector.GetSelectedItem<LabelTemplate>());
                // Walks up three levels from the selector (ContentControl, then FrameworkElement,
                // then Popup), so this depends on the popup hosting the selector at exactly that
                // nesting.
                var popup = ((selector.Parent as ContentControl).Parent as FrameworkElement).Parent as Popup;
                popup.IsOpen = false;
            }
        }
    }
}
