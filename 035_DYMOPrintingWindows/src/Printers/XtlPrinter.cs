/*
 * Prints a GDI bitmap as one page for XTL printers and refreshes the device context from a print
 * ticket. UpdatePrinterContext converts the ticket and records its media size option, then resets
 * the device context. It then takes the page size, the base origin offset and the scale factor
 * from the context, in that order. AddLabelToPrintJob lets a subclass recenter the origin from the
 * bitmap size, then blits the image shifted by the negated origin, scaling only the Y offset.
 */
using System;
using DYMO.Printer.Windows.Base.PrintTicketApi;
using DYMO.Printer.Windows.Base.WinGdiApi;

namespace DYMO.Printing.Windows.Printers
{
  internal class XtlPrinter : DymoPrinterBase
  {
    /// <summary>
    /// Media size from the most recent successful conversion; it stays Unknown until then, and
    /// subclasses key their centering on it.
    /// </summary>
    protected PrintTicket.MediaSize OptionMediaSize = PrintTicket.MediaSize.Unknown;

    protected XtlPrinter(string printerName)
      : base(printerName) { }

    public override bool AddLabelToPrintJob(IntPtr hBitmap)
    {
      if (hBitmap == IntPtr.Zero || DeviceContextHandler == null)
        return false;

      using (var memoryDeviceContextHandler = DeviceContextHandler.CreateCompatibleDc())
      {
        var imageHandler = GdiObjectHelper.CreateSafeHandle(hBitmap, false);

        if (!GdiObjectHelper.TryGetBitmapSize(imageHandler, out var imageWidth, out var imageHeight, out var imageBitDepth))
          return false;

        if (!memoryDeviceContextHandler.SelectObject(imageHandler))
          return false;

        if (IsDebugEnabled.Value)
          memoryDeviceContextHandler.SaveDcToFile("_mem_dc.bmp", 0, 0, imageWidth, imageHeight, imageBitDepth);

        if (!DeviceContextHandler.StartPage())
          return false;

        try
        {
          if (!DeviceContextHandler.SetMmIsotropicMapMode())
            return false;

          if (!DeviceContextHandler.SetWindowExtEx((int)CxPage, (int)CyPage))
            return false;

          if (!DeviceContextHandler.SetViewportExtEx((int)CxPage, (int)CyPage))
            return false;

          if (!DeviceContextHandler.SetViewportOrgEx(0, 0))
            return false;

          // Runs after the mapping setup and before the blit, so the recentered origin is the one
          // used; its return value is ignored.
          AdjustCenteredAlignedOrigin(imageHeight, imageWidth);

          if (!DeviceContextHandler.SetBlackOnWhiteStretchBltMode())
            return false;

          // Only the Y offset is multiplied by ScaleFactor; X is used as it is.
          if (!DeviceContextHandler.StretchBlt((int)(-1L * OriginX),
                (int)(-1L * ScaleFactor * OriginY), (int)ScaleFactor * imageWidth, (int)ScaleFactor * imageHeight,
                memoryDeviceContextHandler, 0, 0, imageWidth, imageHeight))
            return false;
        }
        finally
        {
          DeviceContextHandler.EndPage();
        }

        return true;
      }
    }

    public override bool UpdatePrinterContext(string printTicket)
    {
      if (printTicket == null || DeviceContextHandler == null || DevModeHandler == null)
        return false;

      if (!ConvertPrintTicketToDevMode(printTicket))
        return false;

      // The reset comes before the logical-pixel values are read, so CxPage and CyPage reflect the
      // new dev mode.
      DeviceContextHandler.Reset(DevModeHandler);
      CxPage = DeviceContextHandler.LogicalPixelX;
      CyPage = DeviceContextHandler.LogicalPixelY;

      // Calls the base implementation directly, bypassing any override, and ignores its result.
      base.GetOriginOffset(out OriginX, out OriginY);

      ScaleFactor = GetScaleFactor();

      return true;
    }

    protected override bool ConvertPrintTicketToDevMode(string printTicketXml)
    {
      if (!base.ConvertPrintTicketToDevMode(printTicketXml))
        return false;
      PrintTicket ticket = new PrintTicket(printTicketXml);
      OptionMediaSize = ticket.MediaSizeOption;
      return true;
    }

    /// <summary>
    /// The default leaves the origin unchanged; Xtl300Printer and Xtl500Printer override it.
    /// </summary>
    protected virtual bool AdjustCenteredAlignedOrigin(int bitmapHeight, int bitmapWidth) 
    {
      return true;
    }
  }
}
