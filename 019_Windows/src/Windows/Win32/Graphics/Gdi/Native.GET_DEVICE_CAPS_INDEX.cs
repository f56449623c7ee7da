/*
 * Selector values for the GDI device-capabilities query, each choosing one integer property of a
 * device context. The values are not contiguous: they step by two up to 44, jump to 88, 90 and 104
 * to 108, then step by one from 110. Iterating by incrementing would therefore hit undefined
 * selectors.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// Device capability enumeration.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/nf-wingdi-getdevicecaps"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum GET_DEVICE_CAPS_INDEX : uint
{
    DRIVERVERSION = 0,
    TECHNOLOGY = 2,
    HORZSIZE = 4,
    VERTSIZE = 6,
    HORZRES = 8,
    VERTRES = 10,
    BITSPIXEL = 12,
    PLANES = 14,
    NUMBRUSHES = 16,
    NUMPENS = 18,
    NUMMARKERS = 20,
    NUMFONTS = 22,
    NUMCOLORS = 24,
    PDEVICESIZE = 26,
    CURVECAPS = 28,
    LINECAPS = 30,
    POLYGONALCAPS = 32,
    TEXTCAPS = 34,
    CLIPCAPS = 36,
    RASTERCAPS = 38,
    ASPECTX = 40,
    ASPECTY = 42,
    ASPECTXY = 44,
    /// <summary>
    /// Pixels per logical inch, e.g. 96 at 100% scaling and 144 at 150%.
    /// </summary>
    LOGPIXELSX = 88,
    LOGPIXELSY = 90,
    SIZEPALETTE = 104,
    NUMRESERVED = 106,
    COLORRES = 108,
    /// <summary>
    /// Printer page measurements in device units. From here on, values step by one instead of two.
    /// </summary>
    PHYSICALWIDTH = 110,
    PHYSICALHEIGHT = 111,
    PHYSICALOFFSETX = 112,
    PHYSICALOFFSETY = 113,
    SCALINGFACTORX = 114,
    SCALINGFACTORY = 115,
    VREFRESH = 116,
    DESKTOPVERTRES = 117,
    DESKTOPHORZRES = 118,
    BLTALIGNMENT = 119,
    SHADEBLENDCAPS = 120,
    COLORMGMTCAPS = 121,
}
