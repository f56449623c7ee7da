/*
 * For portrait jobs, replaces the horizontal drawing origin for 6, 9 and 12 mm tape before
 * LabelManagerPrinter draws the bitmap; 6 and 9 mm also depend on the Windows version.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  class LabelManager280Printer : LabelManagerPrinter
  {
    public LabelManager280Printer(string printerName) : base(printerName) { }

    protected override bool AdjustPortraitModeOrigin()
    {
      if (DevModeHandler?.Orientation != DevModeOrientation.PortraitMode) return true;

      switch (OptionMediaSize)
      {
        case PrintTicket.MediaSize.Mm6:
        case PrintTicket.MediaSize.Mm9:
          OriginX = IsWindows8OrGreater() ? 14u : 13u;
          break;
        case PrintTicket.MediaSize.Mm12:
          OriginX = 6;
          break;
      }

      return true;
    }
  }
}
