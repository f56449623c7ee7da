namespace Windows.Win32.Storage.FileSystem;

/// <summary>
/// How a file or device opened by CreateFile may be shared with other opens.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/fileapi/nf-fileapi-createfilew"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum FILE_SHARE_MODE : uint
{
    FILE_SHARE_NONE = 0x00000000,
    FILE_SHARE_READ = 0x00000001,
    FILE_SHARE_WRITE = 0x00000002,
    FILE_SHARE_DELETE = 0x00000004,
}
