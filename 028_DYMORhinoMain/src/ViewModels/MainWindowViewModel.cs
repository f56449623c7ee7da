/*
 * Drives the main window. It builds the title from the job file service, opens and closes the home
 * page, swaps the label editor plug-in when the label type changes, tracks software and printer
 * firmware updates, and exposes the menu commands. Most services resolve on first use, but the
 * event service resolves in the constructor, which subscribes to application events. From then on,
 * job-name, dirty-flag, printer, update and label-type events re-raise property changes or call
 * SelectEditor and CheckPrinterUpdate. Each command is created on first read and kept in its
 * field, so bindings reuse one instance.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.ViewModels
{
    [DYMOExport(typeof(MainWindowViewModel), true)]
    public class MainWindowViewModel : BaseRhinoViewModel
    {
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IUndoService> _undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>();
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<IUpdateService> _updateService = ServiceLocator.Instance.CreateServiceFromInterface<IUpdateService>();
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private readonly Lazy<IHomePageViewModel> _homePage = ServiceLocator.Instance.CreateServiceFromInterface<IHomePageViewModel>();
        /// <summary>
        /// Unlike the interface lookups, this view model is built by type, and the Lazy creates it
        /// only when PrinterSelection is first read.
        /// </summary>
        private readonly Lazy<PrinterSelectionViewModel> _printerSelection = new Lazy<PrinterSelectionViewModel>(() => ServiceLocator.Instance.CreateType<PrinterSelectionViewModel>());

        private bool _isHomePageOpen;
        private bool _isSoftwareUpdateAvailable;
        private ILabelEditor _currentEditor;
        /// <summary>
        /// Kept so the previous editor's export can be released to the container when another
        /// editor replaces it.
        /// </summary>
        private Export _currentEditorExport;
        private string _currentEditorName;
        private ICommand _openCommand, _saveCommand, _saveAsCommand, _printCommand, _undoCommand, _redoCommand;
        private ICommand _importDataCommand, _exportDataCommand, _homeCommand, _restoreTemplatesCommand, _checkForUpdatesCommand;

        public MainWindowViewModel()
        {
            // Title depends on the job file path and the dirty flag, so both events re-raise it;
            // the handlers ignore their arguments.
            EventAggregator.GetEvent<JobFileNameChangedEvent>().Subscribe(n => OnPropertyChanged(nameof(Title)));
            EventAggregator.GetEvent<DirtyFlagChangedEvent>().Subscribe(d => OnPropertyChanged(nameof(Title)));
            // Setting the property to false runs Uninitialize and publishes HomePageToggledEvent.
            // If it is already false, the setter returns early.
            EventAggregator.GetEvent<HomePageClosedEvent>().Subscribe(c => IsHomePageOpen = false);
            EventAggregator.GetEvent<UpdatesChangedEvent>().Subscribe(u => RefreshSoftwareUpdate());
            EventAggregator.GetEvent<PrinterConnectedEvent>().Subscribe(CheckPrinterUpdate);
            EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(p => OnPropertyChanged(nameof(IsPrinterUpdateAvailable)));
            // The label type names its editor, and SelectEditor ignores a repeated name, so label
            // types that share an editor keep the same editor instance.
            EventAggregator.GetEvent<LabelTypeChangedEvent>().Subscribe(t => SelectEditor(t.Editor));
        }

        private IDYMOEventService EventAggregator => _eventAggregator.Value;
        private IJobFileService JobFileService => _jobFileService.Value;
        private IPrinterService PrinterService => _printerService.Value;

        public string Title
        {
            get
            {
                string path = JobFileService.JobFileFullPath;
                // A job file whose name is Rack1 (any extension), with unsaved changes, gives
                // "<application name> - Rack1*". With no path, the untitled text stands in for the
                // name.
                string name = string.IsNullOrEmpty(path) ? MiscLoc.UntitledJobFile : Path.GetFileNameWithoutExtension(path);
                return string.Format("{0} - {1}{2}", MainWindowLoc.ApplicationName, name, JobFileService.DirtyFlag ? "*" : string.Empty);
            }
        }

        public IHomePageViewModel HomePage => _homePage.Value;

        public PrinterSelectionViewModel PrinterSelection => _printerSelection.Value;

        public bool IsHomePageOpen
        {
            get => _isHomePageOpen;
            set
            {
                // The early return keeps Initialize or Uninitialize from running twice and stops a
                // duplicate toggle event.
                if (_isHomePageOpen == value)
                {
                    return;
                }

                _isHomePageOpen = value;
                if (value)
                {
                    HomePage.Initialize();
                }
                else
                {
                    HomePage.Uninitialize();
                }

                EventAggregator.GetEvent<HomePageToggledEvent>().Publish(value);
                OnPropertyChanged(nameof(IsHomePageOpen));
            }
        }

        #region Editor

        /// <summary>The editor of the current label type (an ILabelEditor view model; its view comes from its plug-in).</summary>
        public ILabelEditor CurrentEditor
        {
            get => _currentEditor;
            private set
            {
                _currentEditor = value;
                OnPropertyChanged(nameof(CurrentEditor));
            }
        }

        /// <summary>Replaces the editor by a new one of the plug-in exported under the editor name, unless it is the same.</summary>
        private void SelectEditor(string editorName)
        {
            if (editorName == _currentEditorName)
            {
                return;
            }

            // An unknown editor name leaves both the current editor and its stored name unchanged,
            // so a later event with the same name tries the lookup again.
            Export export = Bootstrapper.FindEditor(editorName);
            if (export == null)
            {
                return;
            }

            // The initiated event goes out while the old editor still exists. The changed event
            // goes out only after the new editor is initialized and set.
            EventAggregator.GetEvent<LabelEditorChangeInitiatedEvent>().Publish(editorName);
            if (_currentEditorExport != null)
            {
                // The old export is handed back to the container before the new export's Value is
                // read.
                Bootstrapper.Container.ReleaseExport(_currentEditorExport);
            }

            _currentEditorExport = export;
            _currentEditorName = editorName;
            // Reading Value creates the part. Initialize runs before CurrentEditor is set, so the
            // view binds to an editor that is already initialized.
            var editor = (ILabelEditor)export.Value;
            editor.Initialize();
            CurrentEditor = editor;
            EventAggregator.GetEvent<LabelEditorChangedEvent>().Publish(editorName);
        }

        #endregion

        #region Updates

        public bool IsSoftwareUpdateAvailable
        {
            get => _isSoftwareUpdateAvailable;
            private set
            {
                _isSoftwareUpdateAvailable = value;
                OnPropertyChanged(nameof(IsSoftwareUpdateAvailable));
            }
        }

        /// <summary>The printers found to have a newer firmware on the update server.</summary>
        public ObservableCollection<IGenericPrinter<IConsumable>> PrintersWithUpdate { get; } = new ObservableCollection<IGenericPrinter<IConsumable>>();

        /// <summary>
        /// True only when the current printer is one that CheckPrinterUpdate added;
        /// PrinterChangedEvent re-raises it.
        /// </summary>
        public bool IsPrinterUpdateAvailable => PrintersWithUpdate.Contains(PrinterService.CurrentPrinter);

        /// <summary>Called once the printer's firmware has been updated.</summary>
        public void MarkUpdateAsNotAvailable(IGenericPrinter<IConsumable> printer)
        {
            PrintersWithUpdate.Remove(printer);
            OnPropertyChanged(nameof(IsPrinterUpdateAvailable));
        }

        /// <summary>Checks the update server quietly; the update menu shows what it found.</summary>
        public void RefreshSoftwareUpdate()
        {
            // Passes true, where CheckForUpdatesCommand passes false, and both store the result in
            // IsSoftwareUpdateAvailable.
            IsSoftwareUpdateAvailable = _updateService.Value.CheckForSoftwareUpdates(true);
        }

        private void CheckPrinterUpdate(IGenericPrinter<IConsumable> printer)
        {
            var available = _updateService.Value.GetAvailablePrinterVersion(printer);
            var installed = PrinterService.GetPrinterVersion(printer);
            // A printer is listed only when both versions are known, the installed major version
            // is non-zero and the installed version is lower. For example, installed 1.2 against
            // available 1.3 adds it, while installed 0.9 or an unknown version removes it.
            if (available != null && installed != null && installed.Major != 0 && installed < available)
            {
                // The Contains check keeps a printer that connects again from being listed twice.
                if (!PrintersWithUpdate.Contains(printer))
                {
                    PrintersWithUpdate.Add(printer);
                }
            }
            else
            {
                PrintersWithUpdate.Remove(printer);
            }

            // Raised on every outcome, since the current printer may be the one just added or
            // removed.
            OnPropertyChanged(nameof(IsPrinterUpdateAvailable));
        }

        #endregion

        #region Commands

        public ICommand HomeCommand => _homeCommand ?? (_homeCommand = new DelegateCommand(() => IsHomePageOpen = !IsHomePageOpen));

        /// <summary>Opens a job file; while the home page is open, as the home page's Open does (the job is shown).</summary>
        public ICommand OpenCommand => _openCommand ?? (_openCommand = new DelegateCommand(() =>
        {
            // The pattern match needs the concrete home page type. Any other IHomePageViewModel
            // falls through to the job file service.
            if (IsHomePageOpen && HomePage is HomePageViewModel homePage)
            {
                homePage.OpenJobFileCommand.Execute(null);
            }
            else
            {
                JobFileService.OpenJobFile();
            }
        }));

        /// <summary>Saving is offered while a label is open.</summary>
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(() => JobFileService.SaveJobFile(), () => _labelService.Value.CurrentLabel != null));

        public ICommand SaveAsCommand => _saveAsCommand ?? (_saveAsCommand = new DelegateCommand(() => JobFileService.SaveAsJobFile(), () => _labelService.Value.CurrentLabel != null));

        public ICommand PrintCommand => _printCommand ?? (_printCommand = new DelegateCommand(() => PrinterService.Print(), () => PrinterService.IsPrintButtonEnabled));

        public ICommand UndoCommand => _undoCommand ?? (_undoCommand = new DelegateCommand(() => _undoService.Value.UnDo(), () => _undoService.Value.UnDoAvailable));

        public ICommand RedoCommand => _redoCommand ?? (_redoCommand = new DelegateCommand(() => _undoService.Value.ReDo(), () => _undoService.Value.ReDoAvailable));

        public ICommand ImportDataCommand => _importDataCommand ?? (_importDataCommand = new DelegateCommand(() => _dataService.Value.Import()));

        public ICommand ExportDataCommand => _exportDataCommand ?? (_exportDataCommand = new DelegateCommand(() => _dataService.Value.Export()));

        /// <summary>
        /// The menu check also stores its result, so IsSoftwareUpdateAvailable reflects the latest
        /// check, whichever way it ran.
        /// </summary>
        public ICommand CheckForUpdatesCommand => _checkForUpdatesCommand ?? (_checkForUpdatesCommand = new DelegateCommand(() => IsSoftwareUpdateAvailable = _updateService.Value.CheckForSoftwareUpdates(false)));

        /// <summary>Puts the templates the program ships back onto the current printer.</summary>
        public ICommand RestoreTemplatesCommand => _restoreTemplatesCommand ?? (_restoreTemplatesCommand = new DelegateCommand(
            () => _interactionService.Value.ShowDialogWindow(new RestoreTemplatesViewModel(), false),
            () => PrinterService.CurrentPrinter is IXTLPrinterWithCommLib && PrinterService.CurrentPrinter.IsConnected));

        /// <summary>True when the program may close: unsaved work was saved or given up.</summary>
        public bool CanClose()
        {
            return JobFileService.PromptUserToSaveWork(true);
        }

        #endregion
    }
}
