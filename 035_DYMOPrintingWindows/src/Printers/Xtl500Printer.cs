/*
 * Uses the same centering scheme as the XTL 300 printer, with its own subtracted amounts and two
 * extra media sizes, Mm41 and Mm54. Portrait sets OriginY from the bitmap height and landscape
 * sets OriginX from the bitmap width, each to half the leftover space.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;

namespace DYMO.Printing.Windows.Printers
{
  internal class Xtl500Printer : XtlPrinter
  {
    public Xtl500Printer(string printerName) : base(printerName) { }

    protected override bool AdjustCenteredAlignedOrigin(int bitmapHeight, int bitmapWidth)
    {
      // With no DevModeHandler, neither orientation branch runs and the origin is left as it was.
      if (DevModeHandler?.Orientation == DevModeHandler.DevModeOrientation.Portrait)
      {
        // Unlisted sizes, including Unknown, keep the current OriginY.
        switch (OptionMediaSize)
        {
          case PrintTicket.MediaSize.Mm6:
            OriginY = (uint)((bitmapHeight - 68) / 2);
            break;
          case PrintTicket.MediaSize.Mm9:
            OriginY = (uint)((bitmapHeight - 98) / 2);
            break;
          case PrintTicket.MediaSize.Mm12:
            OriginY = (uint)((bitmapHeight - 138) / 2);
            break;
          case PrintTicket.MediaSize.Mm18:
            OriginY = (uint)((bitmapHeight - 220) / 2);
            break;
          case PrintTicket.MediaSize.Mm24:
            OriginY = (uint)((bitmapHeight - 276) / 2);
            break;
          case PrintTicket.MediaSize.Mm41:
            OriginY = (uint)((bitmapHeight - 477) / 2);
            break;
          case PrintTicket.MediaSize.Mm54:
            // Example: a 700-high bitmap on Mm54 gives (700 - 631) / 2 = 34.
            OriginY = (uint)((bitmapHeight - 631) / 2);
            break;
        }
      }

      if (DevModeHandler?.Orientation == DevModeHandler.DevModeOrientation.Landscape)
      {
        // Landscape amounts differ from the portrait ones for the same size; unlisted sizes keep
        // the current OriginX.
        switch (OptionMediaSize)
        {
          case PrintTicket.MediaSize.Mm6:
            OriginX = (uint)((bitmapWidth - 75) / 2);
            break;
          case PrintTicket.MediaSize.Mm9:
            OriginX = (uint)((bitmapWidth - 106) / 2);
            break;
          case PrintTicket.MediaSize.Mm12:
            OriginX = (uint)((bitmapWidth - 146) / 2);
            break;
          case PrintTicket.MediaSize.Mm18:
            OriginX = (uint)((bitmapWidth - 224) / 2);
            break;
          case PrintTicket.MediaSize.Mm24:
            OriginX = (uint)((bitmapWidth - 292) / 2);
            break;
          case PrintTicket.MediaSize.Mm41:
            OriginX = (uint)((bitmapWidth - 489) / 2);
            break;
          case PrintTicket.MediaSize.Mm54:
            // Example: a 700-wide bitmap on Mm54 gives (700 - 639) / 2 = 30, with the odd
            // remainder dropped.
            OriginX = (uint)((bitmapWidth - 639) / 2);
            break;
        }
      }

      return true;
    }
  }
}
