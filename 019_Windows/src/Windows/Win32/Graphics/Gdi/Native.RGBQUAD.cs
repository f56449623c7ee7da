/*
 * One four-byte color-table entry stored blue first, then green, red and an unused byte. This
 * matches the byte order of 32-bit DIB pixels in memory.
 */
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// RGBQUAD structure.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-rgbquad"/>
[StructLayout(LayoutKind.Sequential)]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct RGBQUAD
{
    internal byte rgbBlue;
    internal byte rgbGreen;
    internal byte rgbRed;
    /// <summary>
    /// Unused; keep zero.
    /// </summary>
    internal byte rgbReserved;
}
