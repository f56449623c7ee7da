/*
 * For portrait jobs, picks a horizontal origin for 6, 9 and 12 mm tape, with the whole table
 * chosen by whether Windows 8 or later is running. On newer systems 6 and 9 mm get 14 and 12 mm
 * gets 5; otherwise they get 12, 12 and 4. Other sizes and landscape jobs keep the current
 * OriginX.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  class LabelManagerPnpPrinter : LabelManagerPrinter
  {
    public LabelManagerPnpPrinter(string printerName) : base(printerName) { }

    protected override bool AdjustPortraitModeOrigin()
    {
      if (DevModeHandler?.Orientation != DevModeOrientation.PortraitMode) return true;

      if (IsWindows8OrGreater())
      {
        switch (OptionMediaSize)
        {
          case PrintTicket.MediaSize.Mm6:
            OriginX = 14;
            break;
          case PrintTicket.MediaSize.Mm9:
            OriginX = 14;
            break;
          case PrintTicket.MediaSize.Mm12:
            OriginX = 5;
            break;
        }
      }
      else
      {
        switch (OptionMediaSize)
        {
          case PrintTicket.MediaSize.Mm6:
            OriginX = 12u;
            break;
          case PrintTicket.MediaSize.Mm9:
            OriginX = 12u;
            break;
          case PrintTicket.MediaSize.Mm12:
            OriginX = 4u;
            break;
        }
      }

      return true;
    }
  }
}
