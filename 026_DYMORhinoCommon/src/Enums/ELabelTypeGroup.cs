/*
 * Label type groups numbered explicitly, so reordering keeps their values.
 */
namespace DYMO.Rhino.Common.Enums
{
    public enum ELabelTypeGroup
    {
        Generic = 0, Wraps = 1, Panels = 2, Breakers = 3, Management = 4, Safety = 5
    }
}
