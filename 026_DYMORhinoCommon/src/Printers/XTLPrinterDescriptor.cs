/*
 * Describes a printer for display together with its battery state: a model-specific icon, a sort
 * index, error and charging flags, and a battery icon whose file name is built from charge level
 * and external power. Each value is read on demand from the printer's communication library. A
 * private IsSelected flag controls four device-status subscriptions, which are added when it turns
 * true and removed when it turns false. The connection handlers and the status handlers call
 * UpdateBatteryStatus.
 */
using System.Windows.Media.Imaging;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Common;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.CrossPlatform.Services.ServiceImplementations.LoggerService;
using System.Windows.Media;

namespace DYMO.Rhino.Common.Printers
{
    public class XTLPrinterDescriptor : BasePrinterDescriptor, IXTLPrinterDescriptor
    {
        private const string MADMAX_ICON = @"/Resources/Images/printerIcon_MM.png";
        private const string OPTIMUSPRIME_ICON = @"/Resources/Images/printerIcon_OP.png";
        private const string RHINO_ICON = @"/Resources/Images/rhino6000.png";
        private const string OFFICEPRINTER_ICON = @"/Resources/Images/printer.ico";

        /// <summary>
        /// These hold the tickets returned by Subscribe, so that ManageEventSubscriptions can pass
        /// the same objects to Unsubscribe when the printer is deselected.
        /// </summary>
        private object _insertedCassetteChangedEventTicket;
        private object _batteryChargedPercentageChangedEventTicket;
        private object _chargingStatusChangedEventTicket;
        private object _externalPowerSupplyStatusChangedEventTicket;

        private const string STATUS_BATTERYERROR_ICON = @"/Resources/Images/StatusBatteryError.png";
        private const string STATUS_HIGH_CHARGE_ICON = @"/Resources/Images/StatusBatteryHigh";
        private const string STATUS_MEDIUM_CHARGE_ICON = @"/Resources/Images/StatusBatteryMedium";
        private const string STATUS_LOW_CHARGE_ICON = @"/Resources/Images/StatusBatteryLow";
        private const string STATUS_CRITICALLYLOW_CHARGE_ICON = @"/Resources/Images/StatusBatteryCriticallyLow";
        private const string STATUS_ZERO_CHARGE_ICON = @"/Resources/Images/StatusBatteryZero";
        private const string STATUS_CHARGING = "_charging";
        private const string STATUS_PNG_EXT = ".png";

        /// <summary>
        /// This backing field is written only by the IsSelected setter, which keeps it in step with
        /// the subscriptions.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Setting IsSelected to false equals the field default, so the setter returns early and
        /// nothing is subscribed. The status subscriptions start only if the communication library
        /// reports this printer as the selected one.
        /// </summary>
        public XTLPrinterDescriptor(IGenericPrinter<IConsumable> printer): base()
        {
            Initialize(printer);
            IsSelected = false;

            if (Printer is IPrinterCommunication)
            {
                // If lib is null, the printer stays unselected.
                var lib = CommEnabledPrinter.CommunicationLibrary;

                IsSelected = lib?.IsSelectedPrinter ?? false;
            }

            // No tickets are kept for these three subscriptions, so nothing in this class ever
            // unsubscribes them.
            EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(PrinterChanged, EDYMOEventType.Standard);
            EventAggregator.GetEvent<PrinterDisconnectedEvent>().Subscribe(PrinterDisconnectedStatusChangedEvent, EDYMOEventType.Standard);
            EventAggregator.GetEvent<PrinterConnectedEvent>().Subscribe(PrinterConnectedStatusChangedEvent, EDYMOEventType.Standard);
        }

        /// <summary>
        /// Selection follows PrinterChanged: the event's printer equal to this Printer selects it,
        /// and any other printer deselects it.
        /// </summary>
        private void PrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            IsSelected = Printer.Equals(printer);
        }

        /// <summary>
        /// This is called only after IsSelected has actually changed, so calls alternate between
        /// the two branches. true subscribes all four status events and stores their tickets, and
        /// false unsubscribes them with the stored tickets. The first call is always a subscribe,
        /// so an unsubscribe always has tickets from an earlier subscribe.
        /// </summary>
        private void ManageEventSubscriptions()
        {
            if (!IsSelected)
            {
                EventAggregator.GetEvent<InsertedCassetteChangedEvent>().Unsubscribe(_insertedCassetteChangedEventTicket);
                EventAggregator.GetEvent<BatteryChargedPercentageChangedEvent>().Unsubscribe(_batteryChargedPercentageChangedEventTicket);
                EventAggregator.GetEvent<ChargingStatusChangedEvent>().Unsubscribe(_chargingStatusChangedEventTicket);
                EventAggregator.GetEvent<ExternalPowerSupplyStatusChangedEvent>().Unsubscribe(_externalPowerSupplyStatusChangedEventTicket);

                return;
            }

            _insertedCassetteChangedEventTicket = EventAggregator.GetEvent<InsertedCassetteChangedEvent>().Subscribe(HandleInsertedCassetteChangedEvent, EDYMOEventType.Standard);
            _batteryChargedPercentageChangedEventTicket = EventAggregator.GetEvent<BatteryChargedPercentageChangedEvent>().Subscribe(HandleBatteryChargedPercentageEvent, EDYMOEventType.Standard);
            _chargingStatusChangedEventTicket = EventAggregator.GetEvent<ChargingStatusChangedEvent>().Subscribe(HandleChargingStatusChangedEvent, EDYMOEventType.Standard);
            _externalPowerSupplyStatusChangedEventTicket = EventAggregator.GetEvent<ExternalPowerSupplyStatusChangedEvent>().Subscribe(HandleExternalPowerStatusChangedEvent, EDYMOEventType.Standard);
        }

        /// <summary>
        /// The equality check keeps repeated writes of the same value from subscribing twice.
        /// </summary>
        private bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if (value == _isSelected)
                {
                    return;
                }

                _isSelected = value;
                ManageEventSubscriptions();
            }
        }

        /// <summary>
        /// The printer argument is not checked, so a connection change on any printer refreshes
        /// this descriptor.
        /// </summary>
        private void PrinterDisconnectedStatusChangedEvent(IGenericPrinter<IConsumable> printer)
        {
            UpdateBatteryStatus();
        }

        private void PrinterConnectedStatusChangedEvent(IGenericPrinter<IConsumable> printer)
        {
            UpdateBatteryStatus();
        }

        /// <summary>
        /// The four status handlers ignore their payloads and only trigger a refresh; the
        /// properties read current values from the communication library.
        /// </summary>
        private void HandleInsertedCassetteChangedEvent(DZConsumable cassette)
        {
            UpdateBatteryStatus();
        }

        private void HandleBatteryChargedPercentageEvent(int percentage)
        {
            UpdateBatteryStatus();
        }

        private void HandleChargingStatusChangedEvent(EChargingStatus status)
        {
            UpdateBatteryStatus();
        }

        private void HandleExternalPowerStatusChangedEvent(EExternalPowerSupplyStatus status)
        {
            UpdateBatteryStatus();
        }

        /// <summary>
        /// This is null when the printer lacks communication support, and only the constructor uses
        /// it.
        /// </summary>
        private IPrinterCommunication CommEnabledPrinter => Printer as IPrinterCommunication;

        /// <summary>
        /// This getter and the three that follow share one fallback: with no communication library
        /// they return NoPowerSupply, NoPowerSupply, None or NoSupply instead of querying the
        /// device.
        /// </summary>
        private EChargingStatus ChargingStatus
        {
            get
            {
                EChargingStatus chargingStatus = EChargingStatus.NoPowerSupply;

                if ((Printer as IPrinterCommunication)?.CommunicationLibrary != null)
                {
                    chargingStatus = (Printer as IPrinterCommunication).CommunicationLibrary.ChargingStatus;
                }

                return chargingStatus;
            }
        }

        private EBatteryStatus BatteryStatus
        {
            get
            {
                EBatteryStatus batteryStatus = EBatteryStatus.NoPowerSupply;

                if ((Printer as IPrinterCommunication)?.CommunicationLibrary != null)
                {
                    batteryStatus = (Printer as IPrinterCommunication).CommunicationLibrary.BatteryStatus;
                }

                return batteryStatus;
            }
        }

        /// <summary>
        /// The None fallback, like any level other than the four named ones, selects the
        /// zero-charge icon in GetBatteryChargeIcon.
        /// </summary>
        private EBatteryChargedLevel BatteryChargedLevel
        {
            get
            {
                EBatteryChargedLevel batteryChargedLevel = EBatteryChargedLevel.None;

                if ((Printer as IPrinterCommunication)?.CommunicationLibrary != null)
                {
                    batteryChargedLevel = (Printer as IPrinterCommunication).CommunicationLibrary.BatteryChargedLevel;
                }

                return batteryChargedLevel;
            }
        }

        /// <summary>
        /// Only the Connected status adds the charging suffix to the battery icon name.
        /// </summary>
        private EExternalPowerSupplyStatus ExternalPowerSupplyStatus
        {
            get
            {
                EExternalPowerSupplyStatus externalPowerSupplyStatus = EExternalPowerSupplyStatus.NoSupply;

                if ((Printer as IPrinterCommunication)?.CommunicationLibrary != null)
                {
                    externalPowerSupplyStatus = (Printer as IPrinterCommunication).CommunicationLibrary.ExternalPowerStatus;
                }

                return externalPowerSupplyStatus;
            }
        }

        /// <summary>
        /// A disconnected printer never reports an error. A connected one reports an error for
        /// abnormal or too-hot charging, or for a failed or abnormal battery.
        /// </summary>
        public bool HasBatteryError
        {
            get
            {
                bool hasBatteryError = false;

                if (IsConnected)
                {
                    EChargingStatus chargingStatus = ChargingStatus;
                    EBatteryStatus batteryStatus = BatteryStatus;

                    hasBatteryError = (chargingStatus == EChargingStatus.AbnormalCharging) || 
                                      (batteryStatus == EBatteryStatus.BatteryFail) ||
                                      (batteryStatus == EBatteryStatus.Abnormal) ||
                                      (chargingStatus == EChargingStatus.TooHotChargingStop);
                }

                return hasBatteryError;
            }
        }

        public bool IsCharging
        {
            get
            {
                bool isCharging = false;

                if (IsConnected)
                {
                    isCharging = (ChargingStatus == EChargingStatus.Charging);
                }

                return isCharging;
            }
        }
        /// <summary>
        /// The icon is chosen in this order: disconnected image first, then the battery-error
        /// image, then the charge-level image. E.g. a connected printer with no error, Medium level
        /// and external power Connected gets /Resources/Images/StatusBatteryMedium_charging.png.
        /// </summary>
        public System.Windows.Media.ImageSource BatteryStatusIcon
        {
            get
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();

                bi.UriSource = !IsConnected ? GetUriSource("/Resources/Images/StatusDisconnected.png") :
                                HasBatteryError ? GetUriSource(STATUS_BATTERYERROR_ICON) :
                                GetUriSource(GetBatteryChargeIcon());

                bi.EndInit();

                return bi;
            }
        }

        /// <summary>
        /// The first matching case wins, so a printer that implements several of these interfaces
        /// gets the icon of the earliest case.
        /// </summary>
        public override BitmapImage PrinterIcon
        {
            get
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();

                switch (Printer)
                {
                    case IXTLPrinterWithCommLib _:
                        // An exact match on the model name gets the first icon, and every other
                        // printer of this type gets the second.
                        bi.UriSource = GetUriSource(Printer.PrinterModel == "DYMO XTL 300" ? MADMAX_ICON : OPTIMUSPRIME_ICON);
                        break;
                    case ISheetPrinter _:
                        bi.UriSource = GetUriSource(OFFICEPRINTER_ICON);
                        break;
                    case IRhinoPrinter _:
                        bi.UriSource = GetUriSource(RHINO_ICON);
                        break;
                }

                bi.EndInit();
                return bi;
            }
        }

        /// <summary>
        /// Printers implementing IXTLPrinterWithCommLib get index 1 and all others get 3.
        /// </summary>
        public override int PrinterIndex => Printer is IXTLPrinterWithCommLib ? 1 : 3;
        /// <summary>
        /// All handlers except PrinterChanged call this, and outside code may call it too; it
        /// passes the five status-dependent property names to OnPropertyChanged.
        /// </summary>
        public void UpdateBatteryStatus()
        {
            OnPropertyChanged(nameof(BatteryStatusIcon));
            OnPropertyChanged(nameof(IsCharging));
            OnPropertyChanged(nameof(IsConnected));
            OnPropertyChanged(nameof(HasBatteryError));
            OnPropertyChanged(nameof(PrinterConnected));
        }

        /// <summary>
        /// The path is built in three parts: a base path chosen by charge level, then "_charging"
        /// if external power is Connected, then ".png". E.g. Low without external power gives
        /// /Resources/Images/StatusBatteryLow.png, and None gives the zero-charge path.
        /// </summary>
        private string GetBatteryChargeIcon()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            switch (BatteryChargedLevel)
            {
                case EBatteryChargedLevel.Full:
                    sb.Append(STATUS_HIGH_CHARGE_ICON);
                    break;
                case EBatteryChargedLevel.Medium:
                    sb.Append(STATUS_MEDIUM_CHARGE_ICON);
                    break;
                case EBatteryChargedLevel.Low:
                    sb.Append(STATUS_LOW_CHARGE_ICON);
                    break;
                case EBatteryChargedLevel.CriticallyLow:
                    sb.Append(STATUS_CRITICALLYLOW_CHARGE_ICON);
                    break;
                default:
                    sb.Append(STATUS_ZERO_CHARGE_ICON);
                    break;
            }
            if (ExternalPowerSupplyStatus.Equals(EExternalPowerSupplyStatus.Connected))
            {
                sb.Append(STATUS_CHARGING);
            }
            sb.Append(STATUS_PNG_EXT);
            return sb.ToString();
        }
    }
}
