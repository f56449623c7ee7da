/*
 * Serves as the generic base model for a label editor view. It keeps little state of its own: most
 * properties read and write shared services obtained from a service locator. On construction it
 * resolves those services, subscribes to aggregator events, creates the editor state of type T,
 * and then builds the first label through a Pre/Initialize/Post hook sequence that subclasses can
 * override. Incoming events mostly re-map the current data row onto the current label and raise
 * PropertyChanged, so bound views re-read the services. Formatting bar positions are cached per
 * editor name in a JSON file beside the log file; they are loaded on first access and written when
 * the editor changes or the application exits, and Dispose removes the event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CrossPlatform.Common.LabelSet;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printing;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.MVVM.Models;
using Label = DYMO.DLS.Runtime.Label;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
    /// <summary>
    /// T is the concrete editor state. The new() constraint lets CreateEditorState construct one,
    /// and the EditorState property casts the service's current state back to T.
    /// </summary>
    public class BaseLabelEditorModel<T> : BaseModel, IDisposable where T : EditorState, new()
    {
        public const string PROPERTY_PRINTABLEAREA = "PrintableArea";
        /// <summary>
        /// Same string that UpdateLabelLayout, HandleLabelChangedEvent and the CurrentLabel setter
        /// pass to OnPropertyChanged.
        /// </summary>
        public const string CURRENTLABEL = "CurrentLabel";

        #region Private Fields
        
        /// <summary>
        /// Assigned in a field initializer, outside the constructor's design-mode check, so the
        /// template service is requested even when the other services are not.
        /// </summary>
        private readonly Lazy<ITemplateService> _templateService = ServiceLocator.Instance.CreateServiceFromInterface<ITemplateService>();

        // Cached service references to avoid repeated locator calls in property getters
        private readonly Lazy<IApplicationSettings> _applicationSettings;
        private readonly Lazy<ISKUService> _consumableService;
        private readonly Lazy<IDataMappingService> _dataMappingService;
        private readonly Lazy<IDYMOEventService> _eventAggregator;
        private readonly Lazy<IPrinterService> _printerService;
        private readonly Lazy<IEditorStateService> _editorStateService;
        private readonly Lazy<IDataService> _dataService;
        private readonly Lazy<ILabelService> _labelService;
        private readonly Lazy<ILabelTypeService> _labelTypeService;
        private readonly Lazy<IHelpService> _helpService;
        private readonly Lazy<IDYMOLogging> _logger;
        private readonly Lazy<IJobFileService> _jobFileService;
        private readonly Lazy<IRhinoUserInteractionService> _interactionService;
        private LabelHelper _labelHelper;
        private bool _isDieCutTape;
        /// <summary>
        /// Each ticket field holds the object returned by Subscribe, and UnSubscribeToEvents hands
        /// it back to Unsubscribe. Whenever a handler is subscribed again, its field is overwritten
        /// with the new ticket.
        /// </summary>
        private object _inContextHelpDisplayChangeEventTicket;
        private object _editorStateChangedEventTicket;
        private object _labelChangedEventTicket;
        private object _labelLayoutChangedEventTicket;
        private object _labelEditorSelectedColumnChangedEventTicket;
        private object _currentMouseOverRowIndexChangedEventTicket;
        private object _dataMappingChangedEventTicket;
        private object _dataTableRowChangedEventTicket;
        private object _dataTableChangedEventTicket;
        private object _currentDragTypeChangedEventTicket;
        private object _applicationSettingChangedEventTicket;
        private object _consumableChangedEventTicket;
        private object _printerChangedEventTicket;
        /// <summary>
        /// Ticket for the LabelEditorChangeInitiatedEvent subscription, which calls
        /// HandleEditorChanging.
        /// </summary>
        private object _labelEditorChangeInitiatedEvent;
        private object _openTemplateCreatorEventTicket;
        private object _homePageToggledEventTicket;
        private object _homePageClosedEventTicket;
        /// <summary>
        /// Set by HomePageToggled and HomePageClosed. While it is true, HandleInContextHelpChanged
        /// ignores incoming help visibility changes.
        /// </summary>
        private bool _isHomePageToggled;
        /// <summary>
        /// Cache for FormattingBarLocations. It stays null until that property is first read, and
        /// then holds either the deserialized file or an empty dictionary.
        /// </summary>
        private Dictionary<string, Point> _formattingBarLocations;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the BaseLabelEditorModel class
        /// </summary>
        protected BaseLabelEditorModel()
        {
            // In design mode none of the Lazy fields below are assigned and stay null, which is
            // why Logger uses a null-conditional and the log call is skipped.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
                _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
                // The event service must be assigned before SubscribeToEvents, because every
                // GetEvent call there goes through EventAggregator.
                _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

                // SubscribeToEvents is virtual and is called inside the base constructor, so an
                // override runs before the derived class's own constructor body has executed.
                SubscribeToEvents();

                // editor
                _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();

                // model
                _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
                _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
                _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
                _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();
                _helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>();
                _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
                _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
                _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
                _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
            }

            Logger?.Info($"Initializing Model for {typeof(T)}");

            // CurrentRowIndex raises no notification of its own. Each CurrentRow notification is
            // therefore echoed as CurrentRowIndex, for example after HandleRowChanged or
            // HandleDataTableChanged.
            PropertyChanged += (o, a) =>
            {
                if (a.PropertyName == "CurrentRow")
                {
                    OnPropertyChanged("CurrentRowIndex");
                }
            };

            // The editor state is set before the label is built. Both steps call the services
            // resolved above, so they must stay after those assignments.
            CreateEditorState();
            CreateInitialLabel();
        }

        private IApplicationSettings SettingsService => _applicationSettings.Value;

        private IPrinterService PrinterService => _printerService.Value;
        
        private IEditorStateService EditorStateService => _editorStateService.Value;

        /// <summary>
        /// Null-conditional because _logger is only assigned outside design mode. Elsewhere in this
        /// class Logger is dereferenced directly.
        /// </summary>
        private IDYMOLogging Logger => _logger?.Value;

        private IHelpService HelpService => _helpService.Value;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the TemplateService.
        /// </summary>
        /// <value>TemplateService singleton.</value> 
        protected ITemplateService TemplateService => _templateService.Value;

        /// <summary>
        /// Gets the DataMappingService.
        /// </summary>
        /// <value>DataMappingService singleton.</value> 
        protected IDataMappingService DataMappingService => _dataMappingService.Value;

        /// <summary>
        /// Gets the EventAggregator.
        /// </summary>
        /// <value>EventAggregator singleton.</value> 
        protected IDYMOEventService EventAggregator => _eventAggregator.Value;

        protected ILabelTypeService LabelTypeService => _labelTypeService.Value;

        /// <summary>
        /// Gets the JobFileService.
        /// </summary>
        /// <value>JobFileService singleton.</value> 
        protected IJobFileService JobFileService => _jobFileService.Value;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the ConsumableService.
        /// </summary>
        /// <value>ConsumableService singleton.</value> 
        public ISKUService ConsumableService => _consumableService.Value;

        public IDataService DataService => _dataService.Value;

        public ILabelService LabelService => _labelService.Value;

        public IRhinoUserInteractionService UserInteractionService => _interactionService.Value;

        /// <summary>
        /// These event objects are fetched in SubscribeToEvents. UnSubscribeToEvents, the home page
        /// handlers and the data mapping suspend/resume methods all need these same instances.
        /// </summary>
        protected InContextHelpDisplayChangeEvent InContextHelpDisplayChangeEvent { get; set; }

        protected EditorStateChangedEvent EditorStateChangedEvent { get; set; }

        protected LabelChangingEvent LabelChangingEvent { get; set; }

        protected LabelChangedEvent LabelChangedEvent { get; set; }

        protected LabelLayoutChangedEvent LabelLayoutChangedEvent { get; set; }

        protected DataMappingChangedEvent DataMappingChangedEvent { get; set; }

        protected DataTableRowChangedEvent DataTableRowChangedEvent { get; set; }

        protected DataTableChangedEvent DataTableChangedEvent { get; set; }

        protected ApplicationSettingChangedEvent ApplicationSettingChangedEvent { get; set; }

        protected LabelEditorChangeInitiatedEvent LabelEditorChangeInitiatedEvent { get; set; }

        protected OpenTemplateCreatorEvent OpenTemplateCreatorEvent { get; set; }

        protected LabelEditorSelectedColumnChangedEvent LabelEditorSelectedColumnChangedEvent { get; set; }

        protected CurrentMouseOverRowIndexChangedEvent CurrentMouseOverRowIndexChangedEvent { get; set; }

        protected CurrentDragTypeChangedEvent CurrentDragTypeChangedEvent { get; set; }

        protected ConsumableChangedEvent ConsumableChangedEvent { get; set; }

        protected PrinterChangedEvent PrinterChangedEvent { get; set; }

        protected HomePageToggledEvent HomePageToggledEvent { get; set; }

        protected HomePageClosedEvent HomePageClosedEvent { get; set; }

        #endregion

        #region Protected Functions
        /// <summary>
        /// Universal logic for creating initial  editor state
        /// </summary>
        private void CreateEditorState() => EditorState = new T();

        /// <summary>
        /// Universal logic for creating initial dymo label
        /// </summary>
        private void CreateInitialLabel()
        {
            PreLabelInitialization();

            InitializeLabel();

            PostLabelInitialization();
        }
        /// <summary>
        /// Override to add custom logic for association
        /// </summary>
        protected virtual void PreLabelInitialization()
        { }

        /// <summary>
        /// Create Label Based on Settings
        /// </summary>
        protected virtual void InitializeLabel()
        {
            // A plain label is created first, so one exists even if applying the default template
            // throws.
            InitialCreateLabel();
            try
            {
                // Applies the saved default editor state as the template, then creates the label
                // again so it is built under that template.
                EditorState initialSvInstance = TemplateService.SaveAsDefaultItem;
                TemplateService.ApplySetAsDefaultTemplate(initialSvInstance);
                LabelService.CreateLabel();
            }
            catch (ArgumentException)
            {
                InitialCreateLabel();
            }
            // Runs on both the success and the ArgumentException path, so data is mapped onto
            // whichever label ended up current.
            UpdateLabelLayout();
        }

        /// <summary>
        /// Override to add custom logic for label
        /// </summary>
        protected virtual void PostLabelInitialization()
        { }

        /// <summary>
        /// Create Label
        /// </summary>
        protected virtual void InitialCreateLabel()
        {
            LabelService.CreateLabel();
        }

        /// <summary>
        /// update label layout
        /// </summary>
        protected virtual void UpdateLabelLayout()
        {
            // A null current label ends the update with no mapping and no notification.
            if (CurrentLabel == null) return;
            LabelService.UpdateLabel();
            // Mapping uses DataService.CurrentRow, so the refreshed label shows the currently
            // selected data row.
            MapData();
            OnPropertyChanged("CurrentLabel");
        }
 
        #endregion

        #region Public Functions

        /// <summary>
        /// Removes this model's subscriptions, then the editor state's own. The editor state is
        /// cast to the base EditorState to call UnsubscibeFromEvents, and the null-conditional
        /// skips it when EditorState returned null.
        /// </summary>
        public void Dispose()
        {
            Logger.Info($"Disposing model for {typeof(T)}");
            UnSubscribeToEvents();
            ((EditorState)EditorState)?.UnsubscibeFromEvents();
        }
        public ILabelType LabelType => LabelTypeService.CurrentLabelType;

        /// <summary>
        /// Read from the consumable service's related SKU. HandleCassetteChanged re-announces it
        /// when the cassette changes.
        /// </summary>
        public ImageSource LabelImageSource => ConsumableService.RelatedDZSKU.LabelImageSource;

        /// <summary>
        /// Created on first read when none was assigned. The setter lets a subclass supply its own
        /// helper.
        /// </summary>
        protected LabelHelper LabelHelper { get => _labelHelper ?? (_labelHelper = new LabelHelper()); set => _labelHelper = value; }

        /// <summary>
        /// For each event this fetches the event object, stores it in its property and subscribes a
        /// handler, keeping the ticket. An override must call the base, or UnSubscribeToEvents will
        /// dereference null event properties.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            // For In-Context Help
            InContextHelpDisplayChangeEvent = EventAggregator.GetEvent<InContextHelpDisplayChangeEvent>();
            _inContextHelpDisplayChangeEventTicket = InContextHelpDisplayChangeEvent.Subscribe(HandleInContextHelpChanged);

            // Generic control editor state changed event
            EditorStateChangedEvent = EventAggregator.GetEvent<EditorStateChangedEvent>();
            _editorStateChangedEventTicket = EditorStateChangedEvent.Subscribe(HandleEditorStateChangedEvent);

            // Common events for template designer and object attribute editor which the model of the controls need to know
            // model side
            LabelChangingEvent = EventAggregator.GetEvent<LabelChangingEvent>();

            // model side
            LabelChangedEvent = EventAggregator.GetEvent<LabelChangedEvent>();
            _labelChangedEventTicket = LabelChangedEvent.Subscribe(HandleLabelChangedEvent);

            LabelLayoutChangedEvent = EventAggregator.GetEvent<LabelLayoutChangedEvent>();
            _labelLayoutChangedEventTicket = LabelLayoutChangedEvent.Subscribe(HandleLabelLayoutChangedEvent);

            LabelEditorSelectedColumnChangedEvent = EventAggregator.GetEvent<LabelEditorSelectedColumnChangedEvent>();
            _labelEditorSelectedColumnChangedEventTicket = LabelEditorSelectedColumnChangedEvent.Subscribe(HandleCurrentColumnChanged);

            CurrentMouseOverRowIndexChangedEvent = EventAggregator.GetEvent<CurrentMouseOverRowIndexChangedEvent>();
            _currentMouseOverRowIndexChangedEventTicket = CurrentMouseOverRowIndexChangedEvent.Subscribe(HandleCurrentMouseOverRowIndexChanged);

            DataMappingChangedEvent = EventAggregator.GetEvent<DataMappingChangedEvent>();
            _dataMappingChangedEventTicket = DataMappingChangedEvent.Subscribe(HandleDataMappingChanged);

            DataTableRowChangedEvent = EventAggregator.GetEvent<DataTableRowChangedEvent>();
            _dataTableRowChangedEventTicket = DataTableRowChangedEvent.Subscribe(HandleRowChanged);

            DataTableChangedEvent = EventAggregator.GetEvent<DataTableChangedEvent>();
            _dataTableChangedEventTicket = DataTableChangedEvent.Subscribe(HandleDataTableChanged);

            CurrentDragTypeChangedEvent = EventAggregator.GetEvent<CurrentDragTypeChangedEvent>();
            _currentDragTypeChangedEventTicket = CurrentDragTypeChangedEvent.Subscribe(CurrentDragTypeChanged);

            ApplicationSettingChangedEvent = EventAggregator.GetEvent<ApplicationSettingChangedEvent>();
            _applicationSettingChangedEventTicket = ApplicationSettingChangedEvent.Subscribe(HandleApplicationSettingChanged);

            ConsumableChangedEvent = EventAggregator.GetEvent<ConsumableChangedEvent>();
            _consumableChangedEventTicket = ConsumableChangedEvent.Subscribe(HandleCassetteChanged);

            PrinterChangedEvent = EventAggregator.GetEvent<PrinterChangedEvent>();
            _printerChangedEventTicket = PrinterChangedEvent.Subscribe(HandlePrinterChanged);

            LabelEditorChangeInitiatedEvent = EventAggregator.GetEvent<LabelEditorChangeInitiatedEvent>();
            _labelEditorChangeInitiatedEvent = LabelEditorChangeInitiatedEvent.Subscribe(HandleEditorChanging);

            OpenTemplateCreatorEvent = EventAggregator.GetEvent<OpenTemplateCreatorEvent>();
            _openTemplateCreatorEventTicket = OpenTemplateCreatorEvent.Subscribe(HandleOpenTemplateCreator);

            HomePageToggledEvent = EventAggregator.GetEvent<HomePageToggledEvent>();
            _homePageToggledEventTicket = HomePageToggledEvent.Subscribe(HomePageToggled);

            // The application Exit event is a plain .NET event, so it is attached directly and
            // detached in UnSubscribeToEvents. On exit, SaveSettings writes the formatting bar
            // positions.
            System.Windows.Application.Current.Exit += Current_Exit;

            HomePageClosedEvent = EventAggregator.GetEvent<HomePageClosedEvent>();
            _homePageClosedEventTicket = HomePageClosedEvent.Subscribe(HomePageClosed);
        }

        /// <summary>
        /// Uses whatever tickets are stored now, so it removes the subscriptions last made by
        /// SubscribeToEvents, HomePageToggled, HomePageClosed or ResumeDataMappingHandling.
        /// </summary>
        protected virtual void UnSubscribeToEvents()
        {
            InContextHelpDisplayChangeEvent.Unsubscribe(_inContextHelpDisplayChangeEventTicket);
            EditorStateChangedEvent.Unsubscribe(_editorStateChangedEventTicket);
            LabelChangedEvent.Unsubscribe(_labelChangedEventTicket);
            LabelLayoutChangedEvent.Unsubscribe(_labelLayoutChangedEventTicket);
            LabelEditorSelectedColumnChangedEvent.Unsubscribe(_labelEditorSelectedColumnChangedEventTicket);
            CurrentMouseOverRowIndexChangedEvent.Unsubscribe(_currentMouseOverRowIndexChangedEventTicket);
            DataMappingChangedEvent.Unsubscribe(_dataMappingChangedEventTicket);
            DataTableRowChangedEvent.Unsubscribe(_dataTableRowChangedEventTicket);
            DataTableChangedEvent.Unsubscribe(_dataTableChangedEventTicket);
            CurrentDragTypeChangedEvent.Unsubscribe(_currentDragTypeChangedEventTicket);
            ApplicationSettingChangedEvent.Unsubscribe(_applicationSettingChangedEventTicket);
            ConsumableChangedEvent.Unsubscribe(_consumableChangedEventTicket);
            PrinterChangedEvent.Unsubscribe(_printerChangedEventTicket);
            LabelEditorChangeInitiatedEvent.Unsubscribe(_labelEditorChangeInitiatedEvent);
            OpenTemplateCreatorEvent.Unsubscribe(_openTemplateCreatorEventTicket);
            HomePageToggledEvent.Unsubscribe(_homePageToggledEventTicket);
            HomePageClosedEvent.Unsubscribe(_homePageClosedEventTicket);

            System.Windows.Application.Current.Exit -= Current_Exit;
        }

        /// <summary>
        /// Stores the received flag and subscribes the in-context help handler again, replacing the
        /// stored ticket.
        /// </summary>
        private void HomePageClosed(bool status)
        {
            _isHomePageToggled = status;

            // WaitCursor is disposed at the end of the using block, so it covers only the
            // resubscription.
            using (new WaitCursor())
            {
                _inContextHelpDisplayChangeEventTicket = InContextHelpDisplayChangeEvent.Subscribe(HandleInContextHelpChanged);
            }
        }
        /// <summary>
        /// True detaches the in-context help handler. False reattaches it and raises
        /// ShowInContextHelp, so views re-read the help service value.
        /// </summary>
        private void HomePageToggled(bool status)
        {
            _isHomePageToggled = status;

            using (new WaitCursor())
            {
                if (status)
                {
                    InContextHelpDisplayChangeEvent.Unsubscribe(_inContextHelpDisplayChangeEventTicket);
                }
                else
                {
                    _inContextHelpDisplayChangeEventTicket = InContextHelpDisplayChangeEvent.Subscribe(HandleInContextHelpChanged);
                    OnPropertyChanged("ShowInContextHelp");
                }
            }
        }

        /// <summary>
        /// Writes through ShowInContextHelp, which both updates the help service and notifies.
        /// </summary>
        private void HandleInContextHelpChanged(bool bShow)
        {
            if (_isHomePageToggled == false)
            {
                ShowInContextHelp = bShow;
            }
        }

        /// <summary>
        /// The payload is not used; the notification makes views read CurrentDropType back from the
        /// data service.
        /// </summary>
        private void CurrentDragTypeChanged(string currentDropType)
        {
            OnPropertyChanged("CurrentDropType");
        }

        private void HandleEditorStateChangedEvent(EditorState state)
        {        
         OnPropertyChanged("EditorState");
        }
        
        private void HandleCurrentColumnChanged(string currentColumnName)
        {
            OnPropertyChanged("CurrentColumnName");
        }

        private void HandleCurrentMouseOverRowIndexChanged(int currentMouseOverRowIndex)
        {
            OnPropertyChanged("CurrentMouseOverRowIndex");
        }

        private void HandleLabelChangedEvent(Label label)
        {
            OnPropertyChanged("CurrentLabel");
        }

        private void HandleLabelChangedForToolBoxItem(Label label)
        {
            OnPropertyChanged("CurrentLabel");
        }
        private void HandleLabelLayoutChangedEvent(Label label)
        { }

        /// <summary>
        /// Changes flagged as auto-mapping only skip re-mapping, but DataMapping is still announced
        /// so views refresh.
        /// </summary>
        protected virtual void HandleDataMappingChanged(DataMappingChanges mappingChanges)
        {
            if (mappingChanges.Changes.AutoMappingChangesOnly == false)
            {
                MapData();
            }

            OnPropertyChanged("DataMapping");
        }

        /// <summary>
        /// A replaced table re-maps the current label and announces CurrentRow, which the
        /// constructor's handler echoes as CurrentRowIndex.
        /// </summary>
        protected virtual void HandleDataTableChanged(DataTableChanges changes)
        {
            MapData();
            OnPropertyChanged("CurrentRow");
        }

        /// <summary>
        /// A row change can alter both the mapping and the invalid-row status of the current row,
        /// so DataMapping and IsCurrentLabelHasError are announced too.
        /// </summary>
        protected virtual void HandleRowChanged(DataRow row)
        {
            MapData();
            OnPropertyChanged("CurrentRow");
            OnPropertyChanged("DataMapping");
            OnPropertyChanged("IsCurrentLabelHasError");
        }

        /// <summary>
        /// Same effect as HandleDataTableChanged, but for a single cell change.
        /// </summary>
        protected virtual void HandleCellChanged(DataColumnChangeEventArgs row)
        {
            MapData();
            OnPropertyChanged("CurrentRow");
        }

        private void HandleOpenTemplateCreator(string labelType)
        {
            OpenTemplateCreator();
        }

        /// <summary>
        /// Switching editors persists formatting bar positions through SaveSettings, as does
        /// application exit.
        /// </summary>
        private void HandleEditorChanging(string editorName)
        {
            SaveSettings();
        }
        private void Current_Exit(object sender, System.Windows.ExitEventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Measure unit changes are only re-announced. A cassette selection change reloads
        /// IsDieCutTape from the current SKU, and its setter raises the notification.
        /// </summary>
        private void HandleApplicationSettingChanged(string appSettingPropName)
        {
            if (appSettingPropName == SettingsKeys.MEASURE_UNIT)
            {
                OnPropertyChanged("MeasureUnit");
            }

            if (appSettingPropName == SettingsKeys.INI_CASSETTE_SELECTION)
            {
                IsDieCutTape = ConsumableService.CurrentSKU.IsDieCut;
            }
        }

        /// <summary>
        /// Pushes the new cassette's foreground and background colors into the current data
        /// mapping. It then announces LabelImageSource, which reads the consumable service's
        /// related SKU.
        /// </summary>
        protected virtual void HandleCassetteChanged(IConsumable cassette)
        {
            DataMapping.UpDateColors(cassette.Colors.ForegroundColor, cassette.Colors.BackgroundColor);
            OnPropertyChanged("LabelImageSource");
        }

        /// <summary>
        /// Does nothing in the base; override it to react to printer changes.
        /// </summary>
        protected virtual void HandlePrinterChanged(IGenericPrinter<IConsumable> printer)
        {
        }

        /// <summary>
        /// Every data, table and label-layout path in this class funnels through here, so an
        /// override changes all of them at once.
        /// </summary>
        protected virtual void MapData()
        {
            DataMappingService.MapData(CurrentLabel, DataService.CurrentRow);
        }

        /// <summary>
        /// Pair this with ResumeDataMappingHandling. While suspended, data mapping changes neither
        /// re-map the label nor raise DataMapping.
        /// </summary>
        protected void SuspendDataMappingHandling()
        {
            DataMappingChangedEvent.Unsubscribe(_dataMappingChangedEventTicket);
        }

        /// <summary>
        /// Call only after SuspendDataMappingHandling. It subscribes anew and keeps only the new
        /// ticket in _dataMappingChangedEventTicket.
        /// </summary>
        protected void ResumeDataMappingHandling()
        {
            _dataMappingChangedEventTicket = DataMappingChangedEvent.Subscribe(HandleDataMappingChanged);
        }

        public T EditorState
        {
            get
            {
                // default(T) is null, so the getter returns null when the service holds a state of
                // another type and the cast fails.
                T editorState = default;
                try
                {
                    editorState = (T)EditorStateService.CurrentEditorState;
                }
                catch (InvalidCastException)
                {
                }

                return editorState;
            }
            set
            {
                // When the current state has the same runtime type, the service replaces it with
                // the true flag. Otherwise the value is assigned outright, for example when the
                // service holds no state or one from another editor type.
                if (EditorStateService.CurrentEditorState != null && EditorStateService.CurrentEditorState.GetType() == value.GetType())
                {
                    // Replace the current editor state with the new one so that the editor state service can update the current editor state and fire the editor state changed event
                    EditorStateService.ReplaceEditorState(value, true);
                }
                else
                {
                    // Set the current editor state to the new one
                    EditorStateService.CurrentEditorState = value;
                }
                
                OnPropertyChanged("EditorState");
            }
        }

        /// <summary>
        /// No-op in the base; override it to drop cached template data.
        /// </summary>
        public virtual void ClearTemplateDataCache() { }

        public DYMO.DLS.Runtime.Thickness CurrentPrinterMargin => ConsumableService.CurrentMargin;

        public virtual Rect PrintableArea => LabelTypeService.CurrentLabelType.PrintableArea;

        /// <summary>
        /// The label lives in the label service. The setter stores it there and raises CurrentLabel
        /// on this model only.
        /// </summary>
        public Label CurrentLabel
        {
            get => LabelService.CurrentLabel;
            set
            {
                LabelService.CurrentLabel = value;
                OnPropertyChanged("CurrentLabel");
            }
        }

        /// <summary>
        /// The mapping lives in the data mapping service. HandleCassetteChanged updates its colors
        /// in place without raising DataMapping.
        /// </summary>
        public DataMappingListCollection DataMapping
        {
            get => DataMappingService.CurrentDataMapping;
            set
            {
                DataMappingService.CurrentDataMapping = value;
                OnPropertyChanged("DataMapping");
            }
        }

        public SelectedObjectInfoCollection SelectedObjects => LabelService.SelectedObjects;

        public SelectedTextInfoCollection SelectedTextContent => LabelService.SelectedTextContent;

        public DataRow CurrentRow => DataService.CurrentRow;

        public string CurrentColumnName
        {
            get => JobFileService.CurrentColumnName;
            set
            {
                JobFileService.CurrentColumnName = value;
                OnPropertyChanged("CurrentColumnName");
            }
        }

        public int CurrentMouseOverRowIndex
        {
            get => DataService.CurrentMouseOverRowIndex;
            set
            {
                DataService.CurrentMouseOverRowIndex = value;
                OnPropertyChanged("CurrentMouseOverRowIndex");
            }
        }

        public bool ShowInContextHelp
        {
            get => HelpService.ShowInContextHelp;
            set
            {
                HelpService.ShowInContextHelp = value;
                OnPropertyChanged("ShowInContextHelp");
            }
        }

        public bool IsDieCutTape
        {
            get => _isDieCutTape;
            set
            {
                _isDieCutTape = value;
                OnPropertyChanged("IsDieCutTape");
            }
        }

        public void SaveLabelAsDefault()
        {
            TemplateService.SaveAsDefault();
        }

        /// <summary>
        /// The setter writes the service without notifying. A CurrentRowIndex notification only
        /// comes from echoing a CurrentRow notification.
        /// </summary>
        public int CurrentRowIndex
        {
            get => DataService.CurrentRowIndex;
            set => DataService.CurrentRowIndex = value;
        }

        public int CurrentLabelErrorIndex
        {
            get => DataService.CurrentLabelErrorIndex;
            set => DataService.CurrentLabelErrorIndex = value;
        }

        public int NumberOfRows => DataService.NumberOfRows;

        /// <summary>
        /// Returns the number of invalid rows, or 0 when the service has no invalid-row list.
        /// </summary>
        public int TotalLabelErrorCountText
        {
            get
            {
                if (DataService.ListOfInvalidRows != null)
                {
                    return DataService.ListOfInvalidRows.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool IsErrorLoading => DataService.IsErrorLoading;

        /// <summary>
        /// False when the invalid-row list is null or empty. Otherwise it is true only if the
        /// current DataRow object is contained in that list.
        /// </summary>
        public bool IsCurrentLabelHasError
        {
            get
            {
                if (DataService.ListOfInvalidRows != null && DataService.ListOfInvalidRows.Count > 0)
                {
                    return DataService.ListOfInvalidRows.Contains(CurrentRow);
                }
                return false;
            }
        }

        /// <summary>
        /// Read from settings on every access. HandleApplicationSettingChanged re-announces it when
        /// the measure unit setting changes.
        /// </summary>
        public MeasureUnits MeasureUnit => SettingsService.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT);

        public string LabelName => LabelTypeService.CurrentLabelType.DisplayName;

        /// <summary>
        /// Pair this with EndBulkEditorStateChanges; both pass false to the editor state service.
        /// </summary>
        public void BeginBulkEditorStateChanges()
        {
            EditorStateService.BeginBulkChange(false);
        }

        public void EndBulkEditorStateChanges()
        {
            EditorStateService.EndBulkChange(false);
        }

        public void SetCurrentTemplate(LabelTemplate template)
        {
            TemplateService.CurrentTemplate = template;
        }
        
        /// <summary>
        /// Compares each template GUID's string form to id with ordinal, case-sensitive equality,
        /// so id must match Guid.ToString's lowercase hyphenated form. An unknown id leaves the
        /// current template unchanged.
        /// </summary>
        public void SetCurrentTemplate(string id)
        {
            LabelTemplate template = TemplateService.AvailableTemplates.Templates.FirstOrDefault(lt => lt.GUID.ToString().Equals(id));
            if (template != null)
            {
                TemplateService.CurrentTemplate = template;
            }
        }

        public LabelTemplate GetCurrentTemplate()
        {
            return TemplateService.CurrentTemplate;
        }

        /// <summary>
        /// Default response to an OpenTemplateCreatorEvent; subclasses that support template
        /// creation override it.
        /// </summary>
        protected virtual void OpenTemplateCreator()
        {
            System.Windows.MessageBox.Show("Template creation is not supported for this label type");
        }
        /// <summary>
        /// Reads the RecommendedTapeWidth property and trims trailing double quotes, so text like
        /// 1/2" becomes 1/2 before it is parsed as a Fraction. The template passes only when the
        /// current printer is an IXTLPrinter and the width, converted from inches to twips, is
        /// strictly below that printer's MaxTapeWidth. Any other printer yields false.
        /// </summary>
        public virtual bool ValidateTemplate(LabelTemplate lt)
        {
            Fraction tapeWidth = new Fraction(lt.Properties["RecommendedTapeWidth"].TrimEnd('"'));
            bool tapeWidthSufficient = false;

            if (PrinterService.CurrentPrinter is IXTLPrinter xtlPrinter)
            {
                tapeWidthSufficient = LengthConverters.ToTWIPS((double)tapeWidth, MeasureUnits.Inches) < xtlPrinter.MaxTapeWidth;
            }

            return tapeWidthSufficient;
        }

        /// <summary>
        /// Loaded once per model. A missing file, or any error while reading or parsing, yields an
        /// empty dictionary. The same dictionary instance is returned each time, so callers' edits
        /// to it are what SaveSettings later serializes.
        /// </summary>
        public Dictionary<string, Point> FormattingBarLocations
        {
            get
            {
                if (_formattingBarLocations == null)
                {
                    // Builds the log file's folder plus FormattingObjects plus the editor name and
                    // .json, giving each editor name its own file. Logger and EditorState must
                    // both be available at this point.
                    string location = Path.Combine(Path.GetDirectoryName(Logger.LogFileName), "FormattingObjects/" + EditorState.EditorName + ".json");

                    if (File.Exists(location))
                    {
                        try
                        {
                            using (FileStream fs = File.OpenRead(location))
                            {
                                _formattingBarLocations = JsonSerializer.Deserialize<Dictionary<string, Point>>(fs);
                            }
                        }
                        catch (Exception)
                        {
                            _formattingBarLocations = new Dictionary<string, Point>();
                        }
                    }
                    else
                    {
                        _formattingBarLocations = new Dictionary<string, Point>();
                    }
                }

                return _formattingBarLocations;
            }
        }

        /// <summary>
        /// Creates the FormattingObjects folder beside the log file when it is missing, then
        /// creates or overwrites the editor's JSON file. Exceptions from creating or writing the
        /// file are ignored, but those from creating the folder are not.
        /// </summary>
        private void SaveSettings()
        {
            string path = Path.Combine(Path.GetDirectoryName(Logger.LogFileName), "FormattingObjects");
            if (Directory.Exists(path) == false)
            {
                Directory.CreateDirectory(path);
            }

            try
            {
                using (FileStream fs = File.Create(Path.Combine(path, EditorState.EditorName + ".json")))
                {
                    JsonSerializer.Serialize(fs, FormattingBarLocations);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Balloon visibility is keyed by editor name plus element name, so EditorState must not be
        /// null here.
        /// </summary>
        public void HideBalloon(string elementName)
        {
            HelpService.HideHelpBalloon(EditorState.EditorName, elementName);
        }

        public bool IsBalloonHidden(string elementName)
        {
            return HelpService.IsBalloonHidden(EditorState.EditorName, elementName);
        }

        public string CurrentDropType
        {
            get => DataService.CurrentDropType;
            set => DataService.CurrentDropType = value;
        }

        /// <summary>
        /// Dereferences CurrentPrinter, so it needs a current printer.
        /// </summary>
        public string DriverName => PrinterService.CurrentPrinter.DriverName;

        /// <summary>
        /// The null-conditional chain yields 0 when either the available template set or its
        /// template list is null.
        /// </summary>
        public int TemplateCount => TemplateService.AvailableTemplates?.Templates?.Count ?? 0;
        #endregion
    }
}
