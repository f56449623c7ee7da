/*
 * Label type groups numbered explicitly, so reordering keeps their values.
 */
namespace DYMO.Rhino.Common.Enums
{
    public enum ELabelTypeGroup
    {
        Generic = 0, Wraps = 1, Panels = 2, Breakers = 3, Management = 4, Safety = 5,
        Common, Group2, Custom2, Tape, ORGANIZATION, Electronic, Portable, Multi, Industrial, Wrap, ArcFlash, Electronics, EngineeringCustom
    }
}
