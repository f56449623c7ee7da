/*
 * Printer media categories for filtering; None is the default value, 0.
 */
namespace DYMO.Rhino.Main.Models
{
    public enum EFilterPrinterType
    {
        None,
        DZ_Cassette,
        Sheet,
        Roll
    }
}
