namespace Windows.Win32.Foundation;

/// <summary>Win32 error codes, as read from GetLastError (only those the library tests).</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum WIN32_ERROR : uint
{
    ERROR_SUCCESS = 0U,
    ERROR_INSUFFICIENT_BUFFER = 122U,
}
