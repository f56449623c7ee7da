/*
 * Keeps an observable, ordered list of breakers and converts it to and from text: each breaker's
 * pole count, joined by '|', with each breaker numbered by its one-based position. The string
 * constructor and Parse build the list from that text, and ToString writes it back. AdjustNumber
 * only adds or removes at the end, so the numbers stay consecutive. Clone makes a new descriptor
 * for each breaker, so later changes to the copy's descriptors do not reach the source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DYMO.Common;

namespace DYMO.Rhino.Common.Misc
{
    public class BreakerList : RangeObservableCollection<BreakerDescriptor>, ICloneable
    {
        private const char Separator = '|';
        private const double DefaultNumberOfPoles = 1;

        public BreakerList()
        {
        }

        public BreakerList(string breakerListString)
        {
            foreach (BreakerDescriptor breaker in Parse(breakerListString))
            {
                Add(breaker);
            }
        }

        /// <summary>
        /// Reads "1|1|2" into breakers numbered 1, 2, 3 with those poles. An empty or null string
        /// gives no breakers; a part that is no number throws FormatException.
        /// </summary>
        public static IEnumerable<BreakerDescriptor> Parse(string breakerListString)
        {
            var breakers = new List<BreakerDescriptor>();
            if (string.IsNullOrEmpty(breakerListString))
            {
                return breakers;
            }

            foreach (string poles in breakerListString.Split(Separator))
            {
                // Invariant culture means a value such as "1.5" reads the same on any machine
                // locale, matching the form ToString writes.
                breakers.Add(new BreakerDescriptor(breakers.Count + 1, double.Parse(poles, NumberStyles.Float, CultureInfo.InvariantCulture)));
            }
            return breakers;
        }

        /// <summary>
        /// Adds one-pole breakers at the end, or removes the last ones, until there are
        /// totalBreakers.
        /// </summary>
        public void AdjustNumber(int totalBreakers)
        {
            if (totalBreakers < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(totalBreakers));
            }
            // Example: with 4 breakers and totalBreakers 2, breakers 4 and 3 are removed; with
            // totalBreakers 6 instead, breakers 5 and 6 are added with one pole each.
            while (Count > totalBreakers)
            {
                RemoveAt(Count - 1);
            }
            while (Count < totalBreakers)
            {
                Add(new BreakerDescriptor(Count + 1, DefaultNumberOfPoles));
            }
        }

        public void ApplyValueToAllBreakers(double numberOfPoles)
        {
            foreach (BreakerDescriptor breaker in this)
            {
                // Changes the existing descriptors in place, so a clone made earlier keeps its own
                // values.
                breaker.NumberOfPoles = numberOfPoles;
            }
        }

        public override string ToString()
        {
            return string.Join(Separator.ToString(), this.Select(b => b.NumberOfPoles.ToString(CultureInfo.InvariantCulture)));
        }

        public object Clone()
        {
            var clone = new BreakerList();
            foreach (BreakerDescriptor breaker in this)
            {
                clone.Add(new BreakerDescriptor(breaker.BreakerNumber, breaker.NumberOfPoles));
            }
            return clone;
        }
    }
}
