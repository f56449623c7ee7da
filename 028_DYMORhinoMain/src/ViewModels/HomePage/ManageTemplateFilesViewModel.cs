/*
 * Backs a WPF screen that lists template packs stored on the PC, lets the user pick one, and shows
 * that pack's PC templates beside the templates held by the current printer, so templates can be
 * moved to the printer or deleted from it. Most state lives in a ManageTemplateFilesModel created
 * in the constructor, whose PropertyChanged notifications are relayed as this view model's own,
 * and an adapter change rebuilds the printer-side list. Selecting a pack sets
 * SelectedTemplateWrapper first, then loads the PC list, the printer list and the status counts in
 * that order, because each step reads the selected display name. Moves go through
 * DropMovePcTemplate and deletions through DeletePRTemplate, both handing LabelTemplate lists to
 * Model.transferTemplate.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DYMO.Common;
using DYMO.Rhino.Main.Models.HomePage;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon;
using System.ComponentModel.Design;
using DYMO.WPFCommon.Controls.FilterControl;
using System.Collections.ObjectModel;
using DYMO.WPFCommon.AttachedProperties;
using LocalizationResources = DYMO.Rhino.Main.Resources.LocalizationResources;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public class ManageTemplateFilesViewModel : BaseRhinoViewModel, IManageFilesViewModel
    {
        private const string DragTemplateUri = "component/Views/ManageTemplateFilesView.xaml";
        public string Title { get { return LocalizationResources.ManageFilesViewLoc.MyTemplates; } }
        
        private bool _isInitialized = false;
        private bool _isLoadingPrPrinter = false;
        
        public static double LABEL_APP_ITEM_WIDTH = 130d;
        
        /// <summary>
        /// Created once in the constructor; every pass-through property below reads it, so none of
        /// them can be used before construction finishes.
        /// </summary>
        private ManageTemplateFilesModel Model { get; set; }
        public IGenericPrinter<IConsumable> CurrentPrinter { get { return Model.CurrentPrinter; } }
        /// <summary>
        /// These pass-through counts and status text only refresh in bindings when GetUpdatedStatus
        /// raises their names; UpdatePatchPanelWrappers also raises the status text.
        /// </summary>
        public string StatusofTemplatesInPrinter { get { return Model.StatusofTemplatesInPrinter; } }
        public double totlaPCTemplateNumber { get { return Model.totlaPCTemplateNumber; } }
        public double printerTemplateNumber { get { return Model.printerTemplateNumber; } }

        public ObservableCollection<TemplateWrapper> LabelTemplateViewProperty;

        /// <summary>
        /// Reading this while the model holds no list calls LoadingPcTemplate, so the first binding
        /// fills it. The constructor's handler sets the model's list back to null when a printer
        /// with a communication library becomes current, and the next read rebuilds it.
        /// </summary>
        public ObservableCollection<TemplateWrapper> LabelTemplateView
        {
            get
            {
                if (Model.LabelTemplateView == null)
                {
                    LoadingPcTemplate();
                }
                return Model.LabelTemplateView;
            }
        }

        private PrinterSpaceViewModel _psVm;

        /// <summary>
        /// Created on first read. Load replaces it with a fresh instance and UnSubscibeToEvents
        /// sets it to null, so a read after unloading builds a new one here.
        /// </summary>
        public PrinterSpaceViewModel PrinterSpaceViewModel
        {
            get => _psVm ?? (_psVm = new PrinterSpaceViewModel());
            private set => _psVm = value;
        }

        private TemplateWrapper SelectedTemplateWrapperProperty;
        public TemplateWrapper SelectedTemplateWrapper
        {
            get { return SelectedTemplateWrapperProperty; }
            // The setter also raises enableMoveTemplate because that property's result depends on
            // the selection. Unlike UpdateSelectedTemplateWrapper, setting it here loads no lists.
            set
            {
                SelectedTemplateWrapperProperty = value;
                OnPropertyChanged("SelectedTemplateWrapper");
                OnPropertyChanged("enableMoveTemplate");
            }
        }

        Dictionary<string, object> filterCriteriaProperty;

        /// <summary>
        /// The patch-panel filter control writes here through the two-way binding made in
        /// BindPatchPanelTemplateFilter, and each write reapplies the filter at once. No change
        /// notification is raised for this property.
        /// </summary>
        public Dictionary<string, object> filterCriteria
        {
            get
            {
                return filterCriteriaProperty;
            }
            set
            {
                filterCriteriaProperty = value;
                FilterData();
            }
        }
        private bool ShowListViewProperty;

        public bool ShowListView
        {
            get { return ShowListViewProperty; }
            set
            {
                ShowListViewProperty = value;
                OnPropertyChanged("ShowListView");
            }
        }
        private bool IsUpdateAvailableProperty;

        public bool IsUpdateAvailable
        {
            get { return IsUpdateAvailableProperty; }
            // Writes the backing field of UpdateAvailableTxt directly, choosing the update or
            // no-update text, then raises both property names.
            set
            {
                IsUpdateAvailableProperty = value;
                UpdateAvailableTxtProperty = IsUpdateAvailableProperty ? LocalizationResources.ManageFilesViewLoc.UpdateTemplate : LocalizationResources.ManageFilesViewLoc.NoUpdateTemplate;
                OnPropertyChanged("UpdateAvailableTxt");
                OnPropertyChanged("IsUpdateAvailable");
            }
        }
        private string UpdateAvailableTxtProperty;
        public string UpdateAvailableTxt
        {
            get
            {
                // Until something sets the text, the getter falls back to the no-update text and
                // stores it.
                if (string.IsNullOrEmpty(UpdateAvailableTxtProperty))
                    UpdateAvailableTxtProperty = LocalizationResources.ManageFilesViewLoc.NoUpdateTemplate;
                return UpdateAvailableTxtProperty;
            }
            set
            {
                UpdateAvailableTxtProperty = value;
                OnPropertyChanged("UpdateAvailableTxt");
            }
        }

        private UserControl RightSideControlProperty;
        public UserControl RightSideControl
        {
            get { return RightSideControlProperty; }
            set
            {
                RightSideControlProperty = value;
                OnPropertyChanged("RightSideControl");
            }
        }
        private ITemplateList PCFilteredTemplatesProperty;

        public ITemplateList PCFilteredTemplates
        {
            get
            {
                return this.PCFilteredTemplatesProperty;
            }
            // The setter raises nothing, so code that replaces the list raises
            // "PCFilteredTemplates" itself, as LoadPcFilteredTemplates does.
            set
            {
                PCFilteredTemplatesProperty = value;
            }
        }

        private ITemplateList PRFilteredTemplatesProperty;
        public ITemplateList PRFilteredTemplates
        {
            get
            {
                return PRFilteredTemplatesProperty;
            }
            set
            {
                PRFilteredTemplatesProperty = value;
                OnPropertyChanged("PRFilteredTemplates");
            }
        }

        public Visibility DisableTemplate { get { return Model.DisableTemplate; } }


        /// <summary>
        /// True only when the model reports the printer connected, a pack is selected, the pack's
        /// label layouts share at least one value with the printer's supported layout types, and
        /// the printer's driver name is not in the pack's excluded list. A printer with a
        /// communication library must also report itself connected through that library. With no
        /// selection the result is false.
        /// </summary>
        public bool enableMoveTemplate
        {
            get
            {
                bool value = false;
                if (!Model.IsCurrentPrinterConnected)
                    return false;
                if (SelectedTemplateWrapper != null)
                {
                    // The label type whose MetadataName equals the selected pack's display name
                    // supplies the layout and exclusion rules checked below.
                    var selectedTemplateEditor = Model.LabelTypeService.AllLabelTypes.FirstOrDefault(t => t.MetadataName == SelectedTemplateWrapper.displayName);

                    if (Model.PrinterHasCommLib)
                    {
                        if (!Model.CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected)
                        {
                            value = false;
                        }
                        else if (!Model.CurrentPrinter.CompatibleConsumables.LabelLayoutTypesSupported.ValueInCommon(selectedTemplateEditor.LabelLayout) || (selectedTemplateEditor.ExcludedPrinters.Contains(CurrentPrinter.DriverName)))
                        {
                            value = false;
                        }
                        else
                            value = true;
                    }
                    else if (!Model.CurrentPrinter.CompatibleConsumables.LabelLayoutTypesSupported.ValueInCommon(selectedTemplateEditor.LabelLayout) || (selectedTemplateEditor.ExcludedPrinters.Contains(CurrentPrinter.DriverName)))
                        value = false;
                    else
                        value = true;
                }
                return value;
            }
        }

        /// <summary>
        /// ShowListView starts true so the pack list shows first. The model handler is attached
        /// before Initialize runs, so notifications raised during model initialization are already
        /// relayed.
        /// </summary>
        public ManageTemplateFilesViewModel()
        {
            ShowListView = true;
            Model = new ManageTemplateFilesModel();
            Model.PropertyChanged += (sender, args) =>
            {
                switch (args.PropertyName)
                {
                    // Both names are relayed unchanged. For a printer with a communication
                    // library, clearing the model's list makes the next LabelTemplateView read
                    // rebuild it, and the header and move flag are refreshed too.
                    case "CurrentPrinter":
                    case "CurrentLanguage":
                        OnPropertyChanged(args.PropertyName);
                        if (args.PropertyName == "CurrentPrinter" && Model.PrinterHasCommLib)
                        {
                            Model.LabelTemplateView = null;
                            OnPropertyChanged("LabelTemplateView");
                            OnPropertyChanged("InfoMessageHeader");
                            OnPropertyChanged("enableMoveTemplate");
                        }

                        break;
                    // The first ClearSelectedItem call acts on the printer list about to be
                    // replaced. LoadPrFilteredTemplates then builds a new list, and the second
                    // call sets up that list's selections according to DisableTemplate.
                    case "PRassettAdapter":
                    case "PRmeterialAdapter":
                    case "PRArcAdapter":
                    case "PRRTKAdapter":
                    case "PRppAdapter":
                        
                        ClearSelectedItem(true);
                        LoadPrFilteredTemplates();
                        ClearSelectedItem(false);
                        OnPropertyChanged("PRFilteredTemplates");
                        OnPropertyChanged("DisableTemplate");
                        
                        break;
                    case "DisableTemplate":
                        ClearSelectedItem(false);
                        OnPropertyChanged("DisableTemplate");
                        break;
                    // Recounts PC and printer templates for the selected pack.
                    case "ExecuteupdateStatus":
                        GetUpdatedStatus();
                        break;
                    default:
                        break;
                }
            };
            Initialize();
        }
        /// <summary>
        /// Does nothing while no printer list is loaded. With reset, both selection collections
        /// become null and the method returns. Otherwise a Visible DisableTemplate nulls both, and
        /// any other value makes sure both exist, keeping non-null ones. CanDeleteTemplate treats a
        /// null collection as an empty selection, so nulling also turns off deletion.
        /// </summary>
        private void ClearSelectedItem(bool reset = false)
        {
            if (PRFilteredTemplates != null)
            {
                if (reset)
                {
                    PRFilteredTemplates.SelectedTemplates = null;
                    PRFilteredTemplates.SelectedPPTemplates = null;
                    return;
                }
                if (Model.DisableTemplate == Visibility.Visible)
                {
                    if (PRFilteredTemplates.SelectedTemplates != null)
                    {
                        PRFilteredTemplates.SelectedTemplates = null;
                    }
                    if (PRFilteredTemplates.SelectedPPTemplates != null)
                    {
                        PRFilteredTemplates.SelectedPPTemplates = null;
                    }
                }
                else
                {
                    if (PRFilteredTemplates.SelectedTemplates == null)
                    {
                        PRFilteredTemplates.SelectedTemplates = new ObservableCollection<ITemplate>();
                    }
                    if (PRFilteredTemplates.SelectedPPTemplates == null)
                    {
                        PRFilteredTemplates.SelectedPPTemplates = new ObservableCollection<LabelTemplate>();
                    }

                }
            }
        }
        /// <summary>
        /// Keeps the current list when it already has five or more wrappers. A list of 3, for
        /// example, is dropped and rebuilt through UpdateWrappers(false), the patch-panel wrapper,
        /// then UpdateWrappers(true), while a list of 5 is left alone.
        /// </summary>
        private void LoadingPcTemplate()
        {
            if (Model.LabelTemplateView != null && Model.LabelTemplateView.Count >= 5)
                return;

            if (Model.LabelTemplateView != null)
                Model.LabelTemplateView = null;

            Model.UpdateWrappers(false);

            // Any exception from adding the patch-panel wrapper is caught and ignored, so the
            // final UpdateWrappers(true) still runs.
            try
            {
                UpdatePatchPanelWrappers();
            }
            catch (Exception)
            {

            }

            Model.UpdateWrappers(true);
        }

        /// <summary>
        /// Returns without changes when no pack is selected or the right-side control has no
        /// SelectedTemplates collection. Otherwise the model recounts for the selected display
        /// name, the PC selection is cleared, and the three count and status properties are raised.
        /// </summary>
        private void GetUpdatedStatus()
        {
            var selectedWrapperNameKey = SelectedTemplateWrapper == null ? string.Empty : SelectedTemplateWrapper.displayName;
            if (Model == null || string.IsNullOrEmpty(selectedWrapperNameKey))
                return;

            if (((ITemplateDisplay) RightSideControl)?.SelectedTemplates == null)
                return;

            Model.UpdateStatus(selectedWrapperNameKey);

            ((ITemplateDisplay)RightSideControl).SelectedTemplates.Clear();
            OnPropertyChanged("totlaPCTemplateNumber");
            OnPropertyChanged("printerTemplateNumber");
            OnPropertyChanged("StatusofTemplatesInPrinter");
        }

        /// <summary>
        /// The status runs last so the counts it raises match the lists just loaded.
        /// </summary>
        private void LoadFilteredTemplate()
        {
            LoadPcFilteredTemplates();
            LoadPrFilteredTemplates();
            GetUpdatedStatus();
        }
        private void LoadPcFilteredTemplates()
        {

            // Stops quietly when no label type matches the selected display name, leaving the
            // previous right-side control in place.
            var cTemplate = Model.LabelTypeService.AllLabelTypes.FirstOrDefault(t => t.MetadataName == SelectedTemplateWrapper.displayName);
            if (cTemplate == null)
                return;
            // Compares the installed template version with the version the model reports as
            // available: for example, installed 2 and available 3 gives true and switches the
            // button text to the update text.
            IsUpdateAvailable = (Model.TemplateService.GetTemplateVersion(cTemplate.MetadataName) < Model.GetAvailableTemplateVersion(cTemplate.MetadataName));
                RightSideControl = cTemplate.rightControl;
                // The handler is removed before being added so that reselecting the same pack,
                // which hands back the same control, does not attach it twice.
                RightSideControl.Loaded -= RightSideControl_Loaded;
                RightSideControl.Loaded += RightSideControl_Loaded;
                // Drag support is only switched on when a move is currently allowed. The adorner
                // template comes from the main window's resources, and each drag row is 30 units
                // high.
                if (enableMoveTemplate)
                {
                    DataTemplate dragDropTemplate = Application.Current.MainWindow.Resources["TemplateDragAdorner"] as DataTemplate;
                    RightSideControl.SetValue(DragDropDataProperties<List<LabelTemplate>>.AllowDragProperty, true);
                    RightSideControl.SetValue(DragDropDataProperties<List<LabelTemplate>>.DragHandlerProperty, RightSideControl);
                    RightSideControl.SetValue(DragDropDataProperties<List<LabelTemplate>>.DragDropTemplateProperty, dragDropTemplate);
                    RightSideControl.SetValue(DragDropDataProperties<List<LabelTemplate>>.DragDropTemplateHeightProperty, 30.0);
                }

            // The patch-panel PC list is built from the PC adapter's data and becomes the right
            // control's DataContext. Its name is raised here because the setter raises nothing.
            if (SelectedTemplateWrapper.displayName == "Patch Panel")
            {
                PCFilteredTemplates = new PatchPanelTemplateList(Model.PCppAdapter.Data);
                RightSideControl.DataContext = PCFilteredTemplates;
                OnPropertyChanged("PCFilteredTemplates");
            }
            // Hooks the list view's current-item change so the empty-list message visibility is
            // reevaluated. It is removed first to avoid stacking handlers across reselections.
            if (cTemplate.leftControl != null && cTemplate.leftControl.DataContext is BasePropertyNotify)
            {
                (((ITemplateDisplay)RightSideControl)._TemplateListView.Items).CurrentChanged -= Items_CurrentChanged;
                (((ITemplateDisplay)RightSideControl)._TemplateListView.Items).CurrentChanged += Items_CurrentChanged;
            }
        }
        private void Items_CurrentChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("PCInfoMessageVisibility");
        }

        /// <summary>
        /// Loaded can fire each time the control enters the visual tree, so each handler is removed
        /// before being added. A left press re-enables dragging and scrolling turns it off.
        /// </summary>
        void RightSideControl_Loaded(object sender, RoutedEventArgs e)
        {
            RightSideControl.PreviewMouseLeftButtonDown -= RightSideControl_PreviewMouseLeftButtonDown;
            RightSideControl.PreviewMouseLeftButtonDown += RightSideControl_PreviewMouseLeftButtonDown;

            var sv = ((ITemplateDisplay)RightSideControl).scrollViewer;
            if (sv != null)
            {
                sv.ScrollChanged -= sv_ScrollChanged;
                sv.ScrollChanged += sv_ScrollChanged;
            }
            OnPropertyChanged("PCInfoMessageVisibility");
        }

        void RightSideControl_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RightSideControl.SetValue(DragDropDataProperties<List<LabelTemplate>>.AllowDragProperty, true);
        }

        void sv_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            // Turns dragging off while the list scrolls, so a scrollbar drag does not start a
            // template drag. The next left press turns it back on.
            RightSideControl.SetValue(DragDropDataProperties<List<LabelTemplate>>.AllowDragProperty, false);
        }

        /// <summary>
        /// Replaces the printer-side list for the selected pack. The flag makes any call arriving
        /// while a load is under way return at once.
        /// </summary>
        private void LoadPrFilteredTemplates()
        {
            if (_isLoadingPrPrinter)
                return;
            // The drop handler is detached from the old list before the null checks, so even an
            // early return leaves the previous list unable to trigger transfers.
            if(PRFilteredTemplates != null)
                PRFilteredTemplates.TemplateListDrop -= TemplateFilesDrop;
            if (Model == null || SelectedTemplateWrapper == null)
                return;

            _isLoadingPrPrinter = true;

            {
                // Each known display name maps to its own list type, built from the model's
                // adapter or empty when that adapter is null. Any other name leaves no printer
                // list, so no drop handler is attached.
                switch (SelectedTemplateWrapper.displayName)
                {
                    case "Patch Panel":
                        PRFilteredTemplates = Model.PRppAdapter?.Data == null ? new PatchPanelTemplateList() : new PatchPanelTemplateList(Model.PRppAdapter.Data);
                        break;
                    case "Asset Tracking":
                        PRFilteredTemplates = Model.PRassettAdapter == null ? new AssettTemplateList() : new AssettTemplateList(Model.PRassettAdapter);
                        break;
                    case "Materials Management":
                        PRFilteredTemplates = Model.PRmeterialAdapter == null ? new MaterialTemplateList() : new MaterialTemplateList(Model.PRmeterialAdapter);
                        break;
                    case "Arc Flash":
                        PRFilteredTemplates = Model.PRArcAdapter == null ? new ArcTemplateList() : new ArcTemplateList(Model.PRArcAdapter);
                        break;
                    case "Safety":
                        PRFilteredTemplates = Model.PRRTKAdapter == null ? new RTKTemplateList() : new RTKTemplateList(Model.PRRTKAdapter);
                        break;
                    default:
                        PRFilteredTemplates = null;
                        break;
                }

                if (PRFilteredTemplates != null)
                {
                    PRFilteredTemplates.TemplateListDrop += TemplateFilesDrop;
                    OnPropertyChanged("PRFilteredTemplates");
                }

                OnPropertyChanged("InfoMessageHeader");
                OnPropertyChanged("InfoMessage");
                OnPropertyChanged("InfoMessageVisibility");
            }
            _isLoadingPrPrinter = false;

        }


        /// <summary>
        /// A null value reloads the PC wrappers and shows the pack list, and GetUpdatedStatus then
        /// returns at once. A non-null value hides the list and loads both sides. For the patch
        /// panel, the current filter criteria are then reapplied to the new PC list.
        /// </summary>
        internal void UpdateSelectedTemplateWrapper(TemplateWrapper value)
        {
            if (value == null)
            {
                LoadingPcTemplate();
            }
            SelectedTemplateWrapperProperty = value;
            OnPropertyChanged("SelectedTemplateWrapper");
            OnPropertyChanged("enableMoveTemplate");
            ShowListView = (value == null);
            if (SelectedTemplateWrapperProperty != null)
            {
                LoadFilteredTemplate();
            }
            GetUpdatedStatus();
            if (SelectedTemplateWrapperProperty != null && SelectedTemplateWrapperProperty.displayName == "Patch Panel")
                FilterData();

        }
        /// <summary>
        /// An empty list counts as compatible. The loop stops at the first template the model
        /// rejects, so [compatible, incompatible, compatible] returns false after the second item.
        /// </summary>
        bool IsCompatibleWithCassette(List<LabelTemplate> list)
        {
            bool isCompatible = true;
            foreach (var t in list)
            {
                isCompatible = Model.IsTemplateCompatible(t);
                if (!isCompatible)
                    break;
            }
            return isCompatible;
        }
        private void UpdatePatchPanelWrappers()
        {
            // Looks for the PC pack whose LabelType is "Patch Panel" and adds nothing when there
            // is none.
            var ppTemplate = Model.PCTemplatePacks.FirstOrDefault(PCt => PCt.LabelType == "Patch Panel");
            if (ppTemplate != null)
            {
                var cTemplate = Model.LabelTypeService.AllLabelTypes.FirstOrDefault(t => t.MetadataName == ppTemplate.LabelType);

                var img = cTemplate.EditorIcon;
                // The PC adapter is built only the first time and then reused, so later rebuilds
                // keep its filters and data.
                if (Model.PCppAdapter == null)
                {
                    Model.PCppAdapter = cTemplate.PatchPanelTemplateAdapter.createIFilterData(ppTemplate);
                }
                var filterContent = BindPatchPanelTemplateFilter(ppTemplate.LabelType);
                Model.LabelTemplateView.Add(new TemplateWrapper() { TemplatePack = ppTemplate, DateTemplatePath = "", displayName = ppTemplate.LabelType, ResourcedisplayName = cTemplate.DisplayName, TemplateIcone = img, filtercontent = filterContent });

            }
            OnPropertyChanged("StatusofTemplatesInPrinter");
        }
        /// <summary>
        /// Returns null for any editor other than "Patch Panel". The filter control's list is bound
        /// one way to the adapter's Filters, and its criteria are bound two way to filterCriteria,
        /// so edits in the control call FilterData through the setter.
        /// </summary>
        private UserControl BindPatchPanelTemplateFilter(string editorName)
        {
            UserControl filterContent = null;
            if (editorName == "Patch Panel")
            {
                filterContent = new PatchpanelFilter();
                var filterListBinding = new System.Windows.Data.Binding("Filters") { Source = Model.PCppAdapter, Mode = BindingMode.OneWay };
                BindingOperations.SetBinding(filterContent, PatchpanelFilter.FilterListProperty, filterListBinding);

                var filterDataBinding = new System.Windows.Data.Binding("filterCriteria") { Source = this, Mode = BindingMode.TwoWay };
                BindingOperations.SetBinding(filterContent, PatchpanelFilter.filterCriteriaProperty, filterDataBinding);
            }
            return filterContent;
        }

        /// <summary>
        /// Returns when no criteria are set. For the patch panel, the criteria are cleared and the
        /// view refreshed, then set and refreshed again only if the dictionary has entries, so an
        /// empty dictionary leaves every template visible. Other packs only get the message
        /// visibility raised.
        /// </summary>
        internal void FilterData()
        {
            if (filterCriteria == null)
                return;

            if (SelectedTemplateWrapper.displayName == "Patch Panel")
            {
                {
                    PCFilteredTemplates.filterCriteria = null;
                    PCFilteredTemplates.tempFiles.Refresh();
                    if (filterCriteria.Count > 0)
                    {
                        PCFilteredTemplates.filterCriteria = filterCriteria;
                        PCFilteredTemplates.tempFiles.Refresh();
                    }
                }
            }

            OnPropertyChanged("PCInfoMessageVisibility");
        }


        public void ChangeVisibility()
        {
            ShowListView = true;
        }
        #region IManageFilesViewModel Members

        /// <summary>
        /// The constructor already calls this, so the model is initialized once and later calls
        /// only update the cursor through the model.
        /// </summary>
        public void Initialize()
        {
            if (!_isInitialized)
            {
                Model.Initialize();
            }
            else
            {
                Model.UpdateCursor();

            }

            if (!_isInitialized)
                _isInitialized = true;
        }

        public void UnInitialize()
        {
        }

        #endregion

        #region properties related to left/right panel display

        /// <summary>
        /// Visible only when a pack is selected, a right-side control is set, and its list view has
        /// no items; every other case is Hidden.
        /// </summary>
        public Visibility PCInfoMessageVisibility
        {
            get
            {
                Visibility vis = Visibility.Hidden;
                if (SelectedTemplateWrapper != null)
                {
                    if (RightSideControl != null)
                    {
                        vis = (((ITemplateDisplay)RightSideControl)._TemplateListView.Items.Count <= 0) ? Visibility.Visible : Visibility.Hidden;
                    }
                }
                return vis;
            }
        }

        /// <summary>
        /// A dummy printer, or a printer with a communication library that reports itself
        /// disconnected, gets the no-printer header; any other printer gets the no-template header.
        /// </summary>
        public string InfoMessageHeader
        {
            get
            {
                if (CurrentPrinter.IsDummy)
                    return LocalizationResources.ManageFilesViewLoc.NoPrinterHeader;
                if (Model.PrinterHasCommLib && !Model.CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected)
                    return LocalizationResources.ManageFilesViewLoc.NoPrinterHeader;


                return LocalizationResources.ManageFilesViewLoc.NoTemplateHeader;
            }
        }

        /// <summary>
        /// Follows the same checks as the header, but a disconnected printer with a communication
        /// library gets its own template-specific message.
        /// </summary>
        public string InfoMessage
        {
            get
            {
                if (CurrentPrinter.IsDummy)
                    return LocalizationResources.ManageFilesViewLoc.NoPrinterMessage;
                if (Model.PrinterHasCommLib && !Model.CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected)
                    return LocalizationResources.ManageFilesViewLoc.NoPrinterMessageforTemplate;

                return LocalizationResources.ManageFilesViewLoc.NoTemplateMessage;
            }
        }

        /// <summary>
        /// Visible when there is no usable printer or no printer list.
        /// </summary>
        public Visibility InfoMessageVisibility
        {
            get
            {
                if (CurrentPrinter.IsDummy)
                    return Visibility.Visible;
                if (Model.PrinterHasCommLib && !Model.CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected)
                    return Visibility.Visible;
                if (PRFilteredTemplates == null || PRFilteredTemplates.tempFiles == null)
                    return Visibility.Visible;

                // Enumerates at most one item to learn whether the list is empty without counting
                // it: 0 items gives Visible, and 1 or more gives Hidden.
                int ittCount = 0;
                for (var e = PRFilteredTemplates.tempFiles.GetEnumerator(); e.MoveNext();)
                {
                    ittCount++;
                    break;
                }
                if (ittCount > 0)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }
        #endregion
        #region Action related to left/right panel display


        private DelegateCommand _deletePrTemplateDelegateCommand;
        /// <summary>
        /// Built once on first read; CanDeleteTemplate decides whether it can run.
        /// </summary>
        public ICommand DeletePRTemplateCommand
        {
            get
            {
                if (_deletePrTemplateDelegateCommand == null)
                    _deletePrTemplateDelegateCommand = new DelegateCommand(DeletePRTemplate, CanDeleteTemplate);
                return _deletePrTemplateDelegateCommand;
            }
        }

        /// <summary>
        /// Only templates whose IsDefault is false are passed on, with true as the third argument.
        /// When every selected template is a default one, nothing is sent and the selection stays.
        /// The patch panel reads SelectedPPTemplates; other packs unwrap LabelTemplate from
        /// SelectedTemplates.
        /// </summary>
        private void DeletePRTemplate()
        {
            using (new WaitCursor())
            {
                if (SelectedTemplateWrapper.displayName == "Patch Panel")
                {

                    if (PRFilteredTemplates.SelectedPPTemplates.Any(t => t.IsDefault == false))
                    {
                        Model.transferTemplate(PRFilteredTemplates.SelectedPPTemplates.Where(t => t.IsDefault == false).ToList(), SelectedTemplateWrapper.displayName, true);
                        ((ITemplateDisplay) RightSideControl).CleanSelections();
                    }
                }
                else
                {
                    if (PRFilteredTemplates.SelectedTemplates.Any(t => t.LabelTemplate.IsDefault == false))
                    {
                        List<LabelTemplate> list = PRFilteredTemplates.SelectedTemplates.Where(t => t.LabelTemplate.IsDefault == false)
                                            .Select(t => t.LabelTemplate).ToList();

                        Model.transferTemplate(list, SelectedTemplateWrapper.displayName, true);
                        ((ITemplateDisplay) RightSideControl).CleanSelections();
                    }
                }
            }
        }

        /// <summary>
        /// A patch panel with patch-panel selections is enabled. Any pack, the patch panel
        /// included, is also enabled by a non-empty SelectedTemplates. Being enabled does not mean
        /// anything will be deleted, since default templates are filtered out later.
        /// </summary>
        private bool CanDeleteTemplate()
        {
            if (PRFilteredTemplates != null && SelectedTemplateWrapper != null)
            {
                if (SelectedTemplateWrapper.displayName == "Patch Panel" && PRFilteredTemplates.SelectedPPTemplates != null && PRFilteredTemplates.SelectedPPTemplates.Count > 0)
                {
                    return true;
                }
                if (PRFilteredTemplates.SelectedTemplates != null && PRFilteredTemplates.SelectedTemplates.Count > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        private DelegateCommand _movePcTemplateDelegateCommand;
        public ICommand MovePCTemplateCommand
        {
            get
            {
                return _movePcTemplateDelegateCommand ??
                       (_movePcTemplateDelegateCommand = new DelegateCommand(MovePcTemplate, CanTransferTemplateFromPrinter));
            }
        }

        /// <summary>
        /// ToList gives DropMovePcTemplate its own List, separate from the display's collection,
        /// which that method clears at the end.
        /// </summary>
        private void MovePcTemplate()
        {
            using (new WaitCursor())
            {
                ITemplateDisplay display = RightSideControl as ITemplateDisplay;
                if (display != null && display.SelectedTemplates != null && display.SelectedTemplates.Count > 0)
                {
                    DropMovePcTemplate(display.SelectedTemplates.ToList());
                    display.CleanSelections();
                }
            }
        }

        /// <summary>
        /// False when a printer with a communication library must be locked and is not connected.
        /// Otherwise true exactly when the right-side display has selected templates.
        /// DropMovePcTemplate checks the connection again for every printer with a communication
        /// library.
        /// </summary>
        private bool CanTransferTemplateFromPrinter()
        {
            if (Model.PrinterHasCommLib && Model.CommEnabledPrinter.IsRequiredToLock && !Model.CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected)
            {
                return false;
            }

            ITemplateDisplay display = RightSideControl as ITemplateDisplay;
            if (display != null && display.SelectedTemplates != null && display.SelectedTemplates.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Moves PC templates to the printer, whether from the command or from a drop on the
        /// printer list.
        /// </summary>
        private void DropMovePcTemplate(List<LabelTemplate> list)
        {

            // Returns without changes for an empty list, a printer with a communication library
            // that is disconnected, or any template the model rejects. A list of 3 with one
            // rejected template transfers nothing.
            if (list.Count <= 0 || (Model.PrinterHasCommLib && !Model.CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected))
                return;

            if (!IsCompatibleWithCassette(list))
                return;

            using (new WaitCursor())
            {
                // Printer-side selections are cleared before the transfer, passing false as the
                // third argument, and the PC selection is cleared afterwards on both branches.
                PRFilteredTemplates.SelectedTemplates = null;
                PRFilteredTemplates.SelectedPPTemplates = null;

                if (SelectedTemplateWrapper.displayName == "Patch Panel")
                {
                    if (list.Count > 0)
                    {
                        Model.transferTemplate(list.ToList(), SelectedTemplateWrapper.displayName, false);
                    }
                }
                else
                {
                    var alist = list.ToList();
                    Model.transferTemplate(alist, SelectedTemplateWrapper.displayName, false);
                    ((ITemplateDisplay) RightSideControl).CleanSelections();
                }
                ((ITemplateDisplay) RightSideControl).SelectedTemplates.Clear();
            }
        }


        private DelegateCommand _deleteGetUpdateCmd;
        /// <summary>
        /// Has no can-execute check; it only asks the model to look for software updates.
        /// </summary>
        public ICommand GetUpdateCMD
        {
            get
            {
                return _deleteGetUpdateCmd ??
                       (_deleteGetUpdateCmd = new DelegateCommand(ExecuteUpdate));
            }
        }

        private void ExecuteUpdate()
        {
            Model.CheckForSoftwareUpdates();
        }

        private DelegateCommand _loadedCommand;
        public ICommand LoadedCommand
        {
            get { return _loadedCommand ?? (_loadedCommand = new DelegateCommand(Load)); }
        }

        /// <summary>
        /// Each Load attaches Model_PropertyChanged and each unload detaches it, so paired calls
        /// keep a single subscription. The constructor's own handler stays attached regardless.
        /// </summary>
        protected void Load()
        {
            this.PrinterSpaceViewModel = new PrinterSpaceViewModel();
            SubscribeToEvents();
            OnPropertyChanged("ShowInContextHelp");
        }

        private DelegateCommand _unloadedCommand;
        public ICommand UnLoadedCommand
        {
            get { return _unloadedCommand ?? (_unloadedCommand = new DelegateCommand(UnSubscibeToEvents)); }
        }

        protected void SubscribeToEvents()
        {
            Model.PropertyChanged += Model_PropertyChanged;
        }

        /// <summary>
        /// Dropping the PrinterSpaceViewModel here means the next read of the property creates a
        /// fresh one lazily.
        /// </summary>
        protected void UnSubscibeToEvents()
        {
            this.PrinterSpaceViewModel = null;
            Model.PropertyChanged -= Model_PropertyChanged;
        }

        private DelegateCommand<object> _selectTemplateByMouseCommand;
        public ICommand SelectTemplateByMouseCommand
        {
            get { return _selectTemplateByMouseCommand ?? (_selectTemplateByMouseCommand = new DelegateCommand<object>(TemplateSelection)); }
        }
        /// <summary>
        /// Accepts a TemplateWrapper or a ContentControl whose Content is one. A null argument
        /// keeps the previous selection, which must then be non-null. The model's printer adapter
        /// is switched before LoadFilteredTemplate so the printer list is built for this pack, and
        /// the status runs once more at the end.
        /// </summary>
        protected void TemplateSelection(object lViewItem)
        {
            ShowListView = false;
            if (lViewItem != null)
                SelectedTemplateWrapper = lViewItem as TemplateWrapper ?? ((ContentControl)lViewItem).Content as TemplateWrapper;
            Model.UpdatePrAdapter(SelectedTemplateWrapper.displayName);
            LoadFilteredTemplate();
            GetUpdatedStatus();
        }

        /// <summary>
        /// Relays only ShowInContextHelp; every other model property is handled by the
        /// constructor's handler.
        /// </summary>
        void Model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "ShowInContextHelp")
                OnPropertyChanged("ShowInContextHelp");
        }

        /// <summary>
        /// Stored on the model, so its value outlives this view model's load and unload cycle.
        /// </summary>
        public bool ShowInContextHelp
        {
            get
            {
                return Model.ShowInContextHelp;
            }
            set
            {
                Model.ShowInContextHelp = value;
                OnPropertyChanged("ShowInContextHelp");
            }
        }

        /// <summary>
        /// Drops onto the printer list go through the same checks as the move command. Null or
        /// empty drop lists are ignored.
        /// </summary>
        private void TemplateFilesDrop(object sender, TemplateDropEventArgs e)
        {
            if (e.templateList != null && e.templateList.Count > 0)
            {
                DropMovePcTemplate(e.templateList);
            }
        }
        
        #endregion

        /// <summary>
        /// Starts the model's background worker only when the printer is connected by both its own
        /// flag and its communication library and must be locked. RunWorkerAsync runs the worker's
        /// DoWork off the UI thread.
        /// </summary>
        internal void LoadLegacyPrinterTemplates()
        {
            if (Model.CurrentPrinter.IsConnected && Model.PrinterHasCommLib && Model.CommEnabledPrinter.IsRequiredToLock && Model.CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected)
            {
                Model.bgWorker.RunWorkerAsync();
            }
        }
    }
}
