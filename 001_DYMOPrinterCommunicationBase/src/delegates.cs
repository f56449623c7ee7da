/*
 * Declares the handler signatures for status-change, print-interrupt and library progress events,
 * each taking sender and arguments.
 */
namespace DYMO.Printer.Communication.Base.Events
{
    public delegate void PrinterStatusChangedHandler(object sender, PrinterStatusEventArgs e);
    public delegate void PrintInterruptHandler(object sender, PrintInterruptEventArgs e);
    public delegate void RhinoComLibraryProgressChangedHandler(object sender, System.ComponentModel.ProgressChangedEventArgs e);
}
