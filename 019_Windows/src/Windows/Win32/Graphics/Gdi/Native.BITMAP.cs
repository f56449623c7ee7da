/*
 * Mirrors the GDI BITMAP record and keeps fields in declared order, so native code can fill it in
 * place through a pointer.
 */
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// BITMAP structure.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-bitmap"/>
[StructLayout(LayoutKind.Sequential)]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal unsafe partial struct BITMAP
{
    internal int bmType;
    internal int bmWidth;
    internal int bmHeight;
    internal int bmWidthBytes;
    internal ushort bmPlanes;
    internal ushort bmBitsPixel;
    /// <summary>
    /// This is a raw pointer to the pixel rows, and it is why the struct is unsafe. The buffer size
    /// follows from bmHeight times bmWidthBytes, not from any length field.
    /// </summary>
    internal void* bmBits;
}
