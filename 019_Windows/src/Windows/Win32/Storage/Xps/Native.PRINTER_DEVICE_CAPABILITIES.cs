/*
 * Gives each DC_* code a 16-bit value from 1 through 18 with no gaps; the enum has no Flags
 * attribute, so a code stands alone rather than being combined with others.
 */
namespace Windows.Win32.Storage.Xps;

/// <summary>
/// The capability DeviceCapabilities reports (DC_*).
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/wingdi/nf-wingdi-devicecapabilitiesw"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum PRINTER_DEVICE_CAPABILITIES : ushort
{
    /// <summary>
    /// Numbering starts at 1, so a zero-initialized value of this type matches no named member.
    /// </summary>
    DC_FIELDS = 1,
    DC_PAPERS = 2,
    DC_PAPERSIZE = 3,
    DC_MINEXTENT = 4,
    DC_MAXEXTENT = 5,
    DC_BINS = 6,
    DC_DUPLEX = 7,
    DC_SIZE = 8,
    DC_EXTRA = 9,
    DC_VERSION = 10,
    DC_DRIVER = 11,
    DC_BINNAMES = 12,
    DC_ENUMRESOLUTIONS = 13,
    DC_FILEDEPENDENCIES = 14,
    DC_TRUETYPE = 15,
    DC_PAPERNAMES = 16,
    DC_ORIENTATION = 17,
    DC_COPIES = 18,
}
