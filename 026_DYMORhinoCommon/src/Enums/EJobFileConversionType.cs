/*
 * Job file conversions, each its own bit so they can combine.
 */
namespace DYMO.Rhino.Common.Enums
{
    public enum EJobFileConversionType
    {
        SwapToSheet = 0x1, SwapToCassette = 0x2, DataRowReduction = 0x4
    }
}
