/*
 * How a printer driver handles TrueType fonts, stored in the 16-bit dmTTOption field. The four
 * members run consecutively from 1.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// DEVMODE_TRUETYPE_OPTION enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-devmodea"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum DEVMODE_TRUETYPE_OPTION : short
{
    DMTT_BITMAP = 1,
    DMTT_DOWNLOAD = 2,
    DMTT_SUBDEV = 3,
    DMTT_DOWNLOAD_OUTLINE = 4,
}
