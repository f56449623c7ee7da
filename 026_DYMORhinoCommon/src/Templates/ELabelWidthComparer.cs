/*
 * Orders label widths ascending by their underlying enum values.
 */
using System.Collections.Generic;
using DYMO.Common;

namespace DYMO.Rhino.Common.Templates
{
    public class ELabelWidthComparer : IComparer<ELabelWidth>
    {
        public int Compare(ELabelWidth x, ELabelWidth y)
        {
            // Negative when x's value is smaller, and zero when the values are equal.
            return (int)x - (int)y;
        }
    }
}
