/*
 * Runs the XTL path against the XPS Document Writer, with scaling fixed at 1.
 */
namespace DYMO.Printing.Windows.Printers
{
  internal class XtlXps : XtlPrinter
  {
    public XtlXps() : base("Microsoft XPS Document Writer") { }
    protected override uint GetScaleFactor()
    {
      return 1;
    }
  }
}
