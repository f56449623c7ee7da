/*
 * A LabelManagerPrinter bound to one fixed printer name, with scale factor one.
 */
namespace DYMO.Printing.Windows.Printers
{
  class LabelManagerXps : LabelManagerPrinter
  {
    public LabelManagerXps() : base("Microsoft XPS Document Writer") { }

    protected override uint GetScaleFactor()
    {
      return 1;
    }
  }
}
