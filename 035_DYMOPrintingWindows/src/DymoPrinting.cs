using DYMO.Printing.Windows.Printers;
using System;

namespace DYMO.Printing.Windows
{
  /// <summary>
  /// Interop class for printing Dymo labels through DYMO.Printing.Windows.dll
  /// </summary>
  public class DymoPrinting : IDisposable
  {
    DymoPrinterBase _printer;

    /// <summary>
    /// Add bitmap to the container print job.
    /// The print job needs to be ended with EndPrintJob();
    /// </summary>
    /// <param name="printerName">Printer name for the current print job.</param>
    /// <param name="hBitmap">Bitmap handle containing the image.</param>
    /// <param name="printTicketXml">XML printer ticket.</param>
    /// <param name="originHeight">Origin height in raw pixels.</param>
    /// <param name="originWidth">Origin width in raw pixels.</param>
    public bool AddLabelToPrintJob(string printerName, nint hBitmap, string printTicketXml, double originHeight, double originWidth)
    {
      try
      {
        // Check arguments
        if (printerName is null || hBitmap == IntPtr.Zero || printTicketXml is null) return false;

        // Create new dymo printer device if needed
        if (_printer is null)
        {
          _printer = DymoPrinterFactory.NewDevice(printerName);
          if (_printer?.StartPrintJob(printTicketXml) != true)
          {
            _printer?.Dispose();
            _printer = null;
            return false;
          }
        }
        else if (!_printer.UpdatePrinterContext(printTicketXml)) return false;

        // Set origin offset
        _printer.SetOriginOffset(originHeight, originWidth);

        // Send printer output
        return _printer.AddLabelToPrintJob(hBitmap);
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Add bitmap to the composite print job.
    /// The print job needs to be ended with EndPrintJob();
    /// </summary>
    /// <param name="printerName">Printer name for the current print job.</param>
    /// <param name="hBitmap">Bitmap handle containing the image.</param>
    /// <param name="printTicketXml">XML printer ticket.</param>
    /// <param name="xpsFileName">Xps file name for the composite print job.</param>
    public bool AddLabelToXpsPrintJob(string printerName, nint hBitmap, string printTicketXml, string xpsFileName)
    {
      try
      {
        // Check arguments
        if (printerName is null || hBitmap == IntPtr.Zero || printTicketXml is null || xpsFileName is null) return false;

        // Send next page for xps printing
        if (_printer != null) return _printer.AddLabelToPrintJob(hBitmap);

        // Create new dymo printer device if needed
        _printer = DymoPrinterFactory.NewDevice(printerName, true);
        if (_printer == null) return false;

        // Start print
        if (!_printer.StartPrintJob(printTicketXml, xpsFileName))
        {
          _printer.Dispose();
          _printer = null;
          return false;
        }

        // Send printer output
        return _printer.AddLabelToPrintJob(hBitmap);
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// End current print job.
    /// </summary>
    public void EndPrintJob()
    {
      try
      {
        if (_printer == null) return;

        // End print job
        _printer.EndPrintJob();
        _printer.Dispose();
        _printer = null;
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    public void Dispose()
    {
      _printer?.Dispose();
      _printer = null;
      GC.SuppressFinalize(this);
    }
  }
}
