namespace Windows.Win32.Foundation;

/// <summary>A device property key: the property set (fmtid) and the property within it (pid).</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/devpropdef/ns-devpropdef-devpropkey"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct DEVPROPKEY
{
    internal global::System.Guid fmtid;

    internal uint pid;
}
