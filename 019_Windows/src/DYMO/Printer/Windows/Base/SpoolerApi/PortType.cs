namespace DYMO.Printer.Windows.Base.SpoolerApi;

/// <summary>
/// What a printer port supports (PORT_TYPE_*); a port may carry several.
/// </summary>
[Flags]
public enum PortType : uint
{
    None = 0,
    Write = 0x0001,
    Read = 0x0002,
    Redirected = 0x0004,
    NetAttached = 0x0008,
}
