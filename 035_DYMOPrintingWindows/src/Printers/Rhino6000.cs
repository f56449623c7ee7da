/*
 * XTL printing variant that takes the requested origin directly, truncated to whole units, and
 * never scales.
 */
using DYMO.Printer.Windows.Base.PrintTicketApi;

namespace DYMO.Printing.Windows.Printers
{
  internal class Rhino6000 : XtlPrinter
  {
    public Rhino6000(string printerName) : base(printerName) { }

    public override void SetOriginOffset(double originX, double originY)
    {
      // A (0, 0) request leaves the current origin untouched.
      if (originX == 0.0 && originY == 0.0)
        return;
      OriginX = (uint)originX;
      OriginY = (uint)originY;
    }

    protected override uint GetScaleFactor()
    {
      return 1;
    }
  }
}
