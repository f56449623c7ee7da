/*
 * Renders a GDI bitmap onto one LabelWriter page and works out where that bitmap lands.
 * ConvertPrintTicketToDevMode clears and then sets the custom-label flag and, for two exact custom
 * media sizes, fixed patched origins, so those only take effect if it has run before
 * SetOriginOffset. SetOriginOffset reads them to choose the origin and to decide whether the X
 * offset is scaled. AddLabelToPrintJob then shifts the blit by the negated origin, multiplied by
 * the factor from GetScaleFactor.
 */
using System;
using DYMO.Printer.Windows.Base.PrintTicketApi;
using DYMO.Printer.Windows.Base.WinGdiApi;
using SysMath = System.Math;

namespace DYMO.Printing.Windows.Printers
{
  internal class LabelWriterPrinter : DymoPrinterBase
  {
    /// <summary>
    /// Set when the last converted print ticket had a custom media size; it makes SetOriginOffset
    /// apply an offset even when both requested values are zero or negative.
    /// </summary>
    private bool _isCustomLabel;
    /// <summary>
    /// When true, AddLabelToPrintJob multiplies OriginX by ScaleFactor; when false the X offset is
    /// used unscaled, while Y is scaled either way.
    /// </summary>
    private bool _isDlsOffset;
    /// <summary>
    /// Fixed origin chosen by ConvertPrintTicketToDevMode for the two recognized custom sizes; zero
    /// in both means none, and SetOriginOffset then converts the requested values instead.
    /// </summary>
    private int _patchedOriginX;
    private int _patchedOriginY;
    /// <summary>
    /// Multiplier for the requested origin in SetOriginOffset: 10.0 becomes 31.25, rounded to 31.
    /// </summary>
    private const double DpiConversationFactor = 3.125;

    public LabelWriterPrinter(string printerName)
      : base(printerName)
    {
    }

    public override bool AddLabelToPrintJob(IntPtr hBitmap)
    {
      if (hBitmap == IntPtr.Zero || DeviceContextHandler == null)
        return false;

      // The memory DC holds the source bitmap for StretchBlt and is disposed on every return path
      // out of this block.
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

        // Once StartPage has succeeded, every later exit passes through the finally, so EndPage
        // closes the page even when a setup step fails.
        try
        {
          // Isotropic mode with window and viewport extents both set to the page size maps one
          // logical unit to one device pixel, so the sizes and offsets below are in device pixels.
          if (!DeviceContextHandler.SetMmIsotropicMapMode())
            return false;

          if (!DeviceContextHandler.SetWindowExtEx((int)CxPage, (int)CyPage))
            return false;

          if (!DeviceContextHandler.SetViewportExtEx((int)CxPage, (int)CyPage))
            return false;

          if (!DeviceContextHandler.SetViewportOrgEx(0, 0))
            return false;

          if (!DeviceContextHandler.SetHalftoneStretchBltMode())
            return false;

          if (!DeviceContextHandler.SetBrushOrgEx(0, 0))
            return false;

          // Negative offsets move the image up and left so the origin region is cut off; the
          // product is taken in long so negating a uint does not wrap. With ScaleFactor 2 and
          // OriginX 31 this gives -62 with the offset flag and -31 without it.
          var xPos = (int)(_isDlsOffset ? -1L * ScaleFactor * OriginX : -1L * OriginX);
          var yPos = -1 * (int)ScaleFactor * (int)OriginY;

          // The destination is the bitmap enlarged by ScaleFactor in both directions: a 300x100
          // image at factor 2 covers 600x200 device pixels.
          if (!DeviceContextHandler.StretchBlt(xPos, yPos, (int)ScaleFactor * imageWidth, (int)ScaleFactor * imageHeight, memoryDeviceContextHandler, 0, 0, imageWidth, imageHeight))
            return false;
        }
        finally
        {
          DeviceContextHandler.EndPage();
        }

        return true;
      }
    }

    protected override uint GetScaleFactor()
    {
      // Returns 2 when either logical-pixel value is 600, and 1 otherwise, including when there is
      // no device context.
      if (DeviceContextHandler == null || (DeviceContextHandler.LogicalPixelX != 600 && DeviceContextHandler.LogicalPixelY != 600))
        return 1;
      return 2;
    }

    public override void SetOriginOffset(double originX, double originY)
    {
      // An offset is applied for custom labels or when either requested value is positive;
      // otherwise only the scaling flag is cleared, and OriginX and OriginY keep their current
      // values.
      if (_isCustomLabel || originX > 0.0 || originY > 0.0)
      {
        // Patched origins take precedence over the requested values whenever either of them is
        // nonzero.
        if (_patchedOriginX == 0 && _patchedOriginY == 0)
        {
          OriginX = (uint)SysMath.Round(originX * DpiConversationFactor);
          OriginY = (uint)SysMath.Round(originY * DpiConversationFactor);
        }
        else
        {
          OriginX = (uint)_patchedOriginX;
          OriginY = (uint)_patchedOriginY;
        }

        _isDlsOffset = true;
      }
      else
      {
        _isDlsOffset = false;
      }
    }

    protected override bool GetOriginOffset(out uint originX, out uint originY)
    {
      if (DeviceContextHandler == null)
        return base.GetOriginOffset(out originX, out originY);

      // Reads the printer's physical offsets, swapping X and Y when only the vertical
      // logical-pixel value is 600. If neither value is 600, it falls back to comparing physical
      // sizes, and to the base result when they are equal.
      if (DeviceContextHandler.LogicalPixelX == 600)
      {
        originX = (uint)DeviceContextHandler.PhysicalOffsetX;
        originY = (uint)DeviceContextHandler.PhysicalOffsetY;
      }
      else if (DeviceContextHandler.LogicalPixelY == 600)
      {
        originX = (uint)DeviceContextHandler.PhysicalOffsetY;
        originY = (uint)DeviceContextHandler.PhysicalOffsetX;
      }
      else
      {
        //Not common case, but some clients send the wrong device mode
        //LabelWriter orientation decision is not enough
        //It's reasonable to use the physical orientation check in this case
        uint horizontalSize = DeviceContextHandler.HorizontalSize;
        uint verticalSize = DeviceContextHandler.VerticalSize;
        if (horizontalSize > verticalSize)
        {
          originX = (uint)DeviceContextHandler.PhysicalOffsetX;
          originY = (uint)DeviceContextHandler.PhysicalOffsetY;
        }
        else
        {
          if (horizontalSize < verticalSize)
          {
            originX = (uint)DeviceContextHandler.PhysicalOffsetY;
            originY = (uint)DeviceContextHandler.PhysicalOffsetX;
          }
          else
            return base.GetOriginOffset(out originX, out originY);
        }
      }

      // Every path that does not defer to the base reports false, even though originX and originY
      // have been filled.
      return false;
    }

    protected override bool ConvertPrintTicketToDevMode(string printTicketXml)
    {
      // Reset before conversion so that a previous ticket's custom flag or patched origin does not
      // carry over to this one.
      _isCustomLabel = false;
      _patchedOriginX = 0;
      _patchedOriginY = 0;
      var done = base.ConvertPrintTicketToDevMode(printTicketXml);
      // A failed base conversion is passed through; every later early exit reports success and
      // keeps the base conversion as it is.
      if (!done || DevModeHandler == null)
        return done;
      var ticket = new PrintTicket(printTicketXml);
      if (!ticket.IsCustomMediaSize)
        return true;
      _isCustomLabel = true;
      if (!DevModeHandler.HasFormName)
        return true;
      var actualMediaSizeHeight = ticket.MediaSizeHeight;
      var actualMediaSizeWidth = ticket.MediaSizeWidth;
      if (actualMediaSizeHeight <= 0 || actualMediaSizeWidth <= 0)
        return true;
      // Only these two exact height and width pairs go on; any other custom size stops here.
      if ((actualMediaSizeHeight != 21082 || actualMediaSizeWidth != 140377) &&
          (actualMediaSizeHeight != 48853 || actualMediaSizeWidth != 70697))
        return true;
      // Width feeds PaperLength and height feeds PaperWidth, each divided by 100 with truncation:
      // 140377 becomes 1403 and 21082 becomes 210, while 70697 and 48853 become 706 and 488.
      DevModeHandler.PaperLength = (short)(actualMediaSizeWidth / 100);
      DevModeHandler.PaperWidth = (short)(actualMediaSizeHeight / 100);
      // Patched origins are set only in portrait; in landscape they stay zero, but the form name
      // is still reset.
      if (DevModeHandler.PaperLength == 1403 && DevModeHandler.PaperWidth == 210 &&
          DevModeHandler.Orientation == DevModeHandler.DevModeOrientation.Portrait)
      {
        _patchedOriginX = 66;
        _patchedOriginY = 12;
      }
      else if (DevModeHandler.PaperLength == 706 && DevModeHandler.PaperWidth == 488 &&
               DevModeHandler.Orientation == DevModeHandler.DevModeOrientation.Portrait)
      {
        _patchedOriginX = 66;
        _patchedOriginY = 0;
      }
      DevModeHandler.ResetFormName(true);
      return true;
    }
  }
}
