using DYMO.Common;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Common.Enums
{
    /// <summary>
    /// Offers a method for checking if the Value is in common
    /// <note> workfor flags only </note>>
    /// </summary>
    public static class EnumObjExtension
    {
        /// <summary>
        /// Determins if to value exist in the eslaped value and the value.
        /// </summary>
        /// <param name="tPrinter">value 1</param>
        /// <param name="other">value 2</param>
        /// <returns>True if the eslaped value is in value</returns>
        public static bool ValueIsExist(this EOfficePrinterStatus tPrinter, EOfficePrinterStatus other)
        {
            return (tPrinter & other) == other;
        }
    }

}
