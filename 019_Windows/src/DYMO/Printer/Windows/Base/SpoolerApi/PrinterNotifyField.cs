/*
 * Names the printer fields a spooler notification entry can carry, numbered 0 through 28 with no
 * gaps, so a raw ushort field code converts to this enum by a plain cast.
 */
namespace DYMO.Printer.Windows.Base.SpoolerApi;

/// <summary>
/// The printer field a notification entry carries (PRINTER_NOTIFY_FIELD_*).
/// </summary>
public enum PrinterNotifyField : ushort
{
    /// <summary>
    /// A code above 28 still casts without error but matches no named member.
    /// </summary>
    ServerName = 0,
    PrinterName = 1,
    ShareName = 2,
    PortName = 3,
    DriverName = 4,
    Comment = 5,
    Location = 6,
    DevMode = 7,
    SeparatorFile = 8,
    PrintProcessor = 9,
    Parameters = 10,
    DataType = 11,
    SecurityDescriptor = 12,
    Attributes = 13,
    Priority = 14,
    DefaultPriority = 15,
    StartTime = 16,
    UntilTime = 17,
    Status = 18,
    StatusString = 19,
    CJobs = 20,
    AveragePpm = 21,
    TotalPages = 22,
    PagesPrinted = 23,
    TotalBytes = 24,
    BytesPrinted = 25,
    ObjectGuid = 26,
    FriendlyName = 27,
    BranchOfficePrinting = 28,
}
