using DYMO.Printer.Windows.Base;
using DYMO.Printer.Windows.Base.PrintTicketApi;
using DYMO.Printer.Windows.Base.WinGdiApi;
using System;
using System.IO;
using System.Runtime.InteropServices;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  //
  // Dymo printer base class
  // Call StartPrintJob() to start new print job
  // for every printed page call AddLabelToPrintJob()
  // call EndPrintJob() to end the print job
  //
  class DymoPrinterBase : IDisposable
  {
    protected static readonly Lazy<bool> IsDebugEnabled = new Lazy<bool>(IsDebugDumpEnabled);

    protected readonly string PrinterName;

    protected DevModeHandler DevModeHandler;
    protected DeviceContextHandler DeviceContextHandler;
    protected uint CxPage;
    protected uint CyPage;
    protected uint OriginX;
    protected uint OriginY;
    protected uint ScaleFactor;

    public DymoPrinterBase(string printerName)
    {
      PrinterName = printerName;
    }

    //
    // Create print job context
    //
    public bool StartPrintJob(string printTicket, string xpsFileName = null)
    {
      if (printTicket is null) return false;

      // Set dev mode handle from print ticket xml
      if (!ConvertPrintTicketToDevMode(printTicket))
        return false;
      if (DevModeHandler is null)
        return false;

      // Create device context from dev mode
      DeviceContextHandler = new DeviceContextHandler(PrinterName, DevModeHandler);
      DeviceContextHandler.Reset(DevModeHandler);

      CxPage = DeviceContextHandler.LogicalPixelX;
      CyPage = DeviceContextHandler.LogicalPixelY;
      GetOriginOffset(out OriginX, out OriginY);
      ScaleFactor = GetScaleFactor();

      DeviceContextHandler.StartDoc(xpsFileName);

      return true;
    }

    //
    // Refresh print job context with new print ticket parameters
    //
    public virtual bool UpdatePrinterContext(string printTicket)
    {
      return true;
    }

    //
    // Add new page to print job
    //
    public virtual bool AddLabelToPrintJob(nint hBitmap)
    {
      if (hBitmap == IntPtr.Zero || DeviceContextHandler is null)
        return false;

      using (DeviceContextHandler memoryDeviceContext = DeviceContextHandler.CreateCompatibleDc())
      {
        // Get bitmap size
        SafeHandle safeBitmapHandle = GdiObjectHelper.CreateSafeHandle(hBitmap, false);
        if (!GdiObjectHelper.TryGetBitmapSize(safeBitmapHandle, out int cxBitmap, out int cyBitmap, out _))
          return false;

        // Create compatible memory device context for xtl label
        if (!memoryDeviceContext.SelectObject(safeBitmapHandle))
          return false;

        // Start page build
        if (!DeviceContextHandler.StartPage())
          return false;

        try
        {
          // Set map mode MM_ISOTROPIC
          if (!DeviceContextHandler.SetMmIsotropicMapMode())
            return false;

          // Set logical page dx, dy extents. Same as printer resolution.
          if (!DeviceContextHandler.SetWindowExtEx((int)CxPage, (int)CyPage))
            return false;

          // Set viewport size same as logical one
          if (!DeviceContextHandler.SetViewportExtEx((int)CxPage, (int)CyPage))
            return false;

          // Set logical viewport origin
          if (!DeviceContextHandler.SetViewportOrgEx(0, 0))
            return false;

          // Set stretch blit mode to black on white
          if (!DeviceContextHandler.SetBlackOnWhiteStretchBltMode())
            return false;

          // Copy bits from memory device context to current printer context
          if (!DeviceContextHandler.StretchBlt(-1 * (int)OriginX, -1 * (int)ScaleFactor * (int)OriginY, (int)ScaleFactor * cxBitmap, (int)ScaleFactor * cyBitmap, memoryDeviceContext, 0, 0, cxBitmap, cyBitmap))
            return false;
        }
        finally
        {
          // End page build
          DeviceContextHandler.EndPage();
        }

        return true;
      }
    }

    //
    // End print job ending the page (printing the spooler document)
    //
    public void EndPrintJob()
    {
      if (DeviceContextHandler is null) return;

      // End doc
      DeviceContextHandler.EndDoc();
      DeviceContextHandler.Dispose();
      DeviceContextHandler = null;
      CxPage = 0;
      CyPage = 0;
      OriginX = 0;
      OriginY = 0;
      ScaleFactor = 1;
    }

    //
    // Set origin offsets
    //
    public virtual void SetOriginOffset(double originX, double originY)
    {
    }

    //
    // Get origin offsets
    //
    protected virtual bool GetOriginOffset(out uint originX, out uint originY)
    {
      originX = 0;
      originY = 0;
      return true;
    }

    //
    // Get scale factor
    //
    protected virtual uint GetScaleFactor()
    {
      return 1;
    }

    //
    // Convert print ticket xml to current dev mode
    //
    protected virtual bool ConvertPrintTicketToDevMode(string printTicket)
    {
      DevModeHandler = new DevModeHandler(PrinterName, printTicket);
      return DevModeHandler.IsValid;
    }

    public void Dispose()
    {
      DevModeHandler?.Dispose();
      DevModeHandler = null;

      DeviceContextHandler?.Dispose();
      DeviceContextHandler = null;
    }

    protected static bool IsWindows8OrGreater() => OperatingSystem.IsWindowsVersionAtLeast(6, 2, 0, 0);

    private static bool IsDebugDumpEnabled()
    {
      string path = Path.Combine(AppContext.BaseDirectory, "DYMOPrinting.dll.dbg");
      return File.Exists(path);
    }
  }
}
