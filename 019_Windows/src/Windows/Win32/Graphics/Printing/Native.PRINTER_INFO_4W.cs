/*
 * Minimal printer entry with name, server name and attribute bits. pServerName is null for a local
 * printer.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// PRINTER_INFO_4 structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/printer-info-4"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PRINTER_INFO_4W
{
    internal PWSTR pPrinterName;
    internal PWSTR pServerName;
    internal uint Attributes;
}
