/*
 * Raster operations for block-transfer calls. All the combining codes are below 0x01000000, which
 * leaves the top two bits free for CAPTUREBLT and NOMIRRORBITMAP to be ORed on, e.g. SRCCOPY |
 * CAPTUREBLT = 0x40CC0020.
 */
using System;

namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// Ternary raster operation codes.
/// </summary>
[Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum ROP_CODE : uint
{
    BLACKNESS = 0x00000042,
    NOTSRCERASE = 0x001100A6,
    NOTSRCCOPY = 0x00330008,
    SRCERASE = 0x00440328,
    DSTINVERT = 0x00550009,
    PATINVERT = 0x005A0049,
    SRCINVERT = 0x00660046,
    SRCAND = 0x008800C6,
    MERGEPAINT = 0x00BB0226,
    MERGECOPY = 0x00C000CA,
    SRCCOPY = 0x00CC0020,
    SRCPAINT = 0x00EE0086,
    PATCOPY = 0x00F00021,
    PATPAINT = 0x00FB0A09,
    WHITENESS = 0x00FF0062,
    CAPTUREBLT = 0x40000000,
    NOMIRRORBITMAP = 0x80000000,
}
