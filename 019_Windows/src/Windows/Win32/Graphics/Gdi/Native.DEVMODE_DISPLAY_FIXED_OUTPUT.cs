/*
 * How a display shows a smaller mode on a fixed-resolution panel, stored in dmDisplayFixedOutput.
 * A zeroed field reads as DMDFO_DEFAULT.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// DEVMODE_DISPLAY_FIXED_OUTPUT enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-devmodea"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum DEVMODE_DISPLAY_FIXED_OUTPUT : uint
{
    DMDFO_DEFAULT = 0x00000000U,
    DMDFO_STRETCH = 0x00000001U,
    DMDFO_CENTER = 0x00000002U,
}
