/*
 * Selects one notification type and the fields to watch. pFields must point to Count ushort field
 * codes that stay valid for the registration call.
 */
namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// Specifies printer change notifications to monitor.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/printdocs/printer-notify-options-type"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PRINTER_NOTIFY_OPTIONS_TYPE
{
    internal ushort Type;
    /// <summary>
    /// The reserved members are kept zero.
    /// </summary>
    internal ushort Reserved0;
    internal uint Reserved1;
    internal uint Reserved2;
    internal uint Count;

    internal unsafe ushort* pFields;
}
