using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DYMO.Rhino.Common.HelperClasses
{
    public static class LabelRangeHelper
    {
        #region Properties

        public static Regex LabelRangeRegex
        {
            get { return new Regex(@"^((\d+\-\d+|\d+)|(\,\d+\-\d+|\,\d+))+$"); }
        }


        #endregion

        #region Methods

        /*
         * Used to parse a label range string, e.g: "1,3-5,8,10,13-14"
         * into a list of integers containing the individual records
         * e.g. from the previous example would be 
         * 0,2,3,4,7,9,12,13
         * Note: It's zero-based, not 1-based 
             
         */
        public static List<int> ProcessList(string range)
        {
            return range.Split(',').SelectMany(ProcessSubstring).ToList();            
        }

        private static IEnumerable<int> ProcessSubstring(string rangeString)
        {
            string[] p = rangeString.Split('-');
            if (p.Length > 1)
            {
                //when we have a value that contains a '-' assume this is a range
                short head, tail;
                if (short.TryParse(p[0], NumberStyles.Any, CultureInfo.CurrentCulture, out head) &&
                    short.TryParse(p[1], NumberStyles.Any, CultureInfo.CurrentCulture, out tail))
                {
                    if (head >= 1)
                    {
                        if (tail < 1)
                        {
                            yield break;
                        }
                        if (head > tail)
                        {
                            yield return head - 1;
                        }
                        else
                        {
                            foreach (int i in Enumerable.Range(head - 1, tail - head + 1))
                            {
                                yield return i;
                            }
                        }
                    }
                }
            }
            else
            {
                //otherwise it is a single page.
                short single;
                if (short.TryParse(p[0], NumberStyles.Any, CultureInfo.CurrentCulture, out single))
                {
                    if (single < 1)
                    {
                        yield break;
                    }
                    yield return single - 1;
                }

            }
        }

        #endregion
    }
}
