namespace Windows.Win32.Storage.Xps;

/// <summary>
/// The input and output file names and other information used by StartDoc.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/wingdi/ns-wingdi-docinfow"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct DOCINFOW
{
    internal int cbSize;

    internal global::Windows.Win32.Foundation.PCWSTR lpszDocName;

    internal global::Windows.Win32.Foundation.PCWSTR lpszOutput;

    internal global::Windows.Win32.Foundation.PCWSTR lpszDatatype;

    internal uint fwType;
}
