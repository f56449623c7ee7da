using DYMO.Printer.Windows.Base;
using DYMO.Printer.Windows.Base.PrintTicketApi;
using DYMO.Printer.Windows.Base.WinGdiApi;
using System;
using System.Runtime.InteropServices;

namespace DYMO.Printing.Windows.Printers
{
  //
  // Class for label manager printers
  //
  class LabelManagerPrinter : DymoPrinterBase
  {
    protected PrintTicket.MediaSize OptionMediaSize = PrintTicket.MediaSize.Unknown;

    public LabelManagerPrinter(string printerName) : base(printerName) { }

    //
    // Add new page to print job
    //
    public override bool AddLabelToPrintJob(nint hBitmap)
    {
      if (hBitmap == IntPtr.Zero || DeviceContextHandler is null)
        return false;

      using (DeviceContextHandler memoryDeviceContext = DeviceContextHandler.CreateCompatibleDc())
      {
        // Get bitmap size
        SafeHandle safeBitmapHandle = GdiObjectHelper.CreateSafeHandle(hBitmap, false);
        if (!GdiObjectHelper.TryGetBitmapSize(safeBitmapHandle, out int cxBitmap, out int cyBitmap, out ushort bitCount))
          return false;

        if (!memoryDeviceContext.SelectObject(safeBitmapHandle))
          return false;

        if (IsDebugEnabled.Value)
          memoryDeviceContext.SaveDcToFile("_mem_dc.bmp", 0, 0, cxBitmap, cyBitmap, bitCount);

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

          // Set viewport size same as logical one.
          if (!DeviceContextHandler.SetViewportExtEx((int)CxPage, (int)CyPage))
            return false;

          // Set logical viewport origin to 0, 0 position.
          if (!DeviceContextHandler.SetViewportOrgEx(0, 0))
            return false;

          // Set stretch blit mode to halftone
          if (!DeviceContextHandler.SetHalftoneStretchBltMode())
            return false;

          // Set origin of next brush pattern
          if (!DeviceContextHandler.SetBrushOrgEx(0, 0))
            return false;

          // Adjust origin for some printers and orientations...
          AdjustPortraitModeOrigin();

          // Copy bits from original memory device context to printer context.
          if (!DeviceContextHandler.StretchBlt((int)OriginX, (int)OriginY, cxBitmap, cyBitmap, memoryDeviceContext, 0, 0, cxBitmap, cyBitmap))
            return false;
        }
        finally
        {
          DeviceContextHandler.EndPage();
        }

        return true;
      }
    }

    //
    // Refresh print job context with new print ticket parameters
    //
    public override bool UpdatePrinterContext(string printTicket)
    {
      if (printTicket is null || DeviceContextHandler is null || DevModeHandler is null)
        return false;

      if (!ConvertPrintTicketToDevMode(printTicket))
        return false;

      DeviceContextHandler.Reset(DevModeHandler);
      CxPage = DeviceContextHandler.LogicalPixelX;
      CyPage = DeviceContextHandler.LogicalPixelY;
      base.GetOriginOffset(out OriginX, out OriginY);
      ScaleFactor = GetScaleFactor();

      return true;
    }

    public bool GetOriginOffset(string printTicketXml, nint bitmap, out uint originX, out uint originY)
    {
      if (printTicketXml is null || bitmap == IntPtr.Zero || DevModeHandler is null)
      {
        originX = 0;
        originY = 0;
        return false;
      }

      originX = 0;
      originY = 0;

      // Get printer capabilities
      DymoPrinterCapability capability = new DymoPrinterCapability(printTicketXml, PrinterName);

      // Get bitmap size
      if (!GdiObjectHelper.TryGetBitmapSize(GdiObjectHelper.CreateSafeHandle(bitmap, false), out int cxBitmap, out int cyBitmap, out ushort _))
        return false;

      // Adjust origin
      if (DevModeHandler.Orientation == DevModeHandler.DevModeOrientation.LandscapeMode)
      {
        uint extent = (uint)capability.ExtentHeight;
        uint resolutionX = (uint)capability.ResolutionX;
        if (resolutionX > 0)
        {
          extent = (uint)((double)extent / 1000.0 * resolutionX / 25.4 + 0.5);
          originY = (uint)((extent - cyBitmap) / 2);
        }
      }
      else if (DevModeHandler.Orientation == DevModeHandler.DevModeOrientation.PortraitMode)
      {
        uint extent = (uint)capability.ExtentWidth;
        uint resolutionX = (uint)capability.ResolutionX;
        if (resolutionX > 0)
        {
          extent = (uint)((double)extent / 1000.0 * resolutionX / 25.4 + 0.5);
          originX = (uint)((extent - cxBitmap) / 2);
        }
      }

      return true;
    }

    //
    // Convert print ticket xml to current dev mode
    //
    protected override bool ConvertPrintTicketToDevMode(string printTicketXml)
    {
      // Set dev mode handle from print ticket xml
      bool result = base.ConvertPrintTicketToDevMode(printTicketXml);
      if (!result || DevModeHandler is null)
        return result;

      PrintTicket printTicket = new PrintTicket(printTicketXml);
      OptionMediaSize = printTicket.MediaSizeOption;

      if (DevModeHandler.HasFormName && printTicket.IsCustomMediaSize)
      {
        int cyPaper = printTicket.MediaSizeHeight;
        int cxPaper = printTicket.MediaSizeWidth;

        if ((cyPaper > 0) && (cxPaper > 0))
        {
          DevModeHandler.PaperLength = (short)(cyPaper / 100);
          DevModeHandler.PaperWidth = (short)(cxPaper / 100);
          DevModeHandler.ResetFormName(false);
        }
      }

      if (DevModeHandler.PaperLength > 887 && DevModeHandler.PaperLength < 894)
        DevModeHandler.PaperLength = 894;

      return true;
    }

    //
    // Adjust origin for some printers and orientations
    //
    protected virtual bool AdjustPortraitModeOrigin()
    {
      return true;
    }
  }
}
