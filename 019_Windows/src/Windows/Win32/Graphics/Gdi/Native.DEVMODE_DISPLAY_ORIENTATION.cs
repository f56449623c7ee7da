/*
 * Display rotation for dmDisplayOrientation in quarter turns. The value times 90 gives degrees,
 * e.g. DMDO_270 = 3 means 270 degrees.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// DEVMODE_DISPLAY_ORIENTATION enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-devmodea"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum DEVMODE_DISPLAY_ORIENTATION : uint
{
    DMDO_DEFAULT = 0x00000000U,
    DMDO_90 = 0x00000001U,
    DMDO_180 = 0x00000002U,
    DMDO_270 = 0x00000003U,
}
