/*
 * Generic WPF view-model base for label editors. It builds a model of type U and passes the
 * model's property changes and several event-service events on to bindings as change
 * notifications. Most properties read straight through to that model, so InitializeModel must run
 * before they are used. InitializeModel, SubscribeToEvents and UnsubscribeToEvents share the
 * stored subscription tickets, and Dispose hands them back. Commands bracket bulk editor-state
 * changes, show help balloons, confirm set-as-default and open a template selector popup; ESC
 * closes that popup through one static class command binding. Mouse moves over the edit frame fill
 * the ruler chip collections in inches or centimetres.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Commands;
using DYMO.Prism.Common.Interfaces;
using DYMO.WPFCommon;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.Behaviors;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.RoutedEvents;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Common.ViewModels;
using DataMapping = DYMO.WPFCommon.ViewModels.DataMapping;
using UserControl = System.Windows.Controls.UserControl;


namespace DYMO.Rhino.Common.EditorBaseClasses
{
    public class BaseLabelEditorViewModel<T,U> : BaseRhinoViewModel
      where T : EditorState, new() where U : BaseLabelEditorModel<T>, new()
    {
        #region Events
        public event EventHandler<EventArgs> Disposing;
        public event EventHandler<EventArgs> Disposed;
        #endregion

        #region Fields
        /// <summary>
        /// Both services are wrapped in Lazy, so each is fetched only when its property first reads
        /// Value, not when the view model is built.
        /// </summary>
        private readonly Lazy<IDYMOEventService> _eventAggregator = 
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        private readonly Lazy<IUserInteractionService> _userInteractionService =
            ServiceLocator.Instance.CreateServiceFromInterface<IUserInteractionService>();

        /// <summary>
        /// Each ticket is what Subscribe returned for one event, and UnsubscribeToEvents passes it
        /// back to the same event type. Overrides of SubscribeToEvents that skip the base call
        /// leave these unset.
        /// </summary>
        private object _dataTableChangedEventTicket;
        private object _dataTableRowChangedEventTicket;
        private object _consumableChangedEventTicket;
        private object _labelTypeChangedEventTicket;
        private object _applicationSettingChangedEventTicket;
        private object _dataTableRowValidationStatusChangedEventTicket;
        private object _dataValidationProcessChangedEventTicket;
        private object _dataRowErrorCountChangedEventTicket;


        /// <summary>
        /// Set by InitializeModel and cleared by Dispose. Only some getters check it for null; the
        /// rest throw NullReferenceException before initialization or after disposal.
        /// </summary>
        protected U _model;
        private LabelHelper _labelHelper;

        private LabelColors _labelColors;
        private Brush _highlightBrush;
        private Brush _warningLineBrush;

        /// <summary>
        /// Backs IsBeginChange. Only the plain dimension Begin/End commands set it; the cable and
        /// text-editor pairs leave it alone.
        /// </summary>
        private bool _isBeginChangeProperty;
        private DelegateCommand _beginDimensionChangeCommand;
        private DelegateCommand _endDimensionChangeCommand;
        private DelegateCommand _beginCableDimensionChangeCommand;
        private DelegateCommand _endCableDimensionChangeCommand;
        private DelegateCommand _beginTextEditorChangeCommand;
        private DelegateCommand _endTextEditorChangeCommand;
        private DelegateCommand<string> _helpBalloonClick;
        private DelegateCommand<InCompatibleDataSelectionEventArgs> _ldbIncompatibleCommand;
        private bool _showErrorHelpBalloon;
        private FrameworkElement _errorHelpBalloonTarget;
        private string _errorMessage;
        protected DelegateCommand _setAsDefaultCommand;

        private SetAsDefaultViewModel _setAsDefaultConfirm;
        /// <summary>
        /// The last popup opened by ShowTemplateSelector. It stays referenced after closing, which
        /// is why EscPressed also checks IsOpen.
        /// </summary>
        private Popup _currentPopup;
        private DelegateCommand<object> _showTemplateSelectorCommand;
        private Unit _rulerUnit; 
        /// <summary>
        /// Filled by LabelEditFrameMouseMove with positions in the current measure unit: one chip
        /// per mouse position, or three per selection (start, centre, end).
        /// </summary>
        protected ICollection<double> _vRulerChipCollection;
        protected ICollection<double> _hRulerChipCollection;
        private DelegateCommand<LabelEditFrame> _labelEditFrameMouseMoveCommand;
        private DelegateCommand<object> _labelEditFrameMouseLeaveCommand;

        #endregion

        #region Constructors
        /// <summary>
        /// Adding to the static Handlers delegate makes the static binding hold this instance until
        /// Dispose removes it. This first access also triggers EscCommandBinding's static
        /// constructor, which registers the class binding.
        /// </summary>
        public BaseLabelEditorViewModel()
        {
            EscCommandBinding.Handlers += this.EscPressed;
        }


        #endregion

        #region Properties

        private IUserInteractionService InteractionService
        {
            get { return _userInteractionService.Value; }
        }

        /// <summary>
        /// Service for triggering pub/sub events
        /// </summary>
        protected IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Indicates whether the label model is being created
        /// </summary>
        protected bool ModelBeingCreated { get; set; }

        /// <summary>
        /// Call again to swap in a fresh model. The initial unsubscribe detaches the current
        /// model's PropertyChanged handler and the old tickets first, so the subscriptions do not
        /// pile up.
        /// </summary>
        protected void InitializeModel()
        {
            // unsubscribe to model service
            this.UnsubscribeToEvents();

            // create model
            this.ModelBeingCreated = true;
            // While U's constructor runs, _model still points at the previous model (or null).
            // ModelBeingCreated makes BeginTextEditorChange defer any request made in that window
            // rather than send it to the wrong model. If the constructor throws, the flag stays
            // true.
            this._model = new U();
            this.ModelBeingCreated = false;


            // Replays a Begin request deferred during construction exactly once, now on the new
            // model. The flag is cleared first.
            if (this.CallBeginTextEditorChangeOnCreate)
            {
                this.CallBeginTextEditorChangeOnCreate = false;
                this.BeginTextEditorChange();
            }

            // subscribe to model service changed
            this.SubscribeToEvents();

            // initialize other parameters
            this.LabelColors = _model.ConsumableService.CurrentSKU.Colors;
            // The colors and brushes come from the current consumable once here. Afterwards
            // ConsumableChanged keeps them current.
            this.HighlightBrush = _model.ConsumableService.CurrentSKU.HighlightBrush;
            this.WarningLineBrush = _model.ConsumableService.CurrentSKU.WarningLineBrush;
        }

        /// <summary>
        /// Handles PropertyChanged event for the models.
        /// This is where we map model properties to our properties and trigger 
        /// property changed notification (so that UI bindings will reflect changes)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private void model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Each listed model property is raised again under the same name, so bindings re-read
            // the matching pass-through getter. Names not in this list produce no notification
            // here. For example, CurrentLabelText is refreshed only by the data-table handlers
            // below. Raising MeasureUnit also refreshes RulerUnit, because its getter sets it.
            switch (args.PropertyName)
            {
                case "CurrentLabel":
                    this.OnPropertyChanged("CurrentLabel");
                    break;
                case "CurrentRow":
                    this.OnPropertyChanged("CurrentRow");
                    break;
                case "ShowInContextHelp":
                    this.OnPropertyChanged("ShowInContextHelp");
                    break;
                case "EditorState":
                    this.OnPropertyChanged("EditorState");
                    break;
                case "MeasureUnit":
                    this.OnPropertyChanged("MeasureUnit");
                    break;
                case "DataMapping":
                    this.OnPropertyChanged("DataMapping");
                    break;
                case "CurrentColumnName":
                    this.OnPropertyChanged("CurrentColumnName");
                    break;
                case "CurrentMouseOverRowIndex":
                    this.OnPropertyChanged("CurrentMouseOverRowIndex");
                    break;
                case "SelectedObjects":
                    this.OnPropertyChanged("SelectedObjects");
                    break;
                case "SelectedTextContent":
                    this.OnPropertyChanged("SelectedTextContent");
                    break;
                case "DriverName":
                    this.OnPropertyChanged("DriverName");
                    break;
                case "IsDieCutTape":
                    this.OnPropertyChanged("IsDieCutTape");
                    break;
                case "LabelImageSource":
                    this.OnPropertyChanged("LabelImageSource");
                    break;
                case "IsCurrentLabelHasError":
                    this.OnPropertyChanged("IsCurrentLabelHasError");
                    break;
                case "TotalLabelErrorCountText":
                    this.OnPropertyChanged("TotalLabelErrorCountText");
                    break;
               
            }
        }

        /// <summary>
        /// Order matters. Disposing fires while the model is still usable. The ESC handler is
        /// removed so the static delegate releases this instance. Events are unsubscribed while
        /// _model is still set, so its PropertyChanged handler can be detached. Only then is the
        /// model disposed and cleared. A second call throws, because _model is null by then.
        /// </summary>
        public virtual void Dispose()
        {
            this.OnDisposing();
            EscCommandBinding.Handlers -= this.EscPressed;
            this.UnsubscribeToEvents();
            this._model.Dispose();
            this._model = null;
            this.OnDisposed();
        }

        protected virtual void OnDisposing()
        {
            if (this.Disposing != null)
            {
                this.Disposing(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDisposed()
        {
            if (this.Disposed != null)
            {
                this.Disposed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each of the eight event-service subscriptions stores its ticket in the matching field so
        /// UnsubscribeToEvents can hand it back. The model handler is attached only when a model
        /// exists; InitializeModel calls this after assigning one.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            this._dataTableChangedEventTicket =
                this.EventAggregator.GetEvent<DataTableChangedEvent>().Subscribe(this.DataTableChanged);

            this._dataTableRowChangedEventTicket =
                this.EventAggregator.GetEvent<DataTableRowChangedEvent>().Subscribe(this.DataRowChanged);

            this._consumableChangedEventTicket =
                this.EventAggregator.GetEvent<ConsumableChangedEvent>().Subscribe(this.ConsumableChanged);

            this._labelTypeChangedEventTicket =
                this.EventAggregator.GetEvent<LabelTypeChangedEvent>().Subscribe(this.LabelTypeChanged);

            this._applicationSettingChangedEventTicket =
                this.EventAggregator.GetEvent<ApplicationSettingChangedEvent>().Subscribe(this.AppSettingChanged);

            this._dataTableRowValidationStatusChangedEventTicket =
                this.EventAggregator.GetEvent<DataTableRowValidationStatusChangedEvent>().Subscribe(
                    this.DataTableRowValidationStatusChanged);

            this._dataValidationProcessChangedEventTicket =
                this.EventAggregator.GetEvent<DataValidationProcessChangedEvent>().Subscribe(
                    this.DataValidationProcessChanged);

            this._dataRowErrorCountChangedEventTicket =
                this.EventAggregator.GetEvent<DataRowErrorCountChangedEvent>().Subscribe(
                    this.DataRowErrorCountChanged);

            if (this._model != null)
            {
                this._model.PropertyChanged += this.model_PropertyChanged;
            }
        }

        /// <summary>
        /// Detaches the model handler first, then returns every ticket. Overrides that add
        /// subscriptions should call this base too, or the shared tickets stay registered.
        /// </summary>
        protected virtual void UnsubscribeToEvents()
        {
            if (this._model != null)
            {
                this._model.PropertyChanged -= this.model_PropertyChanged;
            }

            this.EventAggregator.GetEvent<DataTableChangedEvent>().Unsubscribe(
                this._dataTableChangedEventTicket);

            this.EventAggregator.GetEvent<DataTableRowChangedEvent>().Unsubscribe(
                this._dataTableRowChangedEventTicket);

            this.EventAggregator.GetEvent<ConsumableChangedEvent>().Unsubscribe(
                this._consumableChangedEventTicket);

            this.EventAggregator.GetEvent<LabelTypeChangedEvent>().Unsubscribe(
                this._labelTypeChangedEventTicket);

            this.EventAggregator.GetEvent<ApplicationSettingChangedEvent>().Unsubscribe(
                this._applicationSettingChangedEventTicket);

            this.EventAggregator.GetEvent<DataTableRowValidationStatusChangedEvent>().Unsubscribe(
                this._dataTableRowValidationStatusChangedEventTicket);

            this.EventAggregator.GetEvent<DataValidationProcessChangedEvent>().Unsubscribe(
                this._dataValidationProcessChangedEventTicket);

            this.EventAggregator.GetEvent<DataRowErrorCountChangedEvent>().Unsubscribe(
                this._dataRowErrorCountChangedEventTicket);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        protected LabelHelper LabelHelper
        { 
            get{
                return this._labelHelper ?? (this._labelHelper = new LabelHelper());
            }
        }

        #region Printer Properties

        /// <summary>
        /// Gets the max printable area for the task and printer
        /// </summary>
        public virtual Rect PrintableArea
        {
            get
            {
                return this._model.PrintableArea;
            }
        }

        /// <summary>
        /// The leader is the left side of the printer margin, in the same units as the model
        /// reports it. LabelEditFrameMouseMove converts it to inches or cm and adds it to ruler
        /// positions.
        /// </summary>
        public virtual double CurrentPrinterLeader
        {
            get
            {
                return this._model.CurrentPrinterMargin.Left;
            }
        }

        /// <summary>
        /// The right side of the printer margin.
        /// </summary>
        public double CurrentPrinterTrailer
        {
            get
            {
                return this._model.CurrentPrinterMargin.Right;
            }
        }
        #endregion

        public ImageSource LabelImageSource
        {
            get { return this._model.LabelImageSource; }
        }

        /// <summary>
        /// Shows the zero-based row index as a one-based number. For example, CurrentRowIndex 0
        /// shows as 1, and setting 5 stores 4. No range check is done here.
        /// </summary>
        public int CurrentLabelText
        {
            get { return this._model.CurrentRowIndex+1; }
            set { this._model.CurrentRowIndex = value-1; }
        }

        public int TotalLabelCountText
        {
            get { return this._model.NumberOfRows; }
        }


        /// <summary>
        /// Returns false when there is no model, so bindings stay quiet before initialization.
        /// </summary>
        public bool IsErrorLoading
        {
            get { return this._model != null ? this._model.IsErrorLoading : false; }
        }

        /// <summary>
        /// The getter falls back to 0 without a model, but the setter always writes to the model.
        /// </summary>
        public int CurrentLabelWithIssueText
        {
            get { return this._model == null ? 0 : this._model.CurrentLabelErrorIndex; }
            set { this._model.CurrentLabelErrorIndex= value; }
        }

        public int TotalLabelErrorCountText
        {
            get { return this._model == null ? 0 : this._model.TotalLabelErrorCountText; }
        }

        public Dictionary<string,Point> FormattingBarLocations
        {
            get { return this._model.FormattingBarLocations; }
        }

        /// <summary>
        /// Returns default(T) when no model exists, rather than throwing like most getters here.
        /// </summary>
        public T EditorState
        {
            get
            {
                T editorState = default(T);
                if (this._model != null)
                {
                    editorState = this._model.EditorState;
                }
                return editorState;
            }
        }
      
        /// <summary>
        /// The setter raises CurrentLabel itself, so the UI updates even if the model does not
        /// report the change.
        /// </summary>
        public DYMO.DLS.Runtime.Label CurrentLabel
        {
            get { return this._model.CurrentLabel; }
            set {
                    this._model.CurrentLabel = value;
                    this.OnPropertyChanged("CurrentLabel");
                }
        }

     
        public DataMappingListCollection DataMapping
        {
            get { return this._model.DataMapping; }
            set {
                    this._model.DataMapping = value;
                    this.OnPropertyChanged("DataMapping");
                }
        }

        public SelectedObjectInfoCollection SelectedObjects
        {
            get { return this._model.SelectedObjects; }
        }

        public SelectedTextInfoCollection SelectedTextContent
        {
            get { return this._model.SelectedTextContent; }
        }

        /// <summary>The object the edit frame's toolbox adds: the label service places it on the label.</summary>
        public DYMO.DLS.Runtime.LabelObject CurrentSelectedObject
        {
            get { return this._model.LabelService.CurrentSelectedObject; }
            set { this._model.LabelService.CurrentSelectedObject = value; }
        }

        public DataRow CurrentRow
        {
            get { return this._model.CurrentRow; }
        }

        public string CurrentColumnName
        {
            get{ return this._model.CurrentColumnName; }
            // Any exception from the model's setter is swallowed. In that case no change
            // notification is raised, because OnPropertyChanged sits after the assignment inside
            // the try.
            set { try { this._model.CurrentColumnName = value; this.OnPropertyChanged("CurrentColumnName"); } catch { } }
        }

        public int CurrentMouseOverRowIndex
        {
            get { return this._model.CurrentMouseOverRowIndex; }
            set { this._model.CurrentMouseOverRowIndex = value; this.OnPropertyChanged("CurrentMouseOverRowIndex"); }
        }

        public bool ShowInContextHelp
        {
            get { return this._model.ShowInContextHelp; }
            set { this._model.ShowInContextHelp = value; this.OnPropertyChanged("ShowInContextHelp"); }
        }

        public bool IsDieCutTape
        {
            get { return this._model.IsDieCutTape; }
            set { this._model.IsDieCutTape = value; this.OnPropertyChanged("IsDieCutTape"); }
        }


        public ILabelType LabelType
        {
            get { return this._model.LabelType; }
        }

        /// <summary>
        /// Depends on LabelType, so this throws when there is no model.
        /// </summary>
        public bool DataGridEnabled
        {
            get { return this.LabelType.SupportsDataGrid; }
        }

        /// <summary>
        /// Reading this also sets RulerUnit: Inches maps to Unit.Inch, and every other unit maps to
        /// Unit.Metric. Each read therefore raises a RulerUnit notification, including the reads
        /// made by Increment and by each mouse move over the edit frame.
        /// </summary>
        public MeasureUnits MeasureUnit
        {
            get 
            {
                this.RulerUnit = this._model.MeasureUnit == MeasureUnits.Inches ? Unit.Inch : Unit.Metric;
                return this._model.MeasureUnit; 
            }
        }

        /// <summary>
        /// Picks the metric twips step for any unit other than Inches, otherwise the English step.
        /// AppSettingChanged raises this when the measure-unit setting changes.
        /// </summary>
        public double Increment
        {
            get
            {
                return MeasureUnit != MeasureUnits.Inches ? Constants.INCREMENT_METRIC_TWIPS : Constants.INCREMENT_ENGLISH_TWIPS;
            }
        }

        public LabelColors LabelColors
        {
            get { return this._labelColors; }
            set {
                    this._labelColors = value;
                    this.OnPropertyChanged("LabelColors");
                }
        }

        /// <summary>
        /// Passes straight through to the model, with no change notification from this class.
        /// </summary>
        public string CurrentDropType
        {
            get { return this._model.CurrentDropType; }
            set { this._model.CurrentDropType = value; }
        }

        /// <summary>
        /// Black shadow on any background except black; a black background gets DarkGray instead.
        /// </summary>
        public Color LabelShadowColor
        {
            get
            {
                /* Use the complement of the background color */
                return this.LabelColors.BackgroundColor != Colors.Black 
                    ? Colors.Black
                    : Colors.DarkGray;
            }
        }

        public string DriverName
        {
            get { return this._model.DriverName; }
        }

  
        
        public Brush HighlightBrush
        {
            get { return this._highlightBrush; }
            set { this._highlightBrush = value; this.OnPropertyChanged("HighlightBrush"); }
        }

        public Brush WarningLineBrush
        {
            get { return this._warningLineBrush; }
            set { this._warningLineBrush = value; this.OnPropertyChanged("WarningLineBrush"); }
        }

        public bool IsBeginChange
        {
            get { return this._isBeginChangeProperty; }
            set { this._isBeginChangeProperty = value; this.OnPropertyChanged("IsBeginChange"); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance. The other commands below follow the same pattern.
        /// </summary>
        public ICommand BeginDimensionChangeCommand
        {
            get
            {
                if (this._beginDimensionChangeCommand == null)
                {
                    this._beginDimensionChangeCommand = new DelegateCommand(this.BeginDimensionChange);
                }

                return this._beginDimensionChangeCommand;
            }
        }

        /// <summary>
        /// Opens a bulk edit on the model and sets IsBeginChange. Unlike the cable and text
        /// variants, this one does no null check on _model.
        /// </summary>
        private void BeginDimensionChange()
        {
            this._model.BeginBulkEditorStateChanges();
            this.IsBeginChange = true;

        }

        public ICommand EndDimensionChangeCommand
        {
            get
            {
                if (this._endDimensionChangeCommand == null)
                {
                    this._endDimensionChangeCommand = new DelegateCommand(this.EndDimensionChange);
                }

                return this._endDimensionChangeCommand;
            }
        }

        /// <summary>
        /// Closes the bulk edit opened by BeginDimensionChange. Each Begin should be matched by one
        /// End.
        /// </summary>
        private void EndDimensionChange()
        {
            this._model.EndBulkEditorStateChanges();
            this.IsBeginChange = false;
        }

        public ICommand BeginCableDimensionChangeCommand
        {
            get
            {
                if (this._beginCableDimensionChangeCommand == null)
                {
                    this._beginCableDimensionChangeCommand = new DelegateCommand(this.BeginCableDimensionChange);
                }

                return this._beginCableDimensionChangeCommand;
            }
        }

        /// <summary>
        /// Same model bracket as BeginDimensionChange, but it does nothing without a model and
        /// leaves IsBeginChange untouched.
        /// </summary>
        private void BeginCableDimensionChange()
        {
            if (this._model != null)
            {
                this._model.BeginBulkEditorStateChanges();
            }
        }

        public ICommand EndCableDimensionChangeCommand
        {
            get
            {
                if (this._endCableDimensionChangeCommand == null)
                {
                    this._endCableDimensionChangeCommand = new DelegateCommand(this.EndCableDimensionChange);
                }

                return this._endCableDimensionChangeCommand;
            }
        }

        private void EndCableDimensionChange()
        {
            if (this._model != null)
            {
                this._model.EndBulkEditorStateChanges();
            }
        }

        public ICommand BeginTextEditorChangeCommand
        {
            get
            {
                if (this._beginTextEditorChangeCommand == null)
                {
                    this._beginTextEditorChangeCommand = new DelegateCommand(BeginTextEditorChange);
                }

                return this._beginTextEditorChangeCommand;
            }
        }

        /// <summary>
        /// Set only by BeginTextEditorChange during model construction, and consumed and cleared by
        /// InitializeModel.
        /// </summary>
        private bool CallBeginTextEditorChangeOnCreate { get; set; }

        /// <summary>
        /// If called while the model is being constructed, only records the request so
        /// InitializeModel can replay it against the new model.
        /// </summary>
        private void BeginTextEditorChange()
        {
            if (this.ModelBeingCreated)
            {
                this.CallBeginTextEditorChangeOnCreate = true;
                return;
            }

            this._model.BeginBulkEditorStateChanges();
        }

        public ICommand EndTextEditorChangeCommand
        {
            get
            {
                if (this._endTextEditorChangeCommand == null)
                {
                    this._endTextEditorChangeCommand = new DelegateCommand(EndTextEditorChange);
                }

                return this._endTextEditorChangeCommand;
            }
        }

        private void EndTextEditorChange()
        {
            if (this._model != null)
            {
                this._model.EndBulkEditorStateChanges();
            }
        }

        public ICommand HelpBalloonClickCommand
        {
            get
            {
                if (this._helpBalloonClick == null)
                {
                    this._helpBalloonClick = new DelegateCommand<string>(HelpBalloonClick);
                }

                return this._helpBalloonClick;
            }
        }

        /// <summary>
        /// Tells the model to hide the balloon for this element. DisplayErrorMsgHelpBalloon then
        /// checks IsBalloonHidden for the same name, so a dismissed balloon stays suppressed.
        /// </summary>
        private void HelpBalloonClick(string elementName)
        {
            this._model.HideBalloon(elementName);
        }

        public ICommand InCompatibleDataCommand
        {
            get
            {
                if (this._ldbIncompatibleCommand == null)
                {
                    this._ldbIncompatibleCommand = new DelegateCommand<InCompatibleDataSelectionEventArgs>(DisplayErrorMsgHelpBalloon);
                }

                return this._ldbIncompatibleCommand;
            }
        }

        /// <summary>
        /// The message is stored even when the balloon is not shown. The balloon opens only if it
        /// was not dismissed for this element and the current consumable is not die-cut.
        /// OriginalSource is cast directly, so a source that is not a FrameworkElement throws
        /// InvalidCastException.
        /// </summary>
        private void DisplayErrorMsgHelpBalloon(InCompatibleDataSelectionEventArgs args)
        {
            this.HelpBalloonErrorMessage = args.Message;
            if (!this._model.IsBalloonHidden(args.ElementName) && !this._model.ConsumableService.CurrentSKU.IsDieCut)
            {
                this.ErrorHelpBalloonTarget = (FrameworkElement)args.OriginalSource;
                this.ShowErrorHelpBalloon = true;
            }
        }

        public bool ShowErrorHelpBalloon
        {
            get { return this._showErrorHelpBalloon; }
            set { this._showErrorHelpBalloon = value; this.OnPropertyChanged("ShowErrorHelpBalloon"); }
        }

        public FrameworkElement ErrorHelpBalloonTarget
        {
            get { return this._errorHelpBalloonTarget; }
            set { this._errorHelpBalloonTarget = value; this.OnPropertyChanged("ErrorHelpBalloonTarget"); }
        }

        public string HelpBalloonErrorMessage
        {
            get { return this._errorMessage; }
            set { this._errorMessage = value; this.OnPropertyChanged("HelpBalloonErrorMessage"); }
        }

        public bool IsCurrentLabelHasError
        {
            get { return this._model != null && this._model.IsCurrentLabelHasError; }
        }

        public ICommand SetAsDefaultCommand
        {
            get
            {
                if (this._setAsDefaultCommand == null)
                {
                    this._setAsDefaultCommand = new DelegateCommand(this.SetAsDefaultAction);
                }

                return this._setAsDefaultCommand;
            }
        }

        /// <summary>
        /// Created once and reused; SetAsDefaultAction refreshes its label name before each
        /// showing.
        /// </summary>
        protected SetAsDefaultViewModel SetAsDefaultConfirm
        {
            get { return this._setAsDefaultConfirm ?? (this._setAsDefaultConfirm = new SetAsDefaultViewModel()); }
        }

        /// <summary>
        /// ShowDialogWindow returns a nullable result. Only an explicit true saves the label as
        /// default; false or null do nothing.
        /// </summary>
        protected virtual void SetAsDefaultAction()
        {
            this.SetAsDefaultConfirm.LabelEditorName = this._model.LabelName;

            if (this._model.UserInteractionService.ShowDialogWindow(this.SetAsDefaultConfirm) == true)
            {
                this._model.SaveLabelAsDefault();
            }
        }

        public ICommand ShowTemplateSelectorCommand
        {
            get
            {
                if (this._showTemplateSelectorCommand == null)
                {
                    this._showTemplateSelectorCommand = new DelegateCommand<object>(ShowTemplateSelector, CanShowTemplateSelector);
                }

                return this._showTemplateSelectorCommand;
            }
        }

        /// <summary>
        /// Hook for derived editors that supply the popup content. The base returns null.
        /// </summary>
        protected virtual object GetTemplateSelectorContent()
        {
            return null;
        }

        /// <summary>
        /// Hook run after the template popup closes and its Closed handler is detached.
        /// </summary>
        protected virtual void HandleTemplateSelectorClosed()
        {
        }

        /// <summary>
        /// Setting IsOpen to false raises the popup's Closed event, so _currentPopup_Closed runs
        /// its cleanup.
        /// </summary>
        protected void CloseTemplatePopup()
        {
            if (this._currentPopup != null)
            {
                this._currentPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Requires the command parameter to be a UIElement, usually the toggle button that opens
        /// the selector; anything else does nothing. Hit testing on that element is turned off
        /// while the popup is open, which stops repeat clicks. The popup is placed below the
        /// element, closes on ESC, and gets the Closed handler. WaitCursor is disposed when the
        /// using block ends.
        /// </summary>
        private void ShowTemplateSelector(object param)
        {
            UIElement parent = param as UIElement;

            if (parent == null)
                return;

            parent.IsHitTestVisible = false;
            using (new WaitCursor())
            {
                object content = this.GetTemplateSelectorContent();

                this._currentPopup = this.InteractionService.ShowPopup(parent, PlacementMode.Bottom, content, true);

                this._currentPopup.SetValue(PopupProperties.CloseOnEscProperty, true);
                this._currentPopup.Closed += this._currentPopup_Closed;
            }
        }

        /// <summary>
        /// The selector can open only when the model reports at least one template. With no model
        /// this throws.
        /// </summary>
        private bool CanShowTemplateSelector(object param)
        {
            return this._model.TemplateCount > 0;
        }

        private bool ValidateTemplate(object obj)
        {
            return this._model.ValidateTemplate(obj as LabelTemplate);
        }

        /// <summary>
        /// Only a ToggleButton placement target is unchecked and made clickable again. The handler
        /// removes itself so a popup is never cleaned up twice, then calls the derived hook.
        /// </summary>
        private void _currentPopup_Closed(object sender, EventArgs e)
        {
            ToggleButton parent = this._currentPopup.PlacementTarget as ToggleButton;
            if (parent != null)
            {
                parent.IsChecked = false;
                parent.IsHitTestVisible = true;
            }

            this._currentPopup.Closed -= this._currentPopup_Closed;
            this.HandleTemplateSelectorClosed();
        }

        /// <summary>
        /// A table change can alter the current position, the row count and the error total, so all
        /// three display properties are raised.
        /// </summary>
        private void DataTableChanged(DataTableChanges changes)
        {
            this.OnPropertyChanged("CurrentLabelText");
            this.OnPropertyChanged("TotalLabelCountText");
            this.OnPropertyChanged("TotalLabelErrorCountText");
        }

        private void DataRowChanged(DataRow dt)
        {
            this.OnPropertyChanged("CurrentLabelText");
            this.OnPropertyChanged("TotalLabelCountText");
        }

        /// <summary>
        /// The list of invalid rows is not read; the handler only makes bindings re-read the three
        /// error-related properties from the model.
        /// </summary>
        private void DataTableRowValidationStatusChanged(List<DataRow> listOfInvalidRows)
        {
            this.OnPropertyChanged("TotalLabelErrorCountText");
            this.OnPropertyChanged("CurrentLabelWithIssueText");
            this.OnPropertyChanged("IsCurrentLabelHasError");
        }
        private void DataValidationProcessChanged(bool isProcessChanged)
        {
            this.OnPropertyChanged("IsErrorLoading");
        }

        private void DataRowErrorCountChanged(int eRowIndex)
        {
            this.OnPropertyChanged("CurrentLabelWithIssueText");
        }

        /// <summary>
        /// Only IDZConsumable carries colors and brushes, so any other consumable type leaves the
        /// current ones unchanged.
        /// </summary>
        private void ConsumableChanged(IConsumable sku)
        {
            IDZConsumable consumable = sku as IDZConsumable;

            if (consumable == null)
                return;

            this.LabelColors = consumable.Colors;
            this.HighlightBrush = consumable.HighlightBrush;
            this.WarningLineBrush = consumable.WarningLineBrush;
        }

        /// <summary>
        /// With no model, the null-conditional call skips the cache clear.
        /// </summary>
        private void LabelTypeChanged(ILabelType type)
        {
            this._model?.ClearTemplateDataCache();
        }

        /// <summary>
        /// Reacts only to the measure-unit key. The MeasureUnit notification itself arrives
        /// separately through model_PropertyChanged. A null key would throw here.
        /// </summary>
        private void AppSettingChanged(string s)
        {
            if (s.Equals(Settings.SettingsKeys.MEASURE_UNIT))
            {
                this.OnPropertyChanged("Increment");
            }
        }

        #endregion

        #region Virtual Ruler

        /// <summary>
        /// Set as a side effect of reading MeasureUnit.
        /// </summary>
        public Unit RulerUnit
        {
            get
            {
                return this._rulerUnit;
            }
            set
            {
                this._rulerUnit = value;
                this.OnPropertyChanged("RulerUnit");
            }
        }

        public virtual ICollection<double> VRulerChipCollection
        {
            get { return this._vRulerChipCollection; }
            set { this._vRulerChipCollection = value; this.OnPropertyChanged("VRulerChipCollection"); }
        }

        /// <summary>
        /// Each assignment raises a notification. LabelEditFrameMouseMove always assigns a new
        /// collection rather than changing the current one.
        /// </summary>
        public virtual ICollection<double> HRulerChipCollection
        {
            get { return _hRulerChipCollection; }
            set
            {
                this._hRulerChipCollection = value;
                this.OnPropertyChanged("HRulerChipCollection");
            }
        }

        public ICommand LabelEditFrameMouseMoveCommand
        {
            get
            {
                if ( this._labelEditFrameMouseMoveCommand == null)
                {
                    this._labelEditFrameMouseMoveCommand = new DelegateCommand<LabelEditFrame>(LabelEditFrameMouseMove);
                }

                return this._labelEditFrameMouseMoveCommand;
            }
        }

        /// <summary>
        /// Builds new chip collections on every move and assigns them once at the end. With a
        /// selection (manipulatebounds not empty), each ruler gets three chips: start, centre and
        /// end, converted from DIPs to inches or cm. Without a selection, one chip at the mouse
        /// position inside the frame. For example, left 1 and width 2 give chips 1, 2 and 3.
        /// </summary>
        private void LabelEditFrameMouseMove(LabelEditFrame lef)
        {
            if (lef == null)
                return;

            ObservableCollection<double> horCollection = new ObservableCollection<double>();
            ObservableCollection<double> verCollection = new ObservableCollection<double>();

            CanvasNavigationBar inner = VisualTreeHelper.GetParent(lef) as CanvasNavigationBar;

            lef.TranslatePoint(new Point(0, 0), inner);

            // Read once so every conversion below uses the same unit. The read also refreshes
            // RulerUnit.
            var mu = MeasureUnit;

            if (lef.manipulatebounds != Rect.Empty)
            {
                
             
                double left = mu == MeasureUnits.Inches ? lef.manipulatebounds.X.DipToInch() : lef.manipulatebounds.X.DipToCm();
                double right = left + (mu == MeasureUnits.Inches ? lef.manipulatebounds.Width.DipToInch() : lef.manipulatebounds.Width.DipToCm());
                double center = left + (right - left) / 2.0;

                double top = mu == MeasureUnits.Inches ? lef.manipulatebounds.Y.DipToInch() : lef.manipulatebounds.Y.DipToCm();
                double bottom = top + (mu == MeasureUnits.Inches ? lef.manipulatebounds.Height.DipToInch() : lef.manipulatebounds.Height.DipToCm());
                double middle = top + (bottom - top) / 2.0;

                // This case covers a die-cut label layout on a consumable that is not die-cut,
                // excluding the "Patch Panel" label type. Here the printer leader is added along
                // one axis: to horizontal chips in landscape, to vertical chips in portrait. For
                // example, left 1, centre 2 and right 3 with a 0.25 leader in landscape become
                // 1.25, 2.25 and 3.25.
                if (this._model.ConsumableService.CurrentSKU.IsDieCut == false 
                    && this.CurrentLabel is DieCutLabel && LabelType.DisplayName != "Patch Panel")
                {
                    double pLeader = mu == MeasureUnits.Inches ? CurrentPrinterLeader.DipToInch() : CurrentPrinterLeader.DipToCm();
                    if (this.CurrentLabel.PaperOrientation == PaperOrientation.Landscape)
                    {
                        horCollection.Add(left + pLeader);
                        horCollection.Add(center + pLeader);
                        horCollection.Add(right + pLeader);

                        verCollection.Add(top);
                        verCollection.Add(middle);
                        verCollection.Add(bottom);
                    }
                    else
                    {
                        horCollection.Add(left);
                        horCollection.Add(center);
                        horCollection.Add(right );
                        verCollection.Add(top + pLeader);
                        verCollection.Add(middle + pLeader);
                        verCollection.Add(bottom + pLeader);

                    }
                }
                else
                {
                    horCollection.Add(left);
                    horCollection.Add(center);
                    horCollection.Add(right );

                    verCollection.Add(top );
                    verCollection.Add(middle );
                    verCollection.Add(bottom );
                }
               
            }
            else
            {
                // Read but not used in the computation below.
                var labelInfo = this._model.ConsumableService.CurrentSKU.LabelInfo;
                // Position relative to the frame, in DIPs. The same leader rule as above applies,
                // but to a single point.
                var mousePoint = Mouse.GetPosition(lef);
                double xPoint;
                double yPoint;

                if (this._model.ConsumableService.CurrentSKU.IsDieCut == false 
                    && this.CurrentLabel is DieCutLabel && LabelType.DisplayName!="Patch Panel")
                {
                    if (this.CurrentLabel.PaperOrientation == PaperOrientation.Landscape)
                    {
                        xPoint = mu == MeasureUnits.Inches ? mousePoint.X.DipToInch() + CurrentPrinterLeader.DipToInch() : mousePoint.X.DipToCm() + CurrentPrinterLeader.DipToCm();
                        yPoint = mu == MeasureUnits.Inches ? mousePoint.Y.DipToInch() : mousePoint.Y.DipToCm();
                    }
                    else
                    {
                        xPoint = mu == MeasureUnits.Inches ? mousePoint.X.DipToInch() : mousePoint.X.DipToCm();
                        yPoint = mu == MeasureUnits.Inches ? mousePoint.Y.DipToInch() + CurrentPrinterLeader.DipToInch() : mousePoint.Y.DipToCm() + CurrentPrinterLeader.DipToCm();
                    }
                }
                else
                {
                    xPoint = mu == MeasureUnits.Inches ? mousePoint.X.DipToInch() :mousePoint.X.DipToCm();
                    yPoint = mu == MeasureUnits.Inches ? mousePoint.Y.DipToInch() : mousePoint.Y.DipToCm();
                }

                horCollection.Add(xPoint);
                verCollection.Add(yPoint);               
            }

            this.HRulerChipCollection = horCollection;
            this.VRulerChipCollection = verCollection;           
        }

        public ICommand LabelEditFrameMouseLeaveCommand
        {
            get
            {
                if (this._labelEditFrameMouseLeaveCommand == null)
                {
                    this._labelEditFrameMouseLeaveCommand = new DelegateCommand<object>(this.LabelEditFrameMouseLeave);
                }

                return this._labelEditFrameMouseLeaveCommand;
            }
        }

        /// <summary>
        /// The empty collections and then null are each raised as notifications, so bindings see an
        /// empty ruler before it is cleared to null.
        /// </summary>
        private void LabelEditFrameMouseLeave(object obj)
        {
            this.HRulerChipCollection = new ObservableCollection<double>();
            this.VRulerChipCollection = new ObservableCollection<double>();

            this.HRulerChipCollection = null;
            this.VRulerChipCollection = null;
        }

        /// <summary>
        /// Every live editor receives ESC through the shared static delegate; each one closes only
        /// its own popup, and only if it is open.
        /// </summary>
        protected void EscPressed(object sender, ExecutedRoutedEventArgs args)
        {
            if (this._currentPopup != null && this._currentPopup.IsOpen)
            {
                this._currentPopup.IsOpen = false;
            }
        }
        #endregion            
    }

    /// <summary>
    /// One class binding for the ESC command serves the editors of every label type, since the
    /// first class binding that handles the command stops the search.
    /// </summary>
    internal static class EscCommandBinding
    {
        /// <summary>
        /// Multicast delegate: each editor view model adds its EscPressed in its constructor and
        /// removes it in Dispose.
        /// </summary>
        public static ExecutedRoutedEventHandler Handlers;

        /// <summary>
        /// Runs once per application domain, on first access to this class, which happens when the
        /// first editor view model is constructed. The lambda reads Handlers at call time, so
        /// editors added later are included, and it does nothing when none are registered.
        /// </summary>
        static EscCommandBinding()
        {
            CommandManager.RegisterClassCommandBinding(
                typeof (Window), new CommandBinding(AppCommands.ESCCommand, (sender, args) => Handlers?.Invoke(sender, args)));
        }
    }
}
