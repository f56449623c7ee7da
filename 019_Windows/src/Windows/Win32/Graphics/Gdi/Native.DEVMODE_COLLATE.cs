/*
 * Collation choice for dmCollate. It is short-backed to match the 16-bit native field, with 0
 * meaning off and 1 meaning on.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// DEVMODE_COLLATE enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-devmodea"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum DEVMODE_COLLATE : short
{
    DMCOLLATE_FALSE = 0,
    DMCOLLATE_TRUE = 1,
}
