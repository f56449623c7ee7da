/*
 * Mirrors the wide-character device mode record. Its members match DEVMODEA, but the device and
 * form names are UTF-16, so field offsets differ between the two. Check dmFields before trusting
 * any member, because the unions reuse bytes between printer and display settings.
 */
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// DEVMODE structure.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/wingdi/ns-wingdi-devmodew"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct DEVMODEW
{
    /// <summary>
    /// Device name in UTF-16. A name that fills the field may lack a null terminator.
    /// </summary>
    internal __char_32 dmDeviceName;
    internal ushort dmSpecVersion;
    internal ushort dmDriverVersion;
    /// <summary>
    /// Set this to the struct's byte size before any native call; the receiver uses it to decide
    /// which members are present.
    /// </summary>
    internal ushort dmSize;
    /// <summary>
    /// Driver-private data of this many bytes follows the struct directly. Copying the struct alone
    /// drops it, and buffers must be sized dmSize plus dmDriverExtra.
    /// </summary>
    internal ushort dmDriverExtra;
    internal DEVMODE_FIELD_FLAGS dmFields;

    [StructLayout(LayoutKind.Explicit)]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal partial struct _Anonymous1_e__Union
    {
        /// <summary>
        /// Paper, scale, copies and quality settings, meaningful for printers. They share offset 0
        /// with the display view below.
        /// </summary>
        [FieldOffset(0)]
        internal _Anonymous1_e__Struct Anonymous1;

        [StructLayout(LayoutKind.Sequential)]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _Anonymous1_e__Struct
        {
            internal short dmOrientation;
            internal short dmPaperSize;
            internal short dmPaperLength;
            internal short dmPaperWidth;
            internal short dmScale;
            internal short dmCopies;
            internal short dmDefaultSource;
            internal short dmPrintQuality;
        }

        /// <summary>
        /// Position, orientation and fixed-output settings, meaningful for displays. Writing here
        /// overwrites the printer fields above.
        /// </summary>
        [FieldOffset(0)]
        internal _Anonymous2_e__Struct Anonymous2;

        [StructLayout(LayoutKind.Sequential)]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _Anonymous2_e__Struct
        {
            internal POINTL dmPosition;
            internal DEVMODE_DISPLAY_ORIENTATION dmDisplayOrientation;
            internal DEVMODE_DISPLAY_FIXED_OUTPUT dmDisplayFixedOutput;
        }
    }

    /// <summary>
    /// Moving this field would shift every later offset, because the containing struct uses the
    /// default sequential layout.
    /// </summary>
    internal DEVMODEW._Anonymous1_e__Union Anonymous1;
    internal DEVMODE_COLOR dmColor;
    internal DEVMODE_DUPLEX dmDuplex;
    internal short dmYResolution;
    internal DEVMODE_TRUETYPE_OPTION dmTTOption;
    internal DEVMODE_COLLATE dmCollate;
    internal __char_32 dmFormName;
    internal ushort dmLogPixels;
    internal uint dmBitsPerPel;
    internal uint dmPelsWidth;
    internal uint dmPelsHeight;

    [StructLayout(LayoutKind.Explicit)]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal partial struct _Anonymous2_e__Union
    {
        /// <summary>
        /// The display flags and the printer's pages-per-sheet value occupy the same four bytes;
        /// which reading applies depends on the device.
        /// </summary>
        [FieldOffset(0)]
        internal uint dmDisplayFlags;

        [FieldOffset(0)]
        internal uint dmNup;
    }

    internal DEVMODEW._Anonymous2_e__Union Anonymous2;
    internal uint dmDisplayFrequency;
    internal uint dmICMMethod;
    internal uint dmICMIntent;
    internal uint dmMediaType;
    internal uint dmDitherType;
    /// <summary>
    /// Reserved; leave zero.
    /// </summary>
    internal uint dmReserved1;
    internal uint dmReserved2;
    internal uint dmPanningWidth;
    internal uint dmPanningHeight;
}
