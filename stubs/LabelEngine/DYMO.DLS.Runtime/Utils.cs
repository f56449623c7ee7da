// Stand-in for the maker's label engine (DYMO.DLS.Runtime): unit helpers and small collections.
using System;
using System.Collections.Generic;

namespace DYMO.DLS.Runtime
{
    public static class Utils
    {
        /// <summary>Typographic points (72 per inch) to device-independent pixels (96 per inch).</summary>
        public static double PointsToDip(double points) { return points * 96.0 / 72.0; }

        public static double DipToPoints(double dips) { return dips * 72.0 / 96.0; }
    }

    /// <summary>The consumables a printer takes.</summary>
    public class PrinterPapers<T> : List<T> where T : IConsumable
    {
        public PrinterPapers() { }
        public PrinterPapers(IEnumerable<T> papers) : base(papers) { }
    }
}
