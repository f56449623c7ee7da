/*
 * Drives the home page: its tab, the continue-editing button, the new-label tiles, and lazily
 * built child view models for cassette choice, settings, and template, job and image file
 * management. Initialize puts the new-label model into preview consumable mode, refreshes the
 * cassette picker and tile availability, and subscribes to model changes and to cassette and
 * printer events. Uninitialize undoes each step and restores standard mode, so the two calls must
 * alternate. Continuing to edit, starting a new label or opening a job file publishes a
 * home-page-closed event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.ViewModels.HomePage;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels
{
    [DYMOExport(typeof(IHomePageViewModel), true)]
    public class HomePageViewModel : BaseViewModel, IHomePageViewModel
    {
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        /// <summary>
        /// The models and settings are made through the service locator on first use only.
        /// </summary>
        private readonly Lazy<HomePageModel> _model = new Lazy<HomePageModel>(() => ServiceLocator.Instance.CreateType<HomePageModel>());
        private readonly Lazy<NewLabelModel> _newLabelModel = new Lazy<NewLabelModel>(() => ServiceLocator.Instance.CreateType<NewLabelModel>());
        private readonly Lazy<SettingsViewModel> _settings = new Lazy<SettingsViewModel>(() => ServiceLocator.Instance.CreateType<SettingsViewModel>());
        private ManageTemplateFilesViewModel _manageTemplates;
        private ManageJobFilesViewModel _manageJobFiles;
        private ManageImageFilesViewModel _manageImageFiles;
        private CassetteSelectionViewModel _cassetteSelection;
        /// <summary>
        /// Tickets returned by Subscribe, kept so Uninitialize can remove exactly these
        /// subscriptions.
        /// </summary>
        private object _cassetteChangedTicket;
        private object _printerChangedTicket;

        private ObservableCollection<ILabelTypeWrapper> _labelTypes;
        private DelegateCommand _continueEditingCommand;
        private DelegateCommand _openJobFileCommand;
        private DelegateCommand<ILabelTypeWrapper> _newLabelCommand;

        private IDYMOEventService EventAggregator => _eventAggregator.Value;

        public HomePageModel Model => _model.Value;

        /// <summary>
        /// Starts as NaN until a caller sets a height.
        /// </summary>
        public double Height { get; set; } = double.NaN;

        public int SelectedTabIndex
        {
            get => Model.SelectedTabIndex;
            set
            {
                // The value is kept in the model; the event then announces the change with this
                // view model as its payload.
                Model.SelectedTabIndex = value;
                OnPropertyChanged(nameof(SelectedTabIndex));
                EventAggregator.GetEvent<HomePageTabChangedEvent>().Publish(this);
            }
        }

        public string ContinueEditingText => Model.ContinueEditingText;

        public bool CanContinueEditing => Model.IsEditorLoaded;

        /// <summary>The label type tiles of the new-label page.</summary>
        public ObservableCollection<ILabelTypeWrapper> LabelTypes
        {
            get
            {
                // Built once and cached, so later changes to the label applications are not picked
                // up.
                if (_labelTypes == null)
                {
                    // GroupBy keeps first-seen order after the sort by GroupID, so groups appear
                    // by their lowest GroupID. For example, apps A(2,"X"), B(1,"Y") and C(3,"X")
                    // give tiles Y then X, with X wrapping A and C. Groups the factory rejects
                    // with null are dropped.
                    var wrappers = _newLabelModel.Value.AllLabelApplications
                        .OrderBy(t => t.GroupID)
                        .GroupBy(t => t.DisplayName)
                        .Select(g => LabelTypeWrapperFactory.CreateLabelTypeWrapper(g))
                        .Where(w => w != null);
                    _labelTypes = new ObservableCollection<ILabelTypeWrapper>(wrappers);
                }

                return _labelTypes;
            }
        }

        /// <summary>The cassette picker of the new-label page; it offers every cassette of the printer, whatever the label type.</summary>
        public CassetteSelectionViewModel CassetteSelection => _cassetteSelection ?? (_cassetteSelection = new CassetteSelectionViewModel(true));

        public SettingsViewModel Settings => _settings.Value;

        public ManageTemplateFilesViewModel ManageTemplates => _manageTemplates ?? (_manageTemplates = new ManageTemplateFilesViewModel());

        public ManageJobFilesViewModel ManageJobFiles => _manageJobFiles ?? (_manageJobFiles = new ManageJobFilesViewModel());

        public ManageImageFilesViewModel ManageImageFiles => _manageImageFiles ?? (_manageImageFiles = new ManageImageFilesViewModel());

        public ICommand ContinueEditingCommand => _continueEditingCommand ?? (_continueEditingCommand = new DelegateCommand(ContinueEditing, () => CanContinueEditing));

        public ICommand OpenJobFileCommand => _openJobFileCommand ?? (_openJobFileCommand = new DelegateCommand(OpenJobFile));

        /// <summary>
        /// Can execute only for a non-null tile that reports itself launchable.
        /// </summary>
        public ICommand NewLabelCommand => _newLabelCommand ?? (_newLabelCommand = new DelegateCommand<ILabelTypeWrapper>(NewLabel, w => w != null && w.IsLaunchable));

        public void Initialize()
        {
            // Preview mode is set before the refreshes below, so they run under it.
            _newLabelModel.Value.SetConsumableStrategy(EConsumableStrategyType.Preview);
            CassetteSelection.Refresh();
            Model.Reset();
            UpdateAvailability();

            // A second Initialize without Uninitialize would attach the handler twice and
            // overwrite the tickets, leaving subscriptions that Uninitialize cannot remove.
            Model.PropertyChanged += HandleModelChanged;
            _cassetteChangedTicket = EventAggregator.GetEvent<AppSelectionCassetteChangedEvent>().Subscribe(c => UpdateAvailability());
            _printerChangedTicket = EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(p => UpdateAvailability());
        }

        public void Uninitialize()
        {
            Model.PropertyChanged -= HandleModelChanged;
            EventAggregator.GetEvent<AppSelectionCassetteChangedEvent>().Unsubscribe(_cassetteChangedTicket);
            EventAggregator.GetEvent<PrinterChangedEvent>().Unsubscribe(_printerChangedTicket);
            _newLabelModel.Value.SetConsumableStrategy(EConsumableStrategyType.Standard);
        }

        private void UpdateAvailability()
        {
            // Each tile works out its own availability; this only asks all of them to recheck.
            foreach (var wrapper in LabelTypes)
            {
                wrapper.UpdateAvailability();
            }
        }

        private void HandleModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Model property names are forwarded unchanged, so a property sharing a model name,
            // such as ContinueEditingText, refreshes when the model raises that name.
            OnPropertyChanged(e.PropertyName);
            if (e.PropertyName == nameof(HomePageModel.IsEditorLoaded))
            {
                // CanContinueEditing has no model counterpart by that name, so it and the
                // command's can-execute are raised by hand.
                OnPropertyChanged(nameof(CanContinueEditing));
                _continueEditingCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>Asks to save the work before the tile switches printer and cassette; a cancel leaves both and the home page.</summary>
        private void NewLabel(ILabelTypeWrapper wrapper)
        {
            // The argument true is passed through as is; a false answer stops before the tile
            // changes anything.
            if (!_jobFileService.Value.PromptUserToSaveWork(true))
            {
                return;
            }

            // Activates the tile's label type, then leaves the home page.
            wrapper.ActivateLabelType();
            ContinueEditing();
        }

        /// <summary>Opens a job file and shows it; a cancelled or failed open stays on the home page.</summary>
        private void OpenJobFile()
        {
            bool opened = false;
            // The flag is set only by an OpenedJobFileEvent published while OpenJobFile runs. The
            // subscription is removed in finally, including when OpenJobFile throws.
            var ticket = EventAggregator.GetEvent<OpenedJobFileEvent>().Subscribe(j => opened = true);
            try
            {
                _jobFileService.Value.OpenJobFile();
            }
            finally
            {
                EventAggregator.GetEvent<OpenedJobFileEvent>().Unsubscribe(ticket);
            }

            if (opened)
            {
                ContinueEditing();
            }
        }

        private void ContinueEditing()
        {
            // The payload is false. This method only publishes; any closing is done by the event's
            // subscribers.
            EventAggregator.GetEvent<HomePageClosedEvent>().Publish(false);
        }
    }
}
