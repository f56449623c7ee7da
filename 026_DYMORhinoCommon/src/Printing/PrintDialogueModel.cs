/*
 * Backs a print dialogue. It reads the current printer from the printer service, sorts it into a
 * printing group, and builds the status messages shown to the user while turning the service's
 * print-button flag on or off. Initialize must run first: it subscribes to aggregator events,
 * stores the status items, picks a consumable and printer descriptor for the kind of printer, and
 * for sheet printers starts a spooler monitor. Status, connect and disconnect events all lead to
 * UpdatePrintStatus, which rebuilds the same state on the UI dispatcher. Spooler notifications
 * add, remove or refresh entries in the office printer list, and UnsubscribeEvents releases the
 * monitor and the event tickets.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printers;
using DYMO.Rhino.Common.Resources.Localization;
using DYMO.WPFCommon.MVVM.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using DYMO.Common.PrinterSupport;
using DYMO.Common;
using DYMO.Common.PrinterSupport.Interfaces;


namespace DYMO.Rhino.Common.Printing
{
    public class PrintDialogueModel : BaseModel
    {
        public PrintDialogueModel()
        {
        }
        /// <summary>
        /// Each service is resolved from the service locator lazily, on the first read of the
        /// matching property below.
        /// </summary>
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();

        private readonly PrinterStatusHelper _printerStatusHelper = new();

        /// <summary>
        /// Tickets returned by Subscribe in SubscribeEvents; UnsubscribeEvents hands them back to
        /// detach the handlers. They stay null until SubscribeEvents runs.
        /// </summary>
        private object _printerStatusChangedEventTicket;
        private object _printerDisconnectedEventTicket;
        private object _printerConnectedEventTicket;
        private object _insertedCassetteChangedEventTicket;

        /// <summary>
        /// Created only in the office-printer branch of Initialize and left null otherwise, which
        /// is why UnsubscribeEvents checks it before detaching.
        /// </summary>
        private ISpoolerMonitorGateway _spoolerMonitorGateway;

        // Adding Private properties
        private IConsumable _currentConsumable;
        private IPrinterDescriptor _currentPrinterDescriptor;
        private PrinterStatusCollection _printerStatusSource;

        // Choose office printer
        private IOfficePrinterDescriptor _selectedOfficePrinter;
        private ObservableCollection<IOfficePrinterDescriptor> _printers;
        /// <summary>
        /// Scratch holder used while refreshing an office printer: PDescriptor carries the
        /// descriptor being updated and is reset to null afterwards. It is created only in the
        /// office branch of Initialize, the same branch that starts the spooler monitor whose
        /// events use it.
        /// </summary>
        private PrinterWorkerList _workerPrinterObject;

        #region Internal Properties
        private IDYMOLogging Logger => _logger.Value;
        private IDYMOEventService EventAggregator => _eventAggregator.Value;
        private ISKUService ConsumableService => _consumableService.Value;
        private IPrinterService PrinterService => _printerService.Value;
        #endregion

        #region Events
        /// <summary>
        /// Event objects fetched in SubscribeEvents and kept so UnsubscribeEvents can detach with
        /// the stored tickets. SubscribeEvents must therefore run before UnsubscribeEvents, because
        /// these are null until then.
        /// </summary>
        private PrinterStatusChangedEvent PrinterStatusChangedEvent { get; set; }
        private PrinterDisconnectedEvent PrinterDisconnectedEvent { get; set; }
        private PrinterConnectedEvent PrinterConnectedEvent { get; set; }
        private InsertedCassetteChangedEvent InsertedCassetteChangedEvent { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Subscribes first, then stores the status items that LidStatus, CassetteStatus and
        /// CassetteMissMatch read. The branches are tested in order, so a printer implementing
        /// IPrinterCommunication is never treated as an office or roll printer.
        /// SetPrinterStatusCollection runs last in every case and builds the user-facing messages
        /// from the state set here.
        /// </summary>
        public void Initialize(List<PrinterStatusItem> lstPrintStatus)
        {
            SubscribeEvents();
            FetchPrinterStatus = lstPrintStatus;

            if (PrinterService.CurrentPrinter is IPrinterCommunication currentPrinter)
            {
                // When the communication library is null, no consumable or descriptor is set, and
                // the status collection is built from whatever values were there before.
                if (currentPrinter.CommunicationLibrary != null)
                {
                    // Printers that must be locked get a Rhino descriptor and the service's
                    // current SKU. Others get an XTL descriptor and the cassette reported by the
                    // communication library.
                    if (currentPrinter.IsRequiredToLock)
                    {
                        CurrentConsumable = ConsumableService.CurrentSKU ;
                        _currentPrinterDescriptor = new RhinoPrinterDescriptor(PrinterService.CurrentPrinter);
                        
                    }
                    else
                    {
                        CurrentConsumable = (PrinterService.CurrentPrinter as IPrinterCommunication)?.CommunicationLibrary.InsertedCassette;
                        _currentPrinterDescriptor = new XTLPrinterDescriptor(PrinterService.CurrentPrinter);
                    }
                }
            }
            else if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
            {
                // A labeling-category manager creates the spooler monitor. The handler is attached
                // before Start so it is already in place when monitoring begins.
                DYMO.DLS.Runtime.Printers Manager = new(PrinterCategory.Labeling);
                _spoolerMonitorGateway = Manager.CreateOfficePrinterSpoolerMonitor();
                _spoolerMonitorGateway.OnSpoolerStatusChanged += HandleSpoolerMonitorChanged;
                _spoolerMonitorGateway.Start();
                // Clearing the cache makes the Printers getter reload
                // PrinterService.OfficePrinters on the next read.
                _printers = null;
                // Prefers the printer marked as default and otherwise takes the first one. An
                // empty list leaves the selection null, which makes isPrintEnabled return false.
                if (Printers != null)
                    SelectedOfficePrinter = Printers.FirstOrDefault(o => o.IsDefault) ?? Printers.FirstOrDefault();

                _workerPrinterObject = new PrinterWorkerList
                {
                    PrinterList = new System.Collections.ObjectModel.ObservableCollection<IOfficePrinterDescriptor>(),
                    PDescriptor = null
                };
            }
            else if (PrinterService.CurrentPrinter is IRollPrinter)
            {
                CurrentConsumable = ConsumableService.CurrentSKU;
                _currentPrinterDescriptor = new RollPrinterDescriptor(PrinterService.CurrentPrinter);
            }

            SetPrinterStatusCollection();
        }

        /// <summary>
        /// A printer counts as an office printer when the labeling-category manager says it does
        /// not match its categories. A new manager is created for each call.
        /// </summary>
        private static bool IsOfficePrinter(InstalledPrinter printer)
        {
            bool isOfficePrinter = false;
            DYMO.DLS.Runtime.Printers Manager = new(PrinterCategory.Labeling);
            if (!Manager.DoesPrinterMatchCategories(printer))
            {
                isOfficePrinter = true;
            }

            return isOfficePrinter;
        }

        /// <summary>
        /// Notifications for labeling printers are ignored. Added inserts a descriptor into the
        /// list and then registers a monitor for that printer. Deleted removes it from the list.
        /// Changed and Connected refresh its status. Any other status is only logged.
        /// </summary>
        private void HandleSpoolerMonitorChanged(object sender, SpoolerStatusEventArgs args)
        {
            if (IsOfficePrinter(args.Printer))
            {
                Logger.Info($@"Printer Status for: {args.Printer.Name} changed to {args.Status.ToString()}");

                switch (args.Status)
                {
                    case EPrinterStatusChanged.Added:
                        _officePrinterWatcher_PrinterAdded(args.Printer.Name);
                        _spoolerMonitorGateway.AddPrinterMonitor(args.Printer);
                        break;
                    case EPrinterStatusChanged.Deleted:
                        _officePrinterWatcher_PrinterDeleted(args.Printer.Name);
                        break;
                    case EPrinterStatusChanged.Changed:
                    case EPrinterStatusChanged.Connected:
                        _officePrinterWatcher_PrinterStatusChanged(args.Printer.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// This setter, like the other setters in this class, raises a change notification even
        /// when the value assigned is the same as before.
        /// </summary>
        public IConsumable CurrentConsumable
        {
            get { return _currentConsumable; }
            set
            {
                _currentConsumable = value;
                OnPropertyChanged("CurrentConsumable");
            }
        }

        public IPrinterDescriptor CurrentPrinterDescriptor
        {
            get { return _currentPrinterDescriptor; }
            set
            {
                _currentPrinterDescriptor = value;
                OnPropertyChanged("CurrentPrinterDescriptor");
            }
        }
        public PrinterStatusCollection PrinterStatusSource
        {
            // Creates an empty collection lazily so the Clear and Add calls in
            // SetPrinterStatusCollection work before anything has been assigned. Only the setter
            // raises a change notification.
            get { return _printerStatusSource ?? (_printerStatusSource = new PrinterStatusCollection()); }
            set
            {
                _printerStatusSource = value;
                OnPropertyChanged("PrinterStatusSource");
            }
        }
        /// <summary>
        /// Any door value other than Closed is reported as Open. A missing door item counts as
        /// Closed. FetchPrinterStatus must be non-null, which Initialize ensures.
        /// </summary>
        public ECassetteDoorStatus LidStatus
        {
            get
            {
                PrinterStatusItem lidStatus = FetchPrinterStatus.FirstOrDefault(o => o.StatusItem == EPrintStatusItem.eCassetteDoorStatus);
                if (lidStatus == null)
                    return ECassetteDoorStatus.Closed;

                return ((ECassetteDoorStatus)lidStatus.EnumValue != ECassetteDoorStatus.Closed) ? ECassetteDoorStatus.Open : ECassetteDoorStatus.Closed;
            }
        }
        /// <summary>
        /// A missing cassette item, or any value other than Unload or Loaded, maps to NoLoaded.
        /// </summary>
        public ECassettePresence CassetteStatus
        {
            get
            {
                PrinterStatusItem cassetteStatus = FetchPrinterStatus.FirstOrDefault(o => o.StatusItem == EPrintStatusItem.eCassette);
                if (cassetteStatus == null)
                    return ECassettePresence.NoLoaded;

                switch ((ECassettePresence)cassetteStatus.EnumValue)
                {
                    case ECassettePresence.Unload:
                        return ECassettePresence.Unload;
                    case ECassettePresence.Loaded:
                        return ECassettePresence.Loaded;
                    default:
                        return ECassettePresence.NoLoaded;
                }
            }
        }
        /// <summary>
        /// Replaced with a fresh list from the communication library in UpdatePrintStatus while the
        /// printer is connected, and cleared otherwise.
        /// </summary>
        public List<PrinterStatusItem> FetchPrinterStatus { get; set; }
        public bool CassetteMissMatch => PrinterService.CheckCassetteMismatch(FetchPrinterStatus);
        /// <summary>
        /// Office printers always report true whatever their connection state; every other group
        /// uses CurrentPrinter.IsConnected.
        /// </summary>
        public bool PrinterStatus
        {
            get
            {
                return PrintingGroupType.Equals(EPrintingGroup.OfficePrinters)
                    || PrinterService.CurrentPrinter.IsConnected;
            }
        }
        /// <summary>
        /// The first matching case wins, so the order of the checks matters for a printer that
        /// implements several of these interfaces. Any other printer, including a null current
        /// printer, falls to LabelWriter4XL.
        /// </summary>
        public EPrintingGroup PrintingGroupType
        {
            get
            {
                switch (PrinterService.CurrentPrinter)
                {
                    case ISheetPrinter _:
                        return EPrintingGroup.OfficePrinters;
                    case IXTLPrinter _:
                        return EPrintingGroup.XTLPrinters;
                    case IRhinoPrinter _:
                        return EPrintingGroup.RhinoPrinter;
                    default:
                        return EPrintingGroup.LabelWriter4XL;
                }
            }
        }
        public IOfficePrinterDescriptor SelectedOfficePrinter
        {
            get { return _selectedOfficePrinter; }
            set
            {
                _selectedOfficePrinter = value;
                OnPropertyChanged("SelectedOfficePrinter");
            }
        }
        /// <summary>
        /// Only the office group loads the list from the printer service. Other groups return
        /// whatever was last assigned, which may be null.
        /// </summary>
        public ObservableCollection<IOfficePrinterDescriptor> Printers
        {
            get
            {
                if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters) && _printers == null)
                {
                    _printers = PrinterService.OfficePrinters;
                }
                return _printers;
            }
            set
            {
                _printers = value;
                OnPropertyChanged("Printers");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the print-button flag to true first; each branch may then turn it off. For XTL and
        /// Rhino printers, a disconnected printer gets a single connection message, a disabled
        /// button and an early return. A connected one gets a collection built by the helper from
        /// the status items and both consumables. Office printers get one sheet message carrying
        /// the SKU, and LabelWriter4XL printers get either a roll message or a roll connection
        /// message.
        /// </summary>
        private void SetPrinterStatusCollection()
        {
            PrinterService.IsPrintButtonEnabled = true;

            PrinterStatusCollection printerStatusCollection = new PrinterStatusCollection();



            // The SKU chosen by the user is passed alongside CurrentConsumable, which for XTL
            // printers may instead be the cassette the printer reports.
            IConsumable manualConsumable = ConsumableService.CurrentSKU;

            if (PrintingGroupType.Equals(EPrintingGroup.XTLPrinters) 
                || PrintingGroupType.Equals(EPrintingGroup.RhinoPrinter))
            {
                if (!PrinterService.CurrentPrinter.IsConnected)
                {
                    PrinterStatusSource.Clear();
                    PrinterStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.PrinterConnectionTitle, PrintOptionsLoc.PrinterConnectionDESC, null, false, false));
                    PrinterService.IsPrintButtonEnabled = false;
                    return;
                }

                // Replaces the whole collection through the setter, so bindings are notified. The
                // other branches edit the existing collection in place instead.
                PrinterStatusSource = _printerStatusHelper.GetPrinterStatusCollection(printerStatusCollection, false, manualConsumable, FetchPrinterStatus, CurrentConsumable);
            }
            else if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
            {
                CurrentConsumable = ConsumableService.CurrentSKU;
                PrinterStatusSource.Clear();
                PrinterStatusSource.Add(new PrinterStatusInfo(String.Empty, PrintOptionsLoc.SheetMessageDESC, CurrentConsumable, false, true));
                PrinterService.IsPrintButtonEnabled = true;
            }
            else if (PrintingGroupType.Equals(EPrintingGroup.LabelWriter4XL))
            {
                PrinterStatusSource.Clear();

                if (PrinterService.CurrentPrinter.IsConnected)
                {
                    PrinterStatusSource.Add(new PrinterStatusInfo(String.Empty, PrintOptionsLoc.RollMessageDESC, CurrentConsumable, false, false));
                    PrinterService.IsPrintButtonEnabled = true;
                }
                else
                {
                    PrinterStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.RollPrinterConnectionTitle, PrintOptionsLoc.RollPrinterConnectionDESC, CurrentConsumable, false, false));
                    PrinterService.IsPrintButtonEnabled = false;
                }
            }
        }
        public bool IsDebug => false;

        /// <summary>
        /// For office printers the result depends only on whether a printer is selected. For other
        /// groups it is the flag last set by SetPrinterStatusCollection.
        /// </summary>
        public bool isPrintEnabled()
        {
            if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                return SelectedOfficePrinter != null;
            else
                return PrinterService.IsPrintButtonEnabled;
        }



        /// <summary>
        /// Queued with BeginInvoke on the application's dispatcher, so the property and collection
        /// changes run on the UI thread and the caller returns before the work is done. Each branch
        /// rebuilds the state Initialize sets and then calls InvalidateRequerySuggested so WPF
        /// commands re-query CanExecute.
        /// </summary>
        private void UpdatePrintStatus()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (PrinterService.CurrentPrinter is IPrinterCommunication currentPrinter)
                {
                    // The status list comes from the library only while the printer is connected
                    // and a library exists. Otherwise it is emptied, so the status properties fall
                    // back to their defaults (Closed, NoLoaded).
                    if (PrinterService.CurrentPrinter.IsConnected && currentPrinter.CommunicationLibrary != null)
                        FetchPrinterStatus = currentPrinter.CommunicationLibrary.GetFilteredPrinterErrorStatus();
                    else
                        FetchPrinterStatus.Clear();

                    // Unlike Initialize, both Rhino and XTL printers take the inserted cassette
                    // first and fall back to the service SKU when there is none.
                    IConsumable dzConsumable = currentPrinter.CommunicationLibrary?.InsertedCassette;
                    CurrentConsumable = dzConsumable ?? ConsumableService.CurrentSKU;

                    if (currentPrinter.IsRequiredToLock)
                        CurrentPrinterDescriptor = new RhinoPrinterDescriptor(PrinterService.CurrentPrinter);
                    else
                        CurrentPrinterDescriptor = new XTLPrinterDescriptor(PrinterService.CurrentPrinter);

                    SetPrinterStatusCollection();

                    CommandManager.InvalidateRequerySuggested();
                }
                else if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                {
                    FetchPrinterStatus.Clear();
                    CurrentConsumable = ConsumableService.CurrentSKU;
                    // In this path office printers also receive an XTL descriptor built from the
                    // current printer.
                    CurrentPrinterDescriptor = new XTLPrinterDescriptor(PrinterService.CurrentPrinter);
                    SetPrinterStatusCollection();
                    CommandManager.InvalidateRequerySuggested();
                }
                else if (PrinterService.CurrentPrinter is IRollPrinter)
                {
                    FetchPrinterStatus.Clear();
                    CurrentConsumable = ConsumableService.CurrentSKU;
                    CurrentPrinterDescriptor = new RollPrinterDescriptor(PrinterService.CurrentPrinter);
                    SetPrinterStatusCollection();
                    CommandManager.InvalidateRequerySuggested();
                }
            }));
        }

        /// <summary>
        /// Detaches the spooler handler before disposing the gateway; disposal happens only if the
        /// gateway implements IDisposable. The four aggregator subscriptions are then released
        /// using their stored tickets.
        /// </summary>
        public void UnsubscribeEvents()
        {
            if (_spoolerMonitorGateway != null)
            {
                _spoolerMonitorGateway.OnSpoolerStatusChanged -= HandleSpoolerMonitorChanged;
                (_spoolerMonitorGateway as IDisposable)?.Dispose();
            }

            PrinterStatusChangedEvent.Unsubscribe(_printerStatusChangedEventTicket);
            PrinterDisconnectedEvent.Unsubscribe(_printerDisconnectedEventTicket);
            PrinterConnectedEvent.Unsubscribe(_printerConnectedEventTicket);
            InsertedCassetteChangedEvent.Unsubscribe(_insertedCassetteChangedEventTicket);
        }
        /// <summary>
        /// Each event is fetched from the aggregator and subscribed, and its ticket is stored for
        /// UnsubscribeEvents.
        /// </summary>
        public void SubscribeEvents()
        {
            PrinterStatusChangedEvent = EventAggregator.GetEvent<PrinterStatusChangedEvent>();
            _printerStatusChangedEventTicket = PrinterStatusChangedEvent.Subscribe(PrinterStatusChanged);

            PrinterDisconnectedEvent = EventAggregator.GetEvent<PrinterDisconnectedEvent>();
            _printerDisconnectedEventTicket = PrinterDisconnectedEvent.Subscribe(PrinterDisconnected);

            PrinterConnectedEvent = EventAggregator.GetEvent<PrinterConnectedEvent>();
            _printerConnectedEventTicket = PrinterConnectedEvent.Subscribe(PrinterConnected);

            InsertedCassetteChangedEvent = EventAggregator.GetEvent<InsertedCassetteChangedEvent>();
            _insertedCassetteChangedEventTicket = InsertedCassetteChangedEvent.Subscribe(InsertedCassetteChanged);
        }

        private void PrinterStatusChanged(List<PrinterStatusItem> ePrintStatus)
        {
            UpdatePrintStatus();
        }
        private void PrinterDisconnected(IGenericPrinter<IConsumable> printer)
        {
            UpdatePrintStatus();
        }

        private void PrinterConnected(IGenericPrinter<IConsumable> printer)
        {
            UpdatePrintStatus();
        }

        private void InsertedCassetteChanged(DZConsumable newCassette)
        {

        }
        /// <summary>
        /// Matches printers by exact, case-sensitive name. If the printer is the selected one, its
        /// descriptor is refreshed and a new OfficePrinterDescriptor wrapping it becomes the
        /// selection, so the binding sees a new object. Otherwise the list entry is refreshed in
        /// place.
        /// </summary>
        private void _officePrinterWatcher_PrinterStatusChanged(string printerName)
        {
            IOfficePrinterDescriptor worker = Printers.FirstOrDefault(p => p.PrinterName == printerName);
            if (SelectedOfficePrinter?.PrinterName == printerName)
            {
                IOfficePrinterDescriptor descriptor = SelectedOfficePrinter;
                descriptor.UpdateOfficePrinterStatus();
                _workerPrinterObject.PDescriptor = descriptor;
                SelectedOfficePrinter = new OfficePrinterDescriptor(_workerPrinterObject.PDescriptor);
            }
            else
            {
                if (worker != null)
                {
                    worker.UpdateOfficePrinterStatus();
                    _workerPrinterObject.PDescriptor = worker;
                }
            }
            // The entry is removed and the refreshed descriptor appended, which moves it to the
            // end of the list. For the selected printer, the list receives the refreshed
            // descriptor, not the new wrapper held by SelectedOfficePrinter.
            if (worker != null)
            {
                Printers.Remove(worker);
                Printers.Add(_workerPrinterObject.PDescriptor);
            }
            // Reset so the next notification starts without a leftover descriptor.
            _workerPrinterObject.PDescriptor = null;
            OnPropertyChanged("Printers");
        }

        /// <summary>
        /// When the deleted printer was selected, the selection moves to the first remaining
        /// printer, or to null when the list is now empty.
        /// </summary>
        private void _officePrinterWatcher_PrinterDeleted(string printerName)
        {
            IOfficePrinterDescriptor printerDescriptor = Printers.FirstOrDefault(p => p.PrinterName == printerName);
            if (printerDescriptor != null)
            {
                Printers.Remove(printerDescriptor);
            }
            if (SelectedOfficePrinter?.PrinterName == printerName)
                SelectedOfficePrinter = Printers.FirstOrDefault();

            OnPropertyChanged("Printers");
        }

        /// <summary>
        /// Runs synchronously on the application dispatcher. Looks up installed printers by
        /// case-insensitive name and appends a descriptor when one is found, without checking
        /// whether an entry with that name is already in the list.
        /// </summary>
        private void _officePrinterWatcher_PrinterAdded(string printerName)
        {
            System.Windows.Application.Current.Dispatcher.Invoke((Action)(delegate
            {
                if (Thread.CurrentThread == Dispatcher.CurrentDispatcher.Thread)
                {
                    // this work on main UI thread
                    InstalledPrinter officePrinter = ManagedPrintingSupportGateway.GetPrinters().FirstOrDefault(x => String.Equals(x.Name, printerName, StringComparison.OrdinalIgnoreCase));
                    if (officePrinter != null)
                        Printers.Add(OfficePrinterHelper.SetOfficePrinterDescriptor(officePrinter));

                    OnPropertyChanged("Printers");

                }
            }));
        }
        #endregion

        #region Private Class

        /// <summary>
        /// Holds PrinterList, set to an empty collection in Initialize, and PDescriptor, the
        /// scratch slot used by the status-change handler.
        /// </summary>
        private class PrinterWorkerList
        {
            internal ObservableCollection<IOfficePrinterDescriptor> PrinterList { get; set; }
            internal IOfficePrinterDescriptor PDescriptor { get; set; }
        }
        #endregion
    }
}
