/*
 * Recenters the XTL 300 image across the tape. For the recorded media size, it sets the origin to
 * half of what is left after subtracting a fixed amount from the bitmap dimension. Portrait
 * adjusts OriginY from the bitmap height, and landscape adjusts OriginX from the bitmap width.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;

namespace DYMO.Printing.Windows.Printers
{
  internal class Xtl300Printer : XtlPrinter
  {
    public Xtl300Printer(string printerName) : base(printerName) { }

    protected override bool AdjustCenteredAlignedOrigin(int bitmapHeight, int bitmapWidth)
    {
      // A missing DevModeHandler makes both orientation checks false, so nothing changes.
      if (DevModeHandler?.Orientation == DevModeHandler.DevModeOrientation.Portrait)
      {
        // Sizes without a case, including Unknown, leave OriginY as it was.
        switch (OptionMediaSize)
        {
          case PrintTicket.MediaSize.Mm6:
            // Integer halving truncates: a 200-high bitmap on Mm12 gives (200 - 134) / 2 = 33, and
            // a 201-high one also gives 33.
            OriginY = (uint)((bitmapHeight - 68) / 2);
            break;
          case PrintTicket.MediaSize.Mm9:
            OriginY = (uint)((bitmapHeight - 94) / 2);
            break;
          case PrintTicket.MediaSize.Mm12:
            OriginY = (uint)((bitmapHeight - 134) / 2);
            break;
          case PrintTicket.MediaSize.Mm18:
            OriginY = (uint)((bitmapHeight - 220) / 2);
            break;
          case PrintTicket.MediaSize.Mm24:
            OriginY = (uint)((bitmapHeight - 256) / 2);
            break;
        }
      }

      if (DevModeHandler?.Orientation == DevModeHandler.DevModeOrientation.Landscape)
      {
        // Sizes without a case leave OriginX as it was.
        switch (OptionMediaSize)
        {
          case PrintTicket.MediaSize.Mm6:
            // Example: a 173-wide bitmap on Mm6 gives (173 - 73) / 2 = 50.
            OriginX = (uint)((bitmapWidth - 73) / 2);
            break;
          case PrintTicket.MediaSize.Mm9:
            OriginX = (uint)((bitmapWidth - 106) / 2);
            break;
          case PrintTicket.MediaSize.Mm12:
            OriginX = (uint)((bitmapWidth - 150) / 2);
            break;
          case PrintTicket.MediaSize.Mm18:
            OriginX = (uint)((bitmapWidth - 224) / 2);
            break;
          case PrintTicket.MediaSize.Mm24:
            OriginX = (uint)((bitmapWidth - 256) / 2);
            break;
        }
      }

      return true;
    }
  }
}
