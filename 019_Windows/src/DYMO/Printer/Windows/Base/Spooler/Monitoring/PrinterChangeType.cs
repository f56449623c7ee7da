namespace DYMO.Printer.Windows.Base.Spooler.Monitoring;

/// <summary>
/// What happened to an installed printer, as the spooler monitor reports it.
/// </summary>
public enum PrinterChangeType
{
    Added,
    Deleted,
    Renamed,
    DriverChanged,
    Connected,
    Disconnected,
}
