namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// The notification data returned by FindNextPrinterChangeNotification: a header and Count entries.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/printer-notify-info"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PRINTER_NOTIFY_INFO
{
    internal uint Version;

    internal uint Flags;

    internal uint Count;

    internal global::Windows.Win32.VariableLengthInlineArray<PRINTER_NOTIFY_INFO_DATA> aData;
}
