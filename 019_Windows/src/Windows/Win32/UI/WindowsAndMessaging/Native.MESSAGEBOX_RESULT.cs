namespace Windows.Win32.UI.WindowsAndMessaging;

/// <summary>
/// Dialog results; DocumentProperties returns IDOK when it filled the output DEVMODE.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/winuser/nf-winuser-messagebox"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum MESSAGEBOX_RESULT
{
    IDOK = 1,
    IDCANCEL = 2,
    IDABORT = 3,
    IDRETRY = 4,
    IDIGNORE = 5,
    IDYES = 6,
    IDNO = 7,
}
