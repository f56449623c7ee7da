/*
 * Describes a print port: port and monitor names, a description, and a port-type bit mask in
 * fPortType. Reserved stays zero.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// PORT_INFO_2 structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/port-info-2"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PORT_INFO_2W
{
    internal PWSTR pPortName;
    internal PWSTR pMonitorName;
    internal PWSTR pDescription;
    internal uint fPortType;
    internal uint Reserved;
}
