/*
 * Three filter categories: label type, color and dimension.
 */
namespace DYMO.Rhino.Common.Misc
{
    public enum FilterType
    {
        LabelType,
        Color,
        Dimension,
    }
}
