/*
 * For portrait jobs, sets the horizontal drawing origin for each tape size from 6 to 24 mm; only 9
 * mm depends on the Windows version. Landscape jobs and other sizes, such as PreSized or Unknown,
 * keep the current OriginX, which StartPrintJob and UpdatePrinterContext reset to 0.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  class LabelManager500TsPrinter : LabelManagerPrinter
  {
    public LabelManager500TsPrinter(string printerName) : base(printerName) { }

    protected override bool AdjustPortraitModeOrigin()
    {
      if (DevModeHandler?.Orientation != DevModeOrientation.PortraitMode) return true;

      switch (OptionMediaSize)
      {
        case PrintTicket.MediaSize.Mm6:
          OriginX = 14u;
          break;
        case PrintTicket.MediaSize.Mm9:
          OriginX = IsWindows8OrGreater() ? 26u : 18u;
          break;
        case PrintTicket.MediaSize.Mm12:
          OriginX = 50u;
          break;
        case PrintTicket.MediaSize.Mm18:
          OriginX = 60u;
          break;
        case PrintTicket.MediaSize.Mm24:
          OriginX = 26u;
          break;
      }

      return true;
    }
  }
}
