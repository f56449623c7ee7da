/*
 * Two severity levels for a print interruption; Error has the higher numeric value.
 */
namespace DYMO.Rhino.Common.Printing.Models
{
    public enum EPrintInterruptSeverity
    {
        Caution = 0,
        Error = 1
    }
}
