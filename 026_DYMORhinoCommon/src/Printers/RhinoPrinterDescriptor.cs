/*
 * Describes a tape printer for display: a fixed printer icon, a status icon chosen by connection
 * state, a charging flag read from the printer's communication library, and a sort index. The
 * constructor passes the printer to Initialize and subscribes PrinterChanged to the changed,
 * pre-connected and disconnected events. When an event's printer has the expected driver name,
 * UpdateBatteryStatus passes the four status property names to OnPropertyChanged.
 */
using System;
using System.Reflection;

using System.Windows.Media.Imaging;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Printers
{
    public class RhinoPrinterDescriptor : BasePrinterDescriptor
    {
        private const string RHINO6000 = @"/Resources/Images/rhino6000.png";
        private const string PRINTER_CONNECTED_ICON = @"/Resources/Images/icon_USBconnectedPrinter.png";

        public RhinoPrinterDescriptor(IGenericPrinter<IConsumable> printer)
            : base()
        {
            Initialize(printer);

            EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(PrinterChanged, EDYMOEventType.Standard);
            EventAggregator.GetEvent<PrePrinterConnectedEvent>().Subscribe(PrinterChanged, EDYMOEventType.Standard);
            EventAggregator.GetEvent<PrinterDisconnectedEvent>().Subscribe(PrinterChanged, EDYMOEventType.Standard);
        }

        public override BitmapImage PrinterIcon
        {
            get
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = GetUriSource(RHINO6000);
                bi.EndInit();
                return bi;
            }
        }

        /// <summary>
        /// The sort index is fixed at 2, which RollPrinterDescriptor also uses;
        /// XTLPrinterDescriptor returns 1 or 3.
        /// </summary>
        public override int PrinterIndex => 2;

        /// <summary>
        /// This returns NoPowerSupply when the printer does not implement IPrinterCommunication or
        /// has no communication library, so it does not dereference a missing library.
        /// </summary>
        private EChargingStatus ChargingStatus
        {
            get
            {
                EChargingStatus chargingStatus = EChargingStatus.NoPowerSupply;

                if ((this.Printer as IPrinterCommunication)?.CommunicationLibrary != null)
                {
                    chargingStatus = (this.Printer as IPrinterCommunication).CommunicationLibrary.ChargingStatus;
                }

                return chargingStatus;
            }
        }

        /// <summary>
        /// A disconnected printer reports false without reading ChargingStatus.
        /// </summary>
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
        /// Each read builds a new BitmapImage, with UriSource set between BeginInit and EndInit. A
        /// connected printer gets the USB icon and any other printer gets the disconnected image.
        /// </summary>
        public System.Windows.Media.ImageSource BatteryStatusIcon
        {
            get
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = GetUriSource(IsConnected ? PRINTER_CONNECTED_ICON : "/Resources/Images/StatusDisconnected.png");
                bi.EndInit();

                return bi;
            }
        }

        public void UpdateBatteryStatus()
        {
            OnPropertyChanged(nameof(BatteryStatusIcon));
            OnPropertyChanged(nameof(IsCharging));
            OnPropertyChanged(nameof(IsConnected));
            OnPropertyChanged(nameof(PrinterConnected));
        }

        /// <summary>
        /// Only the driver name is compared, so any printer with this driver name triggers a
        /// refresh, not only this descriptor's own printer.
        /// </summary>
        private void PrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            if (printer.DriverName == "RHINO 6000")
            {
                UpdateBatteryStatus();
            }
        }
    }
}
