// Stand-in for the maker's label engine (DYMO.Common): length units. The engine measures in twips
// (1440 per inch); WPF measures in device-independent pixels (96 per inch).
using System;

namespace DYMO.Common
{
    public static class LengthConverters
    {
        public const double TwipsPerInch = 1440.0;
        public const double DipsPerInch = 96.0;
        public const double MillimetersPerInch = 25.4;
        /// <summary>Lengths closer than this (in twips) are equal: a twentieth of a point.</summary>
        private const double TwipsTolerance = 1.0;

        public static double TwipsToDips(this double twips) { return twips * DipsPerInch / TwipsPerInch; }

        public static double DipsToTwips(this double dips) { return dips * TwipsPerInch / DipsPerInch; }

        /// <summary>A length in the given unit, in twips.</summary>
        public static double ToTWIPS(this double value, MeasureUnits units)
        {
            switch (units)
            {
                case MeasureUnits.Inches: return value * TwipsPerInch;
                case MeasureUnits.Metric: return value * TwipsPerInch / MillimetersPerInch;
                default: return value;
            }
        }

        /// <summary>A length in twips, in the given unit.</summary>
        public static double FromTWIPS(this double twips, MeasureUnits units)
        {
            switch (units)
            {
                case MeasureUnits.Inches: return twips / TwipsPerInch;
                case MeasureUnits.Metric: return twips * MillimetersPerInch / TwipsPerInch;
                default: return twips;
            }
        }

        public static double ToDIPS(this double value, MeasureUnits units = MeasureUnits.Inches) { return TwipsToDips(ToTWIPS(value, units)); }

        public static double FromDIPS(double dips, MeasureUnits units) { return FromTWIPS(DipsToTwips(dips), units); }

        public static double DipToInch(this double dips) { return dips / DipsPerInch; }

        public static double DipToCm(this double dips) { return dips / DipsPerInch * MillimetersPerInch / 10.0; }

        /// <summary>True when two twip lengths are equal within a twip.</summary>
        public static bool CompareTWIPS(double a, double b) { return Math.Abs(a - b) < TwipsTolerance; }

        /// <summary>True when two twip lengths round to the same whole twip.</summary>
        public static bool CompareTWIPS64(double a, double b) { return (long)Math.Round(a) == (long)Math.Round(b); }
    }
}
