/*
 * Converts a PrintTicket XML document into a DEVMODE for a named printer through the PrintTicket
 * provider. It exposes orientation, form-name and paper-size fields for editing in place. If any
 * constructor step fails, the pointer stays zero, which IsValid reports. The field accessors
 * dereference the pointer directly and so require IsValid. Dispose returns the DEVMODE to the
 * provider with PTReleaseMemory.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.Graphics.Printing.PrintTicket;
using Windows.Win32.System.Com;

namespace DYMO.Printer.Windows.Base.PrintTicketApi;

public class DevModeHandler : IDisposable
{
    public enum DevModeOrientation:short
    {
        Portrait = 1,
        Landscape = 2,
        // The label manager printers name the same two orientations this way.
        PortraitMode = Portrait,
        LandscapeMode = Landscape
    }
    
    /// <summary>
    /// Points to memory allocated by the provider; zero means there is no DEVMODE.
    /// </summary>
    private nint _pDevMode;

    public unsafe DevModeHandler(string printerName, string printTicketXml)
    {
        // The provider is opened with version 1. The using block closes the provider once
        // conversion is done, while the DEVMODE it produced stays owned by this object.
        var opened = PInvoke.PTOpenProvider(printerName, 1, out var hPrinter);
        if (opened.Failed)
            return;

        using (hPrinter)
        {
            // The XML is encoded as UTF-8 without a byte-order mark.
            var bytes = new UTF8Encoding(false).GetBytes(printTicketXml);
            var pBuf = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, pBuf,
                bytes.Length); // pPrintTicketXml block does not need to be HGLOBAL allocated, but I couldn't write there the plain PrintTicket document. I'd rather want to have a read-only memory stream that contains it.

            // With fDeleteOnRelease set to true, the HGLOBAL is freed together with the stream.
            var createStreamResult =
                PInvoke.CreateStreamOnHGlobal((HGLOBAL)pBuf, true, out var pPrintTicketXml);
            if (createStreamResult.Failed)
                return;

            // Conversion uses job scope and fills settings the ticket leaves out from the printer
            // defaults. The reported DEVMODE size is discarded.
            var converted = PInvoke.PTConvertPrintTicketToDevMode(hPrinter, pPrintTicketXml,
                EDefaultDevmodeType.kPrinterDefaultDevmode, EPrintTicketScope.kPTJobScope, out _,
                out var pDevmode);

            if (converted.Failed)
                return;

            _pDevMode = new IntPtr(pDevmode);
        }
    }

    public bool IsValid => _pDevMode != IntPtr.Zero;

    /// <summary>
    /// Both views alias the same memory and are returned by ref, so assignments write straight into
    /// the DEVMODE.
    /// </summary>
    internal unsafe ref DEVMODEA DevModeA => ref Unsafe.AsRef<DEVMODEA>(_pDevMode.ToPointer());

    internal unsafe ref DEVMODEW DevModeW => ref Unsafe.AsRef<DEVMODEW>(_pDevMode.ToPointer());

    public DevModeOrientation Orientation {
        get => (DevModeOrientation)DevModeW.Anonymous1.Anonymous1.dmOrientation;
        set => DevModeW.Anonymous1.Anonymous1.dmOrientation = (short)value;
    }
    
    public bool HasFormName =>
        DevModeW.dmFields.HasFlag(DEVMODE_FIELD_FLAGS.DM_FORMNAME);

    /// <summary>
    /// Only the field flags change here, plus dmPaperSize when changePaperSize is true. The
    /// dimensions themselves come from PaperLength and PaperWidth.
    /// </summary>
    public void ResetFormName(bool changePaperSize)
    {
        // Remove the "form name" part constraint.
        DevModeW.dmFields &= ~DEVMODE_FIELD_FLAGS.DM_FORMNAME;

        // Set the paper size constraint instead.
        DevModeW.dmFields |= DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH;
        DevModeW.dmFields |= DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH;

        if (changePaperSize)
            DevModeW.Anonymous1.Anonymous1.dmPaperSize = 256; // DMPAPER_USER
    }
    
    /// <summary>
    /// DEVMODE paper dimensions are in tenths of a millimetre, so 1000 means 100 mm.
    /// </summary>
    public short PaperLength
    {
        get => DevModeW.Anonymous1.Anonymous1.dmPaperLength;
        set => DevModeW.Anonymous1.Anonymous1.dmPaperLength = value;
    }

    public short PaperWidth
    {
        get => DevModeW.Anonymous1.Anonymous1.dmPaperWidth;
        set => DevModeW.Anonymous1.Anonymous1.dmPaperWidth = value;
    }

    public unsafe void Dispose()
    {
        if (_pDevMode == IntPtr.Zero)
            return;

        PInvoke.PTReleaseMemory(_pDevMode.ToPointer());
        // Zeroing the pointer makes a second Dispose do nothing and makes IsValid report false.
        _pDevMode = IntPtr.Zero;
    }
}
