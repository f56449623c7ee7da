/*
 * Defaults handed to the printer-open call: data type, an optional device mode and the requested
 * access rights. Null pointers leave the printer's own defaults in place.
 */
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// PRINTER_DEFAULTS structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/printer-defaults"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PRINTER_DEFAULTSW
{
    internal PWSTR pDatatype;

    internal unsafe DEVMODEW* pDevMode;
    internal PRINTER_ACCESS_RIGHTS DesiredAccess;
}
