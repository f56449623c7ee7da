namespace Windows.Win32.System.Com;

/// <summary>
/// Statistics of a stream or storage object, as filled by IStream.Stat.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/objidl/ns-objidl-statstg"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct STATSTG
{
    internal global::Windows.Win32.Foundation.PWSTR pwcsName;

    internal uint type;

    internal ulong cbSize;

    internal global::System.Runtime.InteropServices.ComTypes.FILETIME mtime;

    internal global::System.Runtime.InteropServices.ComTypes.FILETIME ctime;

    internal global::System.Runtime.InteropServices.ComTypes.FILETIME atime;

    internal uint grfMode;

    internal uint grfLocksSupported;

    internal global::System.Guid clsid;

    internal uint grfStateBits;

    internal uint reserved;
}

/// <summary>
/// Whether IStream.Stat returns the object's name (which the caller must then free).
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/wtypes/ne-wtypes-statflag"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum STATFLAG
{
    STATFLAG_DEFAULT = 0,
    STATFLAG_NONAME = 1,
    STATFLAG_NOOPEN = 2,
}
