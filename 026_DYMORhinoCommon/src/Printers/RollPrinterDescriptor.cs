/*
 * Describes a roll printer for display: two header lines built from the printer's names with a
 * prefix literal removed, one fixed icon, and sort index 2. After Initialize, it subscribes to the
 * connected and disconnected events. Either event, for any printer, passes PrinterConnected to
 * OnPropertyChanged.
 */
using System;
using System.Reflection;

using System.Windows.Media.Imaging;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Printers
{
    public class RollPrinterDescriptor : BasePrinterDescriptor, IRollPrinterDescriptor
    {
        private const string ROLLPRINTER_ICON = @"/Resources/Images/printer_4XL.png";

        public RollPrinterDescriptor(IGenericPrinter<IConsumable> printer)
            : base()
        {
            Initialize(printer);

            EventAggregator.GetEvent<PrinterDisconnectedEvent>().Subscribe(PrinterDisconnectedStatusChangedEvent, EDYMOEventType.Standard);
            EventAggregator.GetEvent<PrinterConnectedEvent>().Subscribe(PrinterConnectedStatusChangedEvent, EDYMOEventType.Standard);
        }
        /// <summary>
        /// An uninstalled printer uses DisplayName and an installed one uses PrinterName. Replace
        /// removes every occurrence of the prefix literal, not only a leading one.
        /// </summary>
        public override string PrinterHeaderFirstLine
        {
            get
            {
                if (!IsInstalled)
                {
                    return Printer.DisplayName.Replace("DYMO ", "");
                }
                else
                {
                    return Printer.PrinterName.Replace("DYMO ", "");
                }
            }
        }

        /// <summary>
        /// The second line always uses DisplayName, so it repeats the first line for an uninstalled
        /// printer and can differ from it for an installed one.
        /// </summary>
        public override string PrinterHeaderSecondLine => Printer.DisplayName.Replace("DYMO ", "");

        public override BitmapImage PrinterIcon
        {
            get
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();

                if (Printer.PrinterModel == "DYMO LabelWriter 4XL")
                {
                    bi.UriSource = GetUriSource(ROLLPRINTER_ICON);
                }
                else
                {
                    bi.UriSource = GetUriSource(ROLLPRINTER_ICON);
                }
                bi.EndInit();
                return bi;
            }
        }

        public override int PrinterIndex => 2;

        /// <summary>
        /// The printer argument is not inspected, so a connection change on any printer re-notifies
        /// PrinterConnected here.
        /// </summary>
        private void PrinterDisconnectedStatusChangedEvent(IGenericPrinter<IConsumable> printer)
        {
            OnPropertyChanged("PrinterConnected");
        }

        private void PrinterConnectedStatusChangedEvent(IGenericPrinter<IConsumable> printer)
        {
            OnPropertyChanged("PrinterConnected");
        }
    }
}
