/*
 * Tests the label range parser and the breaker list. ProcessList turns a one-based,
 * comma-separated list of rows and ranges into zero-based row indexes, and LabelRangeRegex decides
 * which inputs are well formed. BreakerList holds pole counts written as text joined by '|'.
 */
using System.Linq;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Misc;
using Xunit;

namespace Rhino.Tests.RhinoCommon
{
    public class LabelRangeHelperTests
    {
        [Fact]
        public void ProcessList_TurnsOneBasedRangesIntoZeroBasedRows()
        {
            // "1,3-5,8" names rows 1, 3, 4, 5 and 8, and each becomes that number minus one.
            Assert.Equal(new[] { 0, 2, 3, 4, 7 }, LabelRangeHelper.ProcessList("1,3-5,8"));
        }

        [Fact]
        public void ProcessList_DropsRowZeroAndNonNumbers_AndTheRegexRejectsMalformedRanges()
        {
            Assert.Empty(LabelRangeHelper.ProcessList("0"));
            Assert.Empty(LabelRangeHelper.ProcessList("x"));
            // A descending range such as 2-0 gives no rows.
            Assert.Empty(LabelRangeHelper.ProcessList("2-0"));

            Assert.Matches(LabelRangeHelper.LabelRangeRegex, "1,3-5,8");
            Assert.DoesNotMatch(LabelRangeHelper.LabelRangeRegex, "1,,2");
            Assert.DoesNotMatch(LabelRangeHelper.LabelRangeRegex, "1-");
            Assert.DoesNotMatch(LabelRangeHelper.LabelRangeRegex, "a");
        }
    }

    public class BreakerListTests
    {
        [Fact]
        public void BreakerString_RoundTripsAndAdjustingKeepsTheBreakersNumbered()
        {
            var list = new BreakerList("1|2|1");
            Assert.Equal(new double[] { 1, 2, 1 }, list.Select(b => b.NumberOfPoles));

            // Growing to 5 adds breakers of 1 pole and numbers all breakers from 1. Shrinking to 2
            // cuts from the end.
            list.AdjustNumber(5);
            Assert.Equal("1|2|1|1|1", list.ToString());
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list.Select(b => b.BreakerNumber));

            list.AdjustNumber(2);
            Assert.Equal("1|2", list.ToString());
        }

        [Fact]
        public void Clone_IsIndependent_AndABadPoleCountIsRefused()
        {
            var list = new BreakerList("1|3");
            var clone = (BreakerList)list.Clone();
            clone.ApplyValueToAllBreakers(2);

            Assert.Equal("1|3", list.ToString());
            Assert.Equal("2|2", clone.ToString());
            Assert.Empty(new BreakerList(""));
            // An empty string gives an empty list. Pole counts are parsed as numbers, so "two"
            // throws FormatException.
            Assert.Throws<System.FormatException>(() => new BreakerList("1|two"));
        }
    }
}
