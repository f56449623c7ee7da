/*
 * Portrait-only origin table for the DUO Tape class: 6 and 9 mm tape take
 * Windows-version-dependent OriginX values, and 12 and 18 mm take fixed ones. Landscape jobs leave
 * OriginX unchanged.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  class LabelManager450DuoPrinter : LabelManagerPrinter
  {
    public LabelManager450DuoPrinter(string printerName) : base(printerName) { }

    protected override bool AdjustPortraitModeOrigin()
    {
      // A null DevModeHandler makes this comparison true, so nothing changes.
      if (DevModeHandler?.Orientation != DevModeOrientation.PortraitMode) return true;

      switch (OptionMediaSize)
      {
        case PrintTicket.MediaSize.Mm6:
          OriginX = IsWindows8OrGreater() ? 9u : 8u;
          break;
        case PrintTicket.MediaSize.Mm9:
          OriginX = IsWindows8OrGreater() ? 14u : 13u;
          break;
        case PrintTicket.MediaSize.Mm12:
          OriginX = 21;
          break;
        case PrintTicket.MediaSize.Mm18:
          OriginX = 28;
          break;
      }

      return true;
    }
  }
}
