/*
 * Duplex setting for dmDuplex, 16 bits wide like the native field. Values start at 1, so zero is
 * not a named member.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// DEVMODE_DUPLEX enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-devmodea"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum DEVMODE_DUPLEX : short
{
    DMDUP_SIMPLEX = 1,
    DMDUP_VERTICAL = 2,
    DMDUP_HORIZONTAL = 3,
}
