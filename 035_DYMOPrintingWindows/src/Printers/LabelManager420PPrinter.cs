/*
 * For portrait jobs, replaces the horizontal origin that LabelManagerPrinter uses when drawing. 6
 * and 9 mm tape get values that depend on whether Windows 8 or later is running, 12 and 18 mm get
 * fixed ones, and other sizes keep the current OriginX.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  class LabelManager420PPrinter : LabelManagerPrinter
  {
    public LabelManager420PPrinter(string printerName) : base(printerName) { }

    protected override bool AdjustPortraitModeOrigin()
    {
      if (DevModeHandler?.Orientation != DevModeOrientation.PortraitMode) return true;

      switch (OptionMediaSize)
      {
        case PrintTicket.MediaSize.Mm6:
          OriginX = IsWindows8OrGreater() ? 15u : 12u;
          break;
        case PrintTicket.MediaSize.Mm9:
          OriginX = IsWindows8OrGreater() ? 14u : 13u;
          break;
        case PrintTicket.MediaSize.Mm12:
          OriginX = 28;
          break;
        case PrintTicket.MediaSize.Mm18:
          OriginX = 20;
          break;
      }

      return true;
    }
  }
}
