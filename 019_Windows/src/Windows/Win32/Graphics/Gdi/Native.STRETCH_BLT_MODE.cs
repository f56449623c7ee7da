/*
 * Stretch modes used when shrinking bitmaps. Each value has two names, e.g. HALFTONE and
 * STRETCH_HALFTONE are both 4, so ToString may return either name.
 */
namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// Possible values for the StretchBlt mode.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum STRETCH_BLT_MODE : int
{
    BLACKONWHITE = 1,
    COLORONCOLOR = 3,
    HALFTONE = 4,
    STRETCH_ANDSCANS = 1,
    STRETCH_DELETESCANS = 3,
    STRETCH_HALFTONE = 4,
    STRETCH_ORSCANS = 2,
    WHITEONBLACK = 2,
}
