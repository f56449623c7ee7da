/*
 * Event data for a printer change notification, pairing the affected printer with the kind of
 * change; the constructor's status argument becomes ChangeType, and both values stay settable
 * afterwards.
 */
using System;
using DYMO.Printer.Windows.Base.SpoolerApi;

namespace DYMO.Printer.Windows.Base.Spooler.Monitoring;

public class PrinterChangeEventArgs : EventArgs
{
    public PrinterChangeEventArgs(InstalledPrinter printer, PrinterChangeType status)
    {
        Printer = printer;
        ChangeType = status;
    }

    public InstalledPrinter Printer { get; set; }
    public PrinterChangeType ChangeType { get; set; }
}
