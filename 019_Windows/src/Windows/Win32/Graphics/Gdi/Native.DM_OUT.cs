namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// The fMode bits of DocumentProperties that say where the DEVMODE goes.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/documentproperties"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum DM_OUT : uint
{
    DM_OUT_DEFAULT = 1U,
    DM_OUT_BUFFER = 2U,
}
