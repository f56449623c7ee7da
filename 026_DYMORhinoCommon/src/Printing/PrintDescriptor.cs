/*
 * Item descriptor specialized to a bool value, with no members of its own.
 */
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.Common.Printing
{
    public class PrintDescriptor : ItemDescriptor<bool>
    {
    }
}
