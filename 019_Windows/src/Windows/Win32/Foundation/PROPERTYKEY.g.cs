namespace Windows.Win32.Foundation;

/// <summary>A property key; laid out exactly as DEVPROPKEY.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/wtypes/ns-wtypes-propertykey"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PROPERTYKEY
{
    internal global::System.Guid fmtid;

    internal uint pid;
}
