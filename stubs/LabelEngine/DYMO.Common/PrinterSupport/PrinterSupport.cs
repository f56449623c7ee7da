// Stand-in for the maker's label engine (DYMO.Common.PrinterSupport): installed printers and the
// spooler monitor's events. The monitor itself is the printer-device layer's (DYMO.Managed).
using System;

namespace DYMO.Common.PrinterSupport
{
    /// <summary>A printer installed in the print spooler: its queue name and its driver's name.</summary>
    public class InstalledPrinter
    {
        public InstalledPrinter(string name, string driverName)
        {
            Name = name;
            DriverName = driverName;
        }

        public string Name { get; private set; }
        public string DriverName { get; private set; }

        public override bool Equals(object obj) { return obj is InstalledPrinter p && p.Name == Name && p.DriverName == DriverName; }
        public override int GetHashCode() { return (Name ?? string.Empty).GetHashCode(); }
        public override string ToString() { return Name + " (" + DriverName + ")"; }
    }

    public class SpoolerStatusEventArgs : EventArgs
    {
        public SpoolerStatusEventArgs(InstalledPrinter printer, EPrinterStatusChanged status)
        {
            Printer = printer;
            Status = status;
        }

        public InstalledPrinter Printer { get; private set; }
        public EPrinterStatusChanged Status { get; private set; }
    }

    public delegate void SpoolerStatusChangedHandler(object sender, SpoolerStatusEventArgs args);
}

namespace DYMO.Common.PrinterSupport.Interfaces
{
    /// <summary>Watches the print spooler and tells when printers are added, changed, renamed or deleted.</summary>
    public interface ISpoolerMonitorGateway : IDisposable
    {
        event SpoolerStatusChangedHandler OnSpoolerStatusChanged;
        bool Start();
        bool Stop();
        /// <summary>Also watches this printer's own status (jobs printed, online/offline).</summary>
        void AddPrinterMonitor(InstalledPrinter printer);
    }
}
