/*
 * Describes the header at the start of a bitmap file. Pack = 2 places bfSize at offset 2 instead
 * of 4, so the struct is 14 bytes, matching the file, rather than 16.
 */
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// BITMAPFILEHEADER structure.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-bitmapfileheader"/>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct BITMAPFILEHEADER
{
    internal ushort bfType;
    internal uint bfSize;
    internal ushort bfReserved1;
    internal ushort bfReserved2;
    /// <summary>
    /// Byte offset from the start of the file to the first pixel byte.
    /// </summary>
    internal uint bfOffBits;
}
