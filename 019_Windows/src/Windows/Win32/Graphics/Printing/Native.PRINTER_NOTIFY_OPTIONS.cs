namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// Specifies a set of notification indicators for jobs or changes to a printer.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/printdocs/printer-notify-options"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PRINTER_NOTIFY_OPTIONS
{
    internal uint Version;
    internal uint Flags;
    internal uint Count;

    internal unsafe PRINTER_NOTIFY_OPTIONS_TYPE* pTypes;
}
