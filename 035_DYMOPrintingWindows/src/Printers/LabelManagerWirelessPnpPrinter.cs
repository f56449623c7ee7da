/*
 * For portrait jobs, sets the horizontal drawing origin for every tape size from 6 to 24 mm from
 * one fixed table, with no dependence on the Windows version. Landscape jobs, a missing dev mode,
 * and sizes outside the table keep the current OriginX.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  class LabelManagerWirelessPnpPrinter : LabelManagerPrinter
  {
    public LabelManagerWirelessPnpPrinter(string printerName) : base(printerName) { }

    protected override bool AdjustPortraitModeOrigin()
    {
      if (DevModeHandler?.Orientation != DevModeOrientation.PortraitMode) return true;

      switch (OptionMediaSize)
      {
        case PrintTicket.MediaSize.Mm6:
          OriginX = 14;
          break;
        case PrintTicket.MediaSize.Mm9:
          OriginX = 25;
          break;
        case PrintTicket.MediaSize.Mm12:
          OriginX = 48;
          break;
        case PrintTicket.MediaSize.Mm18:
          OriginX = 66;
          break;
        case PrintTicket.MediaSize.Mm24:
          OriginX = 32;
          break;
      }

      return true;
    }
  }
}
