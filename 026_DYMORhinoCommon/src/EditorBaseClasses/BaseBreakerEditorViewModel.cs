/*
 * Connects a breaker editor state and model to WPF bindings and to a pop-up pole formatting bar.
 * Most shown values are computed on read from EditorState, so the class mainly re-raises
 * PropertyChanged for them when the model's current label, the state's breaker properties or the
 * measure-unit setting change. Commands are built lazily in Initialize, which must run before any
 * command property is read. The pole bar helper is created and bound by property name after base
 * initialization. Deactivating the main window closes the bar and blocks it from reopening until
 * the window is activated again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;

using DYMO.Common;
using DYMO.Rhino.Common.Controls;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Settings;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
    public class BaseBreakerEditorViewModel<T, U> : AutoLayoutEditorViewModel<T, U> where T : BaseBreakerEditorState, new()
                                                                                    where U : BaseBreakerEditorModel<T>, new()
    {
        #region event tickets

        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        /// <summary>
        /// Subscription tickets are kept so UnsubscribeToEvents can detach exactly these handlers;
        /// a null ticket means that subscription was never made.
        /// </summary>
        private object _editorStatePropertyChangedEventTicket;
        protected HomePageToggledEvent HomePageToggledEvent { get; set; }
        private object _homePageToggledEventTicket;
        private object _applicationSettingChangedEventTicket;

        #endregion

        #region command fields

        /// <summary>
        /// Raised as true while one value is pushed to every breaker, and back to false afterwards.
        /// </summary>
        private bool _suppressRender;
        private bool _showAllBreakers;

        /// <summary>
        /// Each command is created on first read of its property, and only after Initialize has set
        /// these fields; reading a command property before then throws because the field is still
        /// null.
        /// </summary>
        private Lazy<DelegateCommand> _showAllBreakersCommand;
        private Lazy<DelegateCommand<BreakerDescriptor>> _setActiveBreakerCommand;
        private Lazy<DelegateCommand<double>> _setValueToAllBreakersCommand;
        private Lazy<DelegateCommand<object>> _showPolesPopupRelaxedCommand;
        private Lazy<DelegateCommand<object>> _showPolesPopupImmediateCommand;
        private Lazy<DelegateCommand> _hidePolesPopupCommand;

        private BreakerDescriptor _currentSelectedBreaker;

        #endregion



        /// <summary>
        /// Commands are assigned before base.Initialize, and the formatting bar is built after it
        /// because its bindings read BreakerStackVisualData, which needs EditorState.
        /// </summary>
        public override void Initialize()
        {
            // MUST bee called when overriding
            _setActiveBreakerCommand = new Lazy<DelegateCommand<BreakerDescriptor>>(() => new DelegateCommand<BreakerDescriptor>(DoSetActiveBreaker), false);
            _showAllBreakersCommand = new Lazy<DelegateCommand>(() => new DelegateCommand(DoShowAllBreakers));
            _setValueToAllBreakersCommand = new Lazy<DelegateCommand<double>>(() => new DelegateCommand<double>(SetValueToAllBreakers));

            _showPolesPopupRelaxedCommand = new Lazy<DelegateCommand<object>>(() => new DelegateCommand<object>(ShowPolesPopupRelaxed));
            _showPolesPopupImmediateCommand = new Lazy<DelegateCommand<object>>(() => new DelegateCommand<object>(ShowPolesPopupImmediate));
            _hidePolesPopupCommand = new Lazy<DelegateCommand>(() => new DelegateCommand(HidePolesPopup));

            base.Initialize();

            InitializeBreakerPoleFormattingBar();
        }

        public override void Dispose()
        {
            PoleBarHelper.Dispose();
            base.Dispose();
        }

        #region events

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // The model is watched for CurrentLabel changes, the aggregator for state, home page
            // and setting changes, and the main window for activation changes that gate the pole
            // popup.
            _model.PropertyChanged += _model_PropertyChanged;
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            _editorStatePropertyChangedEventTicket = EditorStatePropertyChangedEvent.Subscribe(HandleEditorStatePropertyChanged);
            HomePageToggledEvent = EventAggregator.GetEvent<HomePageToggledEvent>();
            _homePageToggledEventTicket = HomePageToggledEvent.Subscribe(HomePageToggled);
            _applicationSettingChangedEventTicket = EventAggregator.GetEvent<ApplicationSettingChangedEvent>().Subscribe(OnApplicationSettingChanged);

            MainWindow.Deactivated += MainWindow_Deactivated;
            MainWindow.Activated += MainWindow_Activated;
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();

            // Each detach is guarded, so it is harmless when a subscription did not happen or a
            // member is null.
            if( _model != null )
                _model.PropertyChanged -= _model_PropertyChanged;
            if( _editorStatePropertyChangedEventTicket != null )
                EditorStatePropertyChangedEvent.Unsubscribe(_editorStatePropertyChangedEventTicket);
            if( _homePageToggledEventTicket != null )
                HomePageToggledEvent.Unsubscribe(_homePageToggledEventTicket);
            if( _applicationSettingChangedEventTicket != null )
                EventAggregator.GetEvent<ApplicationSettingChangedEvent>().Unsubscribe(_applicationSettingChangedEventTicket);
            if( MainWindow != null )
            {
                MainWindow.Deactivated -= MainWindow_Deactivated;
                MainWindow.Activated -= MainWindow_Activated;
            }
        }

        private void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A new label means every derived breaker value may differ, so all bound ones are
            // refreshed.
            if (args.PropertyName == "CurrentLabel")
            {
                OnPropertyChanged(nameof(BreakerLength));
                OnPropertyChanged(nameof(BreakerNumberWithPoles));
                OnPropertyChanged(nameof(TotalLengthIncrement));
                OnPropertyChanged(nameof(PrintableArea));
                OnPropertyChanged(nameof(TotalBreakerLength));
                OnPropertyChanged(nameof(BreakerNumber));
                OnPropertyChanged(nameof(BreakerStackVisualData));
            }
        }

        private void HandleEditorStatePropertyChanged(EditorStateChanges changes)
        {
            // An empty change set raises nothing.
            if (changes.ChangedProperties.Count == 0)
            {
                return;
            }

            foreach(string propName in changes.ChangedProperties)
            {
                switch (propName)
                {
                    case "BreakerList":
                    // A list change and a string change affect the same set of values; a length
                    // change affects only the values that multiply by the length.
                    case BaseBreakerEditorState.BREAKER_LIST_STRING:
                        OnPropertyChanged(nameof(BreakerNumberWithPoles));
                        OnPropertyChanged(nameof(TotalLengthIncrement));
                        OnPropertyChanged(nameof(BreakerStackVisualData));
                        OnPropertyChanged(nameof(BreakerNumber));
                        OnPropertyChanged(nameof(MinLabelLength));
                        OnPropertyChanged(nameof(MaxLabelLength));
                        OnPropertyChanged(nameof(TotalBreakerLength));
                        break;
                    case "BreakerLength":
                        OnPropertyChanged(nameof(BreakerStackVisualData));
                        OnPropertyChanged(nameof(TotalBreakerLength));
                        break;
                }
            }
        }

        protected virtual void HomePageToggled(bool status)
        {
            using( new WaitCursor() )
            {
                // Only switching to the home page (status true) closes the bar; switching back
                // does not reopen it.
                if( status )
                    PoleBarHelper.CloseFormattingBar();
                
            }
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            PoleBarHelper.CloseFormattingBar();
            // Blocks ShowPolesPopup while the app is in the background, so hover commands cannot
            // reopen the bar until Activated clears this flag.
            SuppressBreakerPoleBarPopup = true;
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            SuppressBreakerPoleBarPopup = false;
        }

        #endregion


        /// <summary>
        /// Takes the first window in the application's window list on first use and keeps it; if no
        /// window is open then, the result is null.
        /// </summary>
        private readonly Lazy<Window> _mainWindow = new Lazy<Window>(()=>Application.Current.Windows.Cast<Window>().FirstOrDefault());

        private Window MainWindow { get { return _mainWindow.Value; } }

        public virtual Orientation AllBreakerPopupOrientation
        {
            get { return System.Windows.Controls.Orientation.Horizontal; }
        }

        #region properties

        public virtual PlacementMode PopupPlacement
        {
            get { return PlacementMode.Bottom; }
        }

        // spinner returns the breaker count
        // can bind also to text, but for us that doesn't make sense since we disable direct entry of text
        public int BreakerNumber
        {
            // Reads the live list, so the spinner always shows the current count.
            get { return EditorState.BreakerList.Count; }
            set
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Out-of-range values are ignored. With the base limits both 0, only 0 passes, so
                // subclasses override MinNumberOfBreakers and MaxNumberOfBreakers.
                if( value >= MinNumberOfBreakers && value <= MaxNumberOfBreakers )
                {
                    _model.AdjustNumber(value);
                }

                Mouse.OverrideCursor = null;
            }
        }

        public double BreakerNumberWithPoles
        {
            get
            {
                // use temporary breakerlist to count the poles
                var tempBreakers = EditorState.CreateTemporaryBreakerList();
                return (from breaker in tempBreakers select breaker.NumberOfPoles).Sum();
            }
        }

        #endregion

        public double BreakerLength
        {
            get { return EditorState.BreakerLength; }
            set
            {
                EditorState.BreakerLength = value;
                OnPropertyChanged(nameof(BreakerLength));
            }
        }

        public double TotalBreakerLength
        {
            // Per-pole length times pole count: 990 TWIPS and 4 poles give 3960.
            get { return BreakerNumberWithPoles * EditorState.BreakerLength; }
            set
            {
                // twips total/ number of breaker with poles is breaker length
                // it will be rendered from twips to units
                EditorState.BreakerLength = value / BreakerNumberWithPoles;
                OnPropertyChanged("TotalBreakerLength");
            }
        }

        public double TotalLengthIncrement
        {
            // Scales the base Increment by the pole count, so a spinner step on the total changes
            // each pole by one increment.
            get { return Increment * BreakerNumberWithPoles; }
        }

        private void OnApplicationSettingChanged(string s)
        {
            // The increment depends on the unit, so the step is refreshed when the measure unit
            // changes.
            if( s.Equals(SettingsKeys.MEASURE_UNIT) )
            {
                OnPropertyChanged(nameof(TotalLengthIncrement));
            }
        }

        public bool SuppressRender
        {
            get
            {
                return _suppressRender;
            }
            set
            {
                _suppressRender = value;
                OnPropertyChanged(nameof(SuppressRender));
            }
        }

        public RangeObservableCollection<BreakerDescriptor> BreakerStackVisualData
        {
            // Exposes the live list, whose collection events keep the stacked view in step with
            // adds and removes.
            get { return EditorState.BreakerList; }
        }

        public bool SymmetricLabel
        {
            get
            {
                return _model.SymmetricLabel;
            }
            set
            {
                _model.SymmetricLabel = value;
                OnPropertyChanged(nameof(SymmetricLabel));
            }
        }

        public bool ShowAllBreakers
        {
            get
            {
                return _showAllBreakers;
            }
            set
            {
                _showAllBreakers = value;
                OnPropertyChanged(nameof(ShowAllBreakers));
            }
        }

        public ICommand ShowAllBreakersCommand
        {
            get { return _showAllBreakersCommand.Value; }
        }

        private void DoShowAllBreakers()
        {
            ShowAllBreakers = true;
        }

        public ICommand SetActiveBreakerCommand
        {
            get { return _setActiveBreakerCommand.Value; }
        }

        private void DoSetActiveBreaker(BreakerDescriptor b)
        {
            CurrentSelectedBreaker = b;
        }

        public ICommand SetValueToAllBreakersCommand
        {
            get { return _setValueToAllBreakersCommand.Value; }
        }

        private void SetValueToAllBreakers(double value)
        {
            // The finally block clears the wait cursor and SuppressRender even when
            // ApplyValueToAllBreakers throws.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                SuppressRender = true;
                _model.ApplyValueToAllBreakers(value);
            }
            finally
            {
                SuppressRender = false;
                Mouse.OverrideCursor = null;
            }
        }

        #region Breakerpole Popup

        // class for handling of breaker pole popup formatting bar
        // and we don't wan't it to become more complex, there might be that we'll change this to a common 
        // visualization component in the future
        public BreakerPoleFormattingBarHelper PoleBarHelper { get; set; }

        private void InitializeBreakerPoleFormattingBar()
        {
            // Runs first so ValidPoleSelectionList exists before the bar binds to it.
            InitValidPoleSelectionValues();

            PoleBarHelper = new BreakerPoleFormattingBarHelper();

            // initialize the control
            PoleBarHelper.InitializeBreakerPoleBar(AllBreakerPopupOrientation);

            // set bindings on the visualization
            PoleBarHelper.SetFormatBarBinding(FrameworkElement.DataContextProperty, "BreakerStackVisualData", this, BindingMode.Default);
            // Two-way bindings let the bar write back the chosen breaker and the show-all state;
            // the rest flow only into the bar.
            PoleBarHelper.SetFormatBarBinding(BreakerPoleFormattingBar.BreakerSelectedProperty, "CurrentSelectedBreaker", this, BindingMode.TwoWay);
            PoleBarHelper.SetFormatBarBinding(BreakerPoleFormattingBar.ValidPoleSelectionListProperty, "ValidPoleSelectionList", this, BindingMode.Default);
            PoleBarHelper.SetFormatBarBinding(BreakerPoleFormattingBar.ShowAllBreakersProperty, "ShowAllBreakers", this, BindingMode.TwoWay);
            PoleBarHelper.SetFormatBarBinding(BreakerPoleFormattingBar.ShowAllBreakersCommandProperty, "ShowAllBreakersCommand", this, BindingMode.Default);
            PoleBarHelper.SetFormatBarBinding(BreakerPoleFormattingBar.SetActiveBreakerCommandProperty, "SetActiveBreakerCommand", this, BindingMode.Default);
            PoleBarHelper.SetFormatBarBinding(BreakerPoleFormattingBar.SetValueToAllBreakersCommandProperty, "SetValueToAllBreakersCommand", this, BindingMode.Default);
        }

        protected bool SuppressBreakerPoleBarPopup { get; set; }

        // shows popup
        public ICommand ShowPolesPopupRelaxedCommand
        {
            get { return _showPolesPopupRelaxedCommand.Value; }
        }

        public ICommand ShowPolesPopupImmediateCommand
        {
            get { return _showPolesPopupImmediateCommand.Value; }
        }

        public ICommand HidePolesPopupCommand
        {
            get { return _hidePolesPopupCommand.Value; }
        }

        private void ShowPolesPopupRelaxed(object param)
        {
            ShowPolesPopup(param, true);
        }

        private void ShowPolesPopupImmediate(object param)
        {
            ShowPolesPopup(param, false);
        }

        private void ShowPolesPopup(object param, bool relaxed)
        {
            // No popup when suppressed, or when the command parameter is not a FrameworkElement.
            if( SuppressBreakerPoleBarPopup )
                return;
            var fe = param as FrameworkElement;
            if( fe == null )
                return;
            // The hovered element's DataContext becomes the selection; if it is not a
            // BreakerDescriptor the selection becomes null.
            CurrentSelectedBreaker = fe.DataContext as BreakerDescriptor;
            PoleBarHelper.ShowFormattingBar(fe, relaxed);
        }

        private void HidePolesPopup()
        {
            // Always hides at once, unlike the relaxed show path.
            PoleBarHelper.HideFormattingBar(relaxed: false);
        }

        public BreakerDescriptor CurrentSelectedBreaker
        {
            get
            {
                return _currentSelectedBreaker;
            }
            set
            {
                _currentSelectedBreaker = value;
                OnPropertyChanged(nameof(CurrentSelectedBreaker));
            }
        }

        // to be implemented by descendants, so the valid values are exposed not here
        protected virtual void InitValidPoleSelectionValues()
        {
            // this is because we don't want to bind it to list, but this must be overwritten
            ValidPoleSelectionList = new List<double>();
        }

        public List<double> ValidPoleSelectionList { get; set; }


        #endregion


        /// <summary>
        /// Zero defaults make every limit inactive or restrictive until a subclass overrides it;
        /// MinLabelLength and MaxLabelLength are re-raised on every list change.
        /// </summary>
        public virtual int MinNumberOfBreakers
        {
            get { return 0; }
        }

        public virtual int MaxNumberOfBreakers
        {
            get { return 0; }
        }

        public virtual double MinBreakerLength
        {
            get { return 0.0; }
        }

        public virtual double MaxBreakerLength
        {
            get { return 0.0; }
        }

        public virtual double MinLabelLength
        {
            get { return 0.0; }
        }

        public virtual double MaxLabelLength
        {
            get { return 0.0; }
        }
    }
}
