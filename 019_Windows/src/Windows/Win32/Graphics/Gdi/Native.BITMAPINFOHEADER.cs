/*
 * Describes a device-independent bitmap's size and format. Callers set biSize to this struct's
 * size, 40 bytes, so the receiver can tell which header form it got.
 */
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// BITMAPINFOHEADER structure.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-bitmapinfoheader"/>
[StructLayout(LayoutKind.Sequential)]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct BITMAPINFOHEADER
{
    internal uint biSize;
    internal int biWidth;
    /// <summary>
    /// A positive height means rows are stored bottom-up. A negative height means top-down, e.g.
    /// -100 gives 100 rows starting at the top.
    /// </summary>
    internal int biHeight;
    internal ushort biPlanes;
    internal ushort biBitCount;
    /// <summary>
    /// Holds a BI_COMPRESSION value as a plain uint, so a cast is needed.
    /// </summary>
    internal uint biCompression;
    internal uint biSizeImage;
    internal int biXPelsPerMeter;
    internal int biYPelsPerMeter;
    internal uint biClrUsed;
    internal uint biClrImportant;
}
