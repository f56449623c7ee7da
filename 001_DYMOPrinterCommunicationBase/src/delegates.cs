namespace DYMO.Printer.Communication.Base
{
    public delegate void PrinterStatusChangedHandler(object sender, PrinterStatusEventArgs e);
    public delegate void PrintInterruptHandler(object sender, PrintInterruptEventArgs e);
}
