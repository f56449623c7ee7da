/*
 * Tells GDI whether a bitmap's color table holds RGB values (0) or 16-bit indexes into the
 * selected logical palette (1).
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// DIB_USAGE enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ne-wingdi-dib_usage"/>
[global::System.CodeDom.Compiler.GeneratedCode(
    "Microsoft.Windows.CsWin32",
    "0.3.298+e4a7320acd.RR"
)]
internal enum DIB_USAGE : uint
{
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
}
