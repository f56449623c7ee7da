/*
 * Leaves the origin as it is for every orientation and tape size, so bitmaps are drawn at the
 * unadjusted OriginX and OriginY.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;
using static DYMO.Printer.Windows.Base.PrintTicketApi.DevModeHandler;

namespace DYMO.Printing.Windows.Printers
{
  class LabelManager640Printer : LabelManagerPrinter
  {
    public LabelManager640Printer(string printerName) : base(printerName) { }

    protected override bool AdjustPortraitModeOrigin()
    {
      return true;
    }
  }
}
