namespace DYMO.Printer.Windows.Base.SpoolerApi;

/// <summary>
/// What a printer change notification reports as changed (PRINTER_CHANGE_*); the group values are the ORs of their members.
/// </summary>
[Flags]
public enum PrinterChange : uint
{
    None = 0,
    AddPrinter = 0x00000001,
    SetPrinter = 0x00000002,
    DeletePrinter = 0x00000004,
    FailedConnectionPrinter = 0x00000008,
    Printer = 0x000000FF,
    AddJob = 0x00000100,
    SetJob = 0x00000200,
    DeleteJob = 0x00000400,
    WriteJob = 0x00000800,
    Job = 0x0000FF00,
    AddForm = 0x00010000,
    SetForm = 0x00020000,
    DeleteForm = 0x00040000,
    Form = 0x00070000,
    AddPort = 0x00100000,
    ConfigurePort = 0x00200000,
    DeletePort = 0x00400000,
    Port = 0x00700000,
    AddPrintProcessor = 0x01000000,
    DeletePrintProcessor = 0x04000000,
    PrintProcessor = 0x07000000,
    Server = 0x08000000,
    AddPrinterDriver = 0x10000000,
    SetPrinterDriver = 0x20000000,
    DeletePrinterDriver = 0x40000000,
    PrinterDriver = 0x70000000,
    Timeout = 0x80000000,
    All = 0x7F77FFFF,
}
