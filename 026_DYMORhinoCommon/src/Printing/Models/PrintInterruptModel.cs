/*
 * Drives the print-interrupt dialog's state. A PrintingInterruptEvent sets PrintIssue, and its
 * setter clears the action flags and queues SetPrintInterruptStrings on the WPF dispatcher. That
 * method fills the localized texts, severity, button labels and the printer status value to watch.
 * While the view is loaded, incoming status items of the same enum type as that value are compared
 * with it. A change triggers a check of the inserted cartridge against the first queued print job,
 * which either marks the issue solved or switches to a compatible or incompatible cartridge issue.
 * Loaded and Unloaded bracket the event subscriptions.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.MVVM.Models;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

namespace DYMO.Rhino.Common.Printing.Models
{
    /// <summary>
    /// View model bound by the interrupt view; every bindable property raises OnPropertyChanged
    /// except IsOpen, InterruptsPrinting and NeedsFormFeed, which are plain auto-properties.
    /// </summary>
    public class PrintInterruptModel : BaseModel
    {
        /// <summary>
        /// Subscription tokens returned by Subscribe in Loaded; Unloaded hands them back to
        /// Unsubscribe, so each Loaded must be paired with one Unloaded.
        /// </summary>
        private object _printerStatusChangedEvent;
        private object _printInterruptEvent;
        #region Readonly fields

        /// <summary>
        /// Services are resolved through the locator only on first access of the matching property,
        /// except the event service, which the constructor touches immediately.
        /// </summary>
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();

        #endregion Readonly fields

        #region Service proeprties

        private ISKUService ConsumableService => _consumableService.Value;
        private IPrinterService PrinterService => _printerService.Value;
        private IDYMOEventService EventAggregator => _eventAggregator.Value;
        private IDYMOLogging Logger => _logger.Value;

        #endregion Service proeprties

        /// <summary>
        /// Both event objects are fetched once here and kept in get-only properties, so Loaded and
        /// Unloaded subscribe and unsubscribe on the same instances.
        /// </summary>
        public PrintInterruptModel()
        {
            PrinterStatusChangedEvent = EventAggregator.GetEvent<PrinterStatusChangedEvent>();
            PrintInterruptEvent = EventAggregator.GetEvent<PrintingInterruptEvent>();
        }

        #region Methods

        /// <summary>
        /// Subscribes both handlers as UI-related events; until this runs, neither printer status
        /// changes nor interrupt requests reach the model.
        /// </summary>
        public void Loaded()
        {
            IsOpen = true;
            _printerStatusChangedEvent = PrinterStatusChangedEvent.Subscribe(HandlePrinterStatusChanged, EDYMOEventType.UIRelated);
            _printInterruptEvent = PrintInterruptEvent.Subscribe(HandlePrintInterrupt, EDYMOEventType.UIRelated);
        }

        /// <summary>
        /// Clears IsOpen and releases the subscriptions made by Loaded, using the stored tokens.
        /// </summary>
        public void Unloaded()
        {
            IsOpen = false;
            PrinterStatusChangedEvent.Unsubscribe(_printerStatusChangedEvent);
            PrintInterruptEvent.Unsubscribe(_printInterruptEvent);
        }

        #region Event Handlers

        private PrinterStatusChangedEvent PrinterStatusChangedEvent { get; }
        private PrintingInterruptEvent PrintInterruptEvent { get; }

        /// <summary>
        /// The status of the printer changed handle it here
        /// </summary>
        /// <param name="printStatusList">The list of changed statuses</param>
        private void HandlePrinterStatusChanged(List<Printer.Communication.Base.Events.PrinterStatusItem> printStatusList)
        {
            // Both catch blocks only log, so a failed lookup leaves the current issue and flags
            // exactly as they were.
            try
            {
                // A null watched value means the current issue (label status, battery, undefined
                // error, pause) has nothing to wait for, so status changes are ignored.
                if (_statusChangedItem == null)
                    return;

                // Example: while LidOpen is shown, the watched value is
                // ECassetteDoorStatus.Opened. A door-status item with any other value passes both
                // filters and triggers the cartridge check, while items of other enum types are
                // skipped.
                foreach (var printStatus in printStatusList)
                {
                    // Only items of the same enum type as the watched value are relevant;
                    // comparing across types would always read as a change.
                    if (_statusChangedItem.GetType() != printStatus.EnumValue.GetType())
                        continue;

                    // An item still equal to the watched value means the problem persists.
                    if (printStatus.EnumValue.Equals(_statusChangedItem))
                        continue;

                    Logger.Warning("Printing Interrupt: Status Change from " + _statusChangedItem?.ToString() + " to " + printStatus.EnumValue?.ToString());

                    var printerCommunication = PrinterService.CurrentPrinter as IPrinterCommunication;
                    // A printer that communicates directly reports the cassette actually inserted;
                    // otherwise its default consumable stands in for it.
                    IConsumable insertedCartrdige = printerCommunication != null ? printerCommunication.CommunicationLibrary.InsertedCassette : PrinterService.CurrentPrinter.DefaultConsumable;

                    if (insertedCartrdige != null)
                    {
                        // If the inserted cartridge's SKU equals the SKU the first queued job was
                        // made for, the job can resume as is. The break stops processing the
                        // remaining items.
                        if (insertedCartrdige.SKU.Equals(FirstCartridgeInPrintQueue.SKU))
                        {
                            Logger.Warning("Printing Interrupt: Issue Resolved");
                            CanPrint = true;
                            IssueSolved = true;
                            break;
                        }
                        else
                        {
                            // A different SKU sets PrintIssue again. That resets the flags and
                            // queues a new string update, which watches cassette presence (Absent)
                            // from then on. Only the CassetteCompatible outcome re-enables
                            // CanPrint.
                            if (PrinterService.CheckPrintJobCassetteCompatibility())
                            {
                                Logger.Warning("Printing Interrupt: CartridgeCompatible");
                                PrintIssue = EPrintInterruptIssue.CassetteCompatible;
                            }
                            else
                            {
                                Logger.Warning("Printing Interrupt: CartridgeInCompatible");
                                PrintIssue = EPrintInterruptIssue.CassetteIncompatible;
                            }
                            break;
                        }
                    }
                    else
                    {
                        // No break here, so later items in the same list are still examined. They
                        // are compared against the previous watched value, because the new one is
                        // only stored once the dispatched string update runs.
                        Logger.Warning("Printing Interrupt: CartridgeUnreadable");
                        PrintIssue = EPrintInterruptIssue.CassetteUnreadable;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                Logger.Warning("Exception in Printing Interrupt:" + e.Message);
            }
            catch (Exception e)
            {
                Logger.Warning("Exception in Printing Interrupt:" + e.Message);
            }
        }

        /// <summary>
        /// The page requested a Print Interrupt, set the correct issue
        /// </summary>
        private void HandlePrintInterrupt(Printer.Communication.Base.Events.PrintInterruptEventArgs errors)
        {
            // The event payload alone decides the issue; assigning PrintIssue does all the
            // follow-up work through its setter.
            Logger.Warning("Printing Interrupt: Issue Changed to " + errors.PrintIssue.ToString());
            PrintIssue = errors.PrintIssue;
        }

        #endregion Event Handlers

        #endregion Methods

        #region Data

        /// <summary>
        /// Indicates whether recommended cartridge is visible
        /// </summary>
        public bool IsRecommendedCassetteVisible
        {
            get { return _isRecommendedCassetteVisible; }
            set
            {
                _isRecommendedCassetteVisible = value;
                OnPropertyChanged(nameof(IsRecommendedCassetteVisible));
            }
        }

        /// <summary>
        /// Cartridge the first queued print job was created for, used both as the resolution target
        /// and as the recommended cassette.
        /// </summary>
        public IDZConsumable FirstCartridgeInPrintQueue
        {
            get
            {
                // Any exception is caught, including the one First() throws on an empty queue, so
                // the getter never throws. It falls back to the consumable service's related SKU.
                try
                {
                    return PrinterService.PrintJobCacheQueue.First().Cartridge;
                }
                catch
                {
                    return ConsumableService.RelatedDZSKU;
                }
            }
        }

        /// <summary>
        /// Recommended cassette descriptor
        /// </summary>
        public CassetteDescriptor RecommendedSKU
        {
            get
            {
                // A new descriptor is built on every read from the current first queued cartridge,
                // so it follows changes to the queue.
                return new CassetteDescriptor(FirstCartridgeInPrintQueue, true, null);
            }
        }

        /// <summary>
        /// The printing issue we encountered.
        /// </summary>
        public EPrintInterruptIssue PrintIssue
        {
            get { return _printIssue; }
            set
            {
                // The setter works in two phases. The flags below are cleared synchronously, while
                // texts, severity, the watched status value and the per-issue flags are set later
                // on the UI thread by SetPrintInterruptStrings. It does not reset
                // InterruptsPrinting or NeedsFormFeed.
                _printIssue = value;
                CanPrint = false;
                IssueSolved = false;
                IsRecommendedCassetteVisible = false;
                // Cleared here so that only the cutter-jam case, which sets it again, shows the
                // print-doc text.
                ShowPrintDocText = false;
                //Handling dispatcher.BeginInvoke to display the strings getting set into corresponding fields  
                Application.Current.Dispatcher.BeginInvoke(SetPrintInterruptStrings);
            }
        }

        /// <summary>
        /// The print Issue Title
        /// </summary>
        public string PrintIssueTitle
        {
            get { return _printIssueTitle; }
            set
            {
                _printIssueTitle = value;
                OnPropertyChanged(nameof(PrintIssueTitle));
            }
        }

        /// <summary>
        /// The print Issue Solution Description.
        /// </summary>
        public string PrintIssueSolution
        {
            get { return _printIssueSolution; }
            set
            {
                _printIssueSolution = value;
                OnPropertyChanged(nameof(PrintIssueSolution));
            }
        }

        /// <summary>
        /// Whether we're showing the print doc text
        /// </summary>
        public bool ShowPrintDocText
        {
            get { return _showPrintDocText; }
            set
            {
                _showPrintDocText = value;
                OnPropertyChanged(nameof(ShowPrintDocText));
            }
        }

        /// <summary>
        /// The severity (determines icon and colors).
        /// </summary>
        public EPrintInterruptSeverity Severity
        {
            get { return _severity; }
            set
            {
                _severity = value;
                OnPropertyChanged(nameof(Severity));
            }
        }

        /// <summary>
        /// Has the issue been solved?
        /// </summary>
        public bool IssueSolved
        {
            get { return _issueSolved; }
            set
            {
                _issueSolved = value;
                OnPropertyChanged(nameof(IssueSolved));
            }
        }

        /// <summary>
        /// Whether the model is currently open and used by a PrintInterruptView
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// Whether print job can still be printed from PrinterQueue
        /// </summary>
        public bool CanPrint
        {
            get { return _canPrint; }
            set
            {
                _canPrint = value;
                OnPropertyChanged(nameof(CanPrint));
            }
        }

        /// <summary>
        /// The "Action" button name
        /// </summary>
        public string ActionName
        {
            get { return _actionName; }
            set
            {
                _actionName = value;
                OnPropertyChanged(nameof(ActionName));
            }
        }

        /// <summary>
        /// The "Cancel" button name
        /// </summary>
        public string CancelName
        {
            get { return _cancelName; }
            set
            {
                _cancelName = value;
                OnPropertyChanged(nameof(CancelName));
            }
        }

        /// <summary>
        /// The Print interupt title
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Does this interrupt the actual print job (true), or does it still print (false)
        /// this is set by AfterPrinting action 
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
        public bool InterruptsPrinting { get; set; }

        /// <summary>
        /// Does this issue need formfeed (feeding of the label)
        /// this is set by AfterPrinting action
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
        public bool NeedsFormFeed { get; set; }

        #endregion Data

        #region Private fields

        private bool _isRecommendedCassetteVisible;
        private EPrintInterruptIssue _printIssue;
        private string _printIssueTitle;
        private string _printIssueSolution;
        private bool _showPrintDocText;
        private EPrintInterruptSeverity _severity;
        private bool _issueSolved;
        private bool _canPrint;
        private string _actionName;
        private string _cancelName;
        private string _title;

        /// <summary>
        /// The Item that has been changed (Status). This one gets compared against every status issue
        /// </summary>
        private Enum _statusChangedItem;

        #endregion Private fields

        #region After Printing

        /// <summary>
        /// The only place InterruptsPrinting and NeedsFormFeed are cleared. Since issue cases
        /// mostly only set them to true, values from earlier issues stay until this runs.
        /// </summary>
        public void ResetSettings()
        {
            InterruptsPrinting = false;
            NeedsFormFeed = false;
        }

        #endregion After Printing

        /// <summary>
        /// Applies the generic Continue, Cancel printing and interrupted-header texts first, then
        /// lets each issue override them. The watched status value it assigns is what
        /// HandlePrinterStatusChanged compares incoming items with.
        /// </summary>
        private void SetPrintInterruptStrings()
        {
            ActionName = Resources.Localization.PrintOptionsLoc.Continue;
            CancelName = Resources.Localization.PrintOptionsLoc.CancelPrinting;
            Title = Resources.Localization.PrintOptionsLoc.PrintingInterruptedHeader;
            // These self-assignments leave both flags unchanged and raise no notification, since
            // both are plain auto-properties.
            InterruptsPrinting = InterruptsPrinting;
            NeedsFormFeed = NeedsFormFeed;

            // There is no default branch, so an issue not listed keeps the generic header and
            // buttons. It also keeps the previous severity, issue texts and watched status value.
            switch (PrintIssue)
            {
                #region Print  Issue Handling & String Setting

                //LidNotClosed
                case EPrintInterruptIssue.LidOpen:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.LidNotClosed;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.LidStatusDESC;
                    // Watching the opened-door state means any other door-status value reported
                    // afterwards starts the cartridge check.
                    _statusChangedItem = ECassetteDoorStatus.Opened;
                    NeedsFormFeed = true;
                    InterruptsPrinting = true;
                    break;

                //CartridgeMissing
                case EPrintInterruptIssue.CassetteMissing:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.CartridgeMissingTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.CartridgeMissingDESC;
                    // Watching the Absent presence state means an insertion report starts the
                    // cartridge check. The three cartridge-mismatch cases share this value.
                    _statusChangedItem = ECassettePresence.Absent;
                    IsRecommendedCassetteVisible = true;
                    InterruptsPrinting = true;
                    break;

                //CartridgeNotReadable
                case EPrintInterruptIssue.CassetteUnreadable:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.CartridgeNotReadableTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.CartridgeNotReadableDesc;
                    // The cartridge check runs as soon as the memory status reports anything other
                    // than UnknownError.
                    _statusChangedItem = ECassetteMemoryStatus.UnknownError;
                    NeedsFormFeed = true;
                    InterruptsPrinting = true;
                    break;

                // When the incompatible cartridge was inserted, but the one in print job is compatible
                case EPrintInterruptIssue.CassetteCompatible:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.CartridgeCompatibleTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.CartridgeCompatibleDESC;
                    _statusChangedItem = ECassettePresence.Absent;
                    IsRecommendedCassetteVisible = true;
                    NeedsFormFeed = true;
                    // The inserted cartridge differs from the job's but is compatible, so printing
                    // may continue while the recommended cassette is still shown.
                    CanPrint = true;
                    break;

                //Incompatible Cartridge
                case EPrintInterruptIssue.CassetteIncompatible:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.CartridgeIncompatibleTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.CartridgeIncompatibleDESC;
                    _statusChangedItem = ECassettePresence.Absent;
                    IsRecommendedCassetteVisible = true;
                    NeedsFormFeed = true;
                    InterruptsPrinting = true;
                    break;

                //LabelStatus
                case EPrintInterruptIssue.LabelStatus:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.LabelStatusTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.LabelStatusDESC;
                    // The informational cases (label status, all battery levels, undefined error,
                    // pause) clear the watched value and drop the cancel button. They offer a
                    // single Close or Continue-printing action with CanPrint set.
                    _statusChangedItem = null;
                    Title = Resources.Localization.PrintOptionsLoc.LabelStatusTitle;
                    ActionName = Resources.Localization.PrintOptionsLoc.Close;
                    CancelName = null;
                    CanPrint = true;
                    break;

                //EndOfTape
                case EPrintInterruptIssue.EndOfTape:
                    // End of tape is one of the Error-severity cases, along with critical and
                    // no-print battery levels and overheating. The rest are Caution.
                    Severity = EPrintInterruptSeverity.Error;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.EndTapTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.EndTapDESC;
                    _statusChangedItem = ELabelStatus.EndOfTape;
                    InterruptsPrinting = true;
                    break;

                //LowBatteryLevel
                case EPrintInterruptIssue.BatteryLevelLow:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.BatteryLevelLowTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.BatteryLevelLowDESC;
                    _statusChangedItem = null;
                    Title = Resources.Localization.PrintOptionsLoc.LowBatteryTitle;
                    ActionName = Resources.Localization.PrintOptionsLoc.Close;
                    CancelName = null;
                    CanPrint = true;
                    break;

                //CriticalBatteryLevel
                case EPrintInterruptIssue.BatteryLevelCritical:
                    Severity = EPrintInterruptSeverity.Error;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.BatteryLevelCriticalTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.BatteryLevelCriticalDESC;
                    _statusChangedItem = null;
                    Title = Resources.Localization.PrintOptionsLoc.LowBatteryTitle;
                    ActionName = Resources.Localization.PrintOptionsLoc.Close;
                    CancelName = null;
                    CanPrint = true;
                    break;

                //NoPrintNextLabelBatteryLevel
                case EPrintInterruptIssue.BatteryLevelNoPrint:
                    Severity = EPrintInterruptSeverity.Error;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.BatteryLevelNoPrintTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.BatteryLevelNoPrintDESC;
                    _statusChangedItem = null;
                    Title = Resources.Localization.PrintOptionsLoc.LowBatteryTitle;
                    ActionName = Resources.Localization.PrintOptionsLoc.Close;
                    CancelName = null;
                    CanPrint = true;
                    break;

                //CutterNoCutter
                case EPrintInterruptIssue.NoCutterFound:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.NoCutterFoundTtile;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.NoCutterFoundDESC;
                    // Resolution is detected when the cutter status moves away from
                    // CutterNotAvailable, which starts the cartridge check like the other watched
                    // cases.
                    _statusChangedItem = ECutterStatus.CutterNotAvailable;
                    InterruptsPrinting = true;
                    break;

                //Cutter Jam
                case EPrintInterruptIssue.CutterJam:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.CutterJamTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.CutterJamDESC;
                    _statusChangedItem = ECutterStatus.CutterStuck;
                    // The only case that shows the print-doc text; the PrintIssue setter clears it
                    // for every other issue.
                    ShowPrintDocText = true;
                    CanPrint = true;
                    InterruptsPrinting = true;
                    break;

                //TapeJam
                case EPrintInterruptIssue.LabelJam:
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.LabelJamTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.LabelJamDESC;
                    _statusChangedItem = ELabelStatus.LabelJam;
                    CanPrint = true;
                    InterruptsPrinting = true;
                    break;

                //Overheated
                case EPrintInterruptIssue.Overheated:
                    Severity = EPrintInterruptSeverity.Error;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.PrinterOverheatedTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.PrinterOverheatedDESC;
                    // The cartridge check starts when the print-head temperature leaves Overheat.
                    _statusChangedItem = EPrintHeadTemperature.Overheat;
                    NeedsFormFeed = true;
                    InterruptsPrinting = true;
                    break;

                //UndefinedPrinterError
                case EPrintInterruptIssue.UndefinedPrinterError:
                    Title = Resources.Localization.PrintOptionsLoc.Error;
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.PrintErrorTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.UndefinedPrinterErrorDESC;
                    ActionName = Resources.Localization.PrintOptionsLoc.Close;
                    _statusChangedItem = null;
                    CancelName = null;
                    CanPrint = true;
                    NeedsFormFeed = true;
                    // The only case that explicitly clears InterruptsPrinting; all others either
                    // set it to true or leave the earlier value.
                    InterruptsPrinting = false;
                    break;

                //PrintPaused
                case EPrintInterruptIssue.PrintPaused:
                    Title = Resources.Localization.PrintOptionsLoc.PrintingPausedHeader;
                    Severity = EPrintInterruptSeverity.Caution;
                    PrintIssueTitle = Resources.Localization.PrintOptionsLoc.PrintPausedTitle;
                    PrintIssueSolution = Resources.Localization.PrintOptionsLoc.PrintPausedDESC;
                    ActionName = Resources.Localization.PrintOptionsLoc.ContinuePrinting;
                    _statusChangedItem = null;
                    CancelName = null;
                    CanPrint = true;
                    break;

                    #endregion Print  Issue Handling & String Setting
            }
        }
    }
}
