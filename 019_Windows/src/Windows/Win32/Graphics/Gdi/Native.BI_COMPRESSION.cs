/*
 * Values for BITMAPINFOHEADER.biCompression, which stores them as a plain uint, so converting in
 * either direction needs a cast.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// BI_COMPRESSION enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-bitmapinfoheader"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum BI_COMPRESSION : uint
{
    BI_RGB = 0,
    BI_RLE8 = 1,
    BI_RLE4 = 2,
    BI_BITFIELDS = 3,
    BI_JPEG = 4,
    BI_PNG = 5,
}
