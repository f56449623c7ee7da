/*
 * How a file-open call treats an existing or missing file, e.g. CREATE_NEW fails if the file
 * exists, while OPEN_ALWAYS creates it when missing. Zero is not a member.
 */
namespace Windows.Win32.Storage.FileSystem;

/// <summary>
/// CreateFile* dwCreationDisposition parameter.
/// </summary>
/// <See href="https://docs.microsoft.com/windows/win32/fileio/creating-and-opening-files"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum FILE_CREATION_DISPOSITION : uint
{
    CREATE_NEW = 1,
    CREATE_ALWAYS = 2,
    OPEN_EXISTING = 3,
    OPEN_ALWAYS = 4,
    TRUNCATE_EXISTING = 5,
}
