/*
 * Extension helpers that wrap a raw GDI handle in a DeleteObjectSafeHandle and read a bitmap's
 * width, height and bit depth.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Graphics.Gdi;

namespace DYMO.Printer.Windows.Base.WinGdiApi;

public static class GdiObjectHelper
{
    public static SafeHandle CreateSafeHandle(this nint hBitmap, bool ownsHandle)
    { 
        return new DeleteObjectSafeHandle(hBitmap, ownsHandle);
    }

    public static bool TryGetBitmapSize(this SafeHandle bitmapHandle, out int width, out int height, out ushort bitsPerPixel)
    {
        var bitmap = new BITMAP();
        // GetObject fills the local BITMAP through a byte span laid over it; a zero return means
        // failure, which is reported with all outputs zeroed.
        if (PInvoke.GetObject(bitmapHandle, MemoryMarshal.CreateSpan(ref Unsafe.As<BITMAP, byte>(ref bitmap), Unsafe.SizeOf<BITMAP>())) == 0)
        {
            width = 0;
            height = 0;
            bitsPerPixel = 0;
            return false;
        }

        width = bitmap.bmWidth;
        height = bitmap.bmHeight;
        bitsPerPixel = bitmap.bmBitsPixel;
        return true;
    }
}
