/*
 * Targets the Microsoft XPS Document Writer queue with scaling fixed at 1.
 */
namespace DYMO.Printing.Windows.Printers
{
  internal class LabelWriterXps : LabelWriterPrinter
  {
    public LabelWriterXps() : base("Microsoft XPS Document Writer") { }

    protected override uint GetScaleFactor()
    {
      return 1;
    }
  }
}
