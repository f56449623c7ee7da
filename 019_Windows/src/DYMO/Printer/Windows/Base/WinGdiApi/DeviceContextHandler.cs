using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using DYMO.Printer.Windows.Base.PrintTicketApi;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.Storage.Xps;
using BITMAPINFO = Windows.Win32.Graphics.Gdi.BITMAPINFO;
using SizeF = System.Drawing.SizeF;
using DymoPInvoke = DYMO.Printer.Windows.Base.SpoolerApi.DymoPInvoke.PInvoke;

namespace DYMO.Printer.Windows.Base.WinGdiApi;

public class DeviceContextHandler : IDisposable
{
    private HDC _hdc;
    private readonly bool _isMemoryDeviceContext;
    private SafeHandle _originalBitmap;

    internal unsafe DeviceContextHandler(string deviceName, ref DEVMODEW devMode)
    {
        _hdc = PInvoke.CreateDCW(null, deviceName, null, devMode);
    }

    public DeviceContextHandler(string printerName, DevModeHandler devModeHandler)
    {
        _hdc = DymoPInvoke.CreateDCW(null, printerName, null, ref devModeHandler.DevModeW);
    }

    private DeviceContextHandler(DeviceContextHandler original)
    {
        _hdc = PInvoke.CreateCompatibleDC(default);
        _isMemoryDeviceContext = true;
    }

    public bool Reset(DevModeHandler devModeHandler)
    {
        return !DymoPInvoke.ResetDCW(_hdc, ref devModeHandler.DevModeW).IsNull;
    }

    /// <summary>
    /// The number of pixels per logical inch along the screen width.
    /// </summary>
    public uint LogicalPixelX => (uint)PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.LOGPIXELSX);

    /// <summary>
    /// The number of pixels per logical inch along the screen height.
    /// </summary>
    public uint LogicalPixelY => (uint)PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.LOGPIXELSY);

    /// <summary>
    /// Distance from the left edge of a printer page to the left edge of the printable area.
    /// </summary>
    public int PhysicalOffsetX => PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.PHYSICALOFFSETX);

    /// <summary>
    /// Distance from the top edge of a printer page to the top edge of the printable area.
    /// </summary>
    public int PhysicalOffsetY => PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.PHYSICALOFFSETY);

    /// <summary>
    /// The width of the physical page, in device units.
    /// </summary>
    public int PhysicalWidth => PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.PHYSICALWIDTH);

    /// <summary>
    /// The height of the physical page, in device units.
    /// </summary>
    public int PhysicalHeight => PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.PHYSICALHEIGHT);

    /// <summary>
    /// The width, in millimeters, of the physical screen.
    /// </summary>
    public uint HorizontalSize => (uint)PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.HORZSIZE);

    /// <summary>
    /// The height, in millimeters, of the physical screen.
    /// </summary>
    public uint VerticalSize => (uint)PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.VERTSIZE);

    /// <summary>
    /// The width, in pixels, of the screen.
    /// For printing devices: the width, in pixels, of the printable area of the page.
    /// </summary>
    public int HorizontalResolution =>
        PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.HORZRES);

    /// <summary>
    /// The height, in raster lines, of the screen.
    /// For printing devices: the height, in pixels, of the printable area of the page.
    /// </summary>
    public int VerticalResolution =>
        PInvoke.GetDeviceCaps(_hdc, GET_DEVICE_CAPS_INDEX.VERTRES);

    public unsafe int StartDoc(string fileName)
    {
        fixed (char* pStr = fileName)
        fixed (char* title = "Printing Picture...")
        {
            // Start a Print Doc
            var pdocInfo = new DOCINFOW
            {
                cbSize = Marshal.SizeOf<DOCINFOW>(),
                lpszDocName = title,
                lpszOutput = pStr
            };
            
            return PInvoke.StartDoc(_hdc, in pdocInfo);
        }
    }

    public bool EndDoc()
    {
        return PInvoke.EndDoc(_hdc) > 0;
    }

    public DeviceContextHandler CreateCompatibleDc()
    {
        return new DeviceContextHandler(this);
    }
    
    public bool SelectObject(SafeHandle bitmapHandle)
    {
        _originalBitmap = PInvoke.SelectObject(_hdc, bitmapHandle);
        if (_originalBitmap.IsInvalid)
        {
            return false;
        }

        // not memory device context
        if (!_isMemoryDeviceContext)
        {
            // no need to preserve original object because it is not created
            _originalBitmap.Dispose();
            _originalBitmap = null;
        }

        return true;
    }

    public bool StartPage() => PInvoke.StartPage(_hdc) > 0;

    public bool EndPage() => PInvoke.EndPage(_hdc) > 0;
    
    public bool SetMmIsotropicMapMode()
    {
        return PInvoke.SetMapMode(_hdc, HDC_MAP_MODE.MM_ISOTROPIC) != 0;
    }

    public bool SetWindowExtEx(int x, int y)
    {
        return PInvoke.SetWindowExtEx(_hdc, x, y, out _);
    }

    public bool SetViewportExtEx(int x, int y)
    {
        return PInvoke.SetViewportExtEx(_hdc, x, y, out _);
    }

    public bool SetViewportOrgEx(int x, int y)
    {
        return PInvoke.SetViewportOrgEx(_hdc, x, y, out _);
    }

    public bool SetBlackOnWhiteStretchBltMode()
    {
        return PInvoke.SetStretchBltMode(_hdc, STRETCH_BLT_MODE.BLACKONWHITE) != 0;
    }

    public bool SetHalftoneStretchBltMode()
    {
        return PInvoke.SetStretchBltMode(_hdc, STRETCH_BLT_MODE.HALFTONE) != 0;
    }

    public bool SetBrushOrgEx(int x, int y)
    {
        return PInvoke.SetBrushOrgEx(_hdc, x, y);
    }

    public bool StretchBlt(int xDest, int yDest, int wDest, int hDest, DeviceContextHandler source, int xSrc, int ySrc, int wSrc, int hSrc)
    {
        return PInvoke.StretchBlt(_hdc, xDest, yDest, wDest, hDest, source._hdc, xSrc, ySrc, wSrc, hSrc, ROP_CODE.SRCCOPY);
    }

    public unsafe bool SaveDcToFile(string filename, int areaLeft, int areaTop, int areaRight, int areaBottom,
        ushort bitsPerPixel = 24)
    {
        var absFilename = Path.Combine(AppContext.BaseDirectory, filename);

        int width = areaRight - areaLeft;
        int height = areaBottom - areaTop;
        var bitmapInfo = new BITMAPINFO
        {
            bmiHeader = new BITMAPINFOHEADER()
            {
                biSize = (uint)Marshal.SizeOf<BITMAPINFOHEADER>(),
                biWidth = width,
                biHeight = height,
                biPlanes = 1,
                biBitCount = bitsPerPixel,
                biCompression = 0,
                biSizeImage = (uint)(width * height * (bitsPerPixel > 24 ? 4 : 3))
            }
        };
        var bitmapFileHeader = new BITMAPFILEHEADER()
        {
            bfType = 19778,
            bfOffBits = (uint)Marshal.SizeOf<BITMAPFILEHEADER>() +
                        (uint)Marshal.SizeOf<BITMAPINFOHEADER>()
        };

        try
        {
            using var hBitmap = PInvoke.CreateDIBSection(_hdc, &bitmapInfo, DIB_USAGE.DIB_RGB_COLORS, out var ppvBits, null, 0);
            using var memoryDc = CreateCompatibleDc();
            {
                // select bitmap into memory dc
                memoryDc.SelectObject(hBitmap);
            }

            // copy bits into bitmap object
            PInvoke.BitBlt(memoryDc._hdc, 0, 0, width, height, _hdc,
                areaLeft, areaTop, ROP_CODE.SRCCOPY);

            // save dib section into file
            using var stream = File.Create(absFilename);
            using var binaryWriter = new BinaryWriter(stream);

            // write bitmap header
            var headers = (byte*)(&bitmapFileHeader);
            var headersSizeInBytes = Marshal.SizeOf<BITMAPFILEHEADER>();
            for (int i = 0; i < headersSizeInBytes; i++)
            {
                binaryWriter.Write(headers![i]);
            }

            // write bitmap info header
            headers = (byte*)(&bitmapInfo.bmiHeader);
            headersSizeInBytes = Marshal.SizeOf<BITMAPINFOHEADER>();
            for (int i = 0; i < headersSizeInBytes; i++)
            {
                binaryWriter.Write(headers![i]);
            }

            // write bitmap bits
            var bitsPerPixelFormatted = (bitsPerPixel * width + 31) & ~31;
            var bpBufferPtr = (byte*)ppvBits;
            for (int i = 0; i < bitsPerPixelFormatted / 8 * height; i++)
            {
                binaryWriter.Write(bpBufferPtr![i]);
            }
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }
    
    public void Dispose()
    {
        if (_hdc.IsNull)
        {
            return;
        }

        if (_originalBitmap != null)
        {
            PInvoke.SelectObject(_hdc, _originalBitmap);
        }

        PInvoke.DeleteDC(_hdc);
        _hdc = HDC.Null;
        GC.SuppressFinalize(this);
    }
}
