namespace DYMO.Printer.Windows.Base.SpoolerApi;

/// <summary>
/// Whether a printer notification entry is about the printer or one of its jobs (PRINTER_NOTIFY_TYPE, JOB_NOTIFY_TYPE).
/// </summary>
public enum NotifyType : ushort
{
    Printer = 0,
    Job = 1,
}
