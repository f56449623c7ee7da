/*
 * Shows the current printer's used and free storage in KB and as MB text, read live from the
 * printer's communication library on each property read. Refresh only raises change notices for
 * all five values. It runs on each printer-changed or printer-memory-changed event.
 */
using System;
using System.Globalization;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public class PrinterSpaceViewModel : BaseViewModel
    {
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        public PrinterSpaceViewModel()
        {
            _eventAggregator.Value.GetEvent<PrinterChangedEvent>().Subscribe(p => Refresh());
            _eventAggregator.Value.GetEvent<PrinterMemoryChangedEvent>().Subscribe(t => Refresh());
        }

        private IPrinterCommunicationAdapter Library => (_printerService.Value.CurrentPrinter as IPrinterCommunication)?.CommunicationLibrary;

        /// <summary>
        /// A non-null Library also means CurrentPrinter is set, so IsConnected is read only then.
        /// </summary>
        public bool IsAvailable => Library != null && _printerService.Value.CurrentPrinter.IsConnected;

        /// <summary>
        /// Without a connected printer both sizes read 0, shown as "0.0".
        /// </summary>
        public UInt64 UsedSpaceKB => IsAvailable ? Library.UsedSpaceKB : 0;

        public UInt64 FreeSpaceKB => IsAvailable ? Library.FreeSpaceKB : 0;

        public string UsedSpaceMB => ToMB(UsedSpaceKB);

        public string FreeSpaceMB => ToMB(FreeSpaceKB);

        private static string ToMB(UInt64 kb)
        {
            // Divides by 1024 and rounds to one decimal in the user's culture. For example, 1536
            // KB gives "1.5" (or "1,5" where a comma is the decimal separator), and 1000 KB gives
            // "1.0".
            return (kb / 1024d).ToString("0.0", CultureInfo.CurrentCulture);
        }

        public void Refresh()
        {
            OnPropertyChanged(nameof(IsAvailable));
            OnPropertyChanged(nameof(UsedSpaceKB));
            OnPropertyChanged(nameof(FreeSpaceKB));
            OnPropertyChanged(nameof(UsedSpaceMB));
            OnPropertyChanged(nameof(FreeSpaceMB));
        }
    }
}
