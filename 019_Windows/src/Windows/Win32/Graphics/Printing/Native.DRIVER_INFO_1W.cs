/*
 * Holds only a driver-name pointer. The text lives in native memory, so copy it out before that
 * memory is freed.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// DRIVER_INFO_1 structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/driver-info-1"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct DRIVER_INFO_1W
{
    internal PWSTR pName;
}
