/*
 * Provides a second set of diameter-based sizing rules for configurations derived from it,
 * following the same pattern as the ANSI-based class but with metric bands. It covers a minimum
 * label length, a cap on tape width and a check on font size. Diameters in twips are converted
 * through LengthConverters. Each recommendation method returns null when the current choice
 * already suits its band, and otherwise a localized message formatted for the requested units.
 */
using DYMO.Common;
using DYMO.Rhino.PipeMarking.Resources.LocalizationResources;
using DYMO.DLS.Runtime;
using System;
using System.Linq;
using System.Threading;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    public abstract class AdditionalConfiguration : BasePipeMarkingConfiguration
    {
        public override double GetMinLength(ELabelWidth labelWidth, double pipeDiameter)
        {
            double length = 0;

            // Band edges are exclusive here, so a diameter of exactly 30 metric units falls into
            // the 350 band, not the 230 one.
            if (pipeDiameter < LengthConverters.ToTWIPS(30, MeasureUnits.Metric))
            {
                length = LengthConverters.ToTWIPS(230, MeasureUnits.Metric);
            }
            else if (pipeDiameter < LengthConverters.ToTWIPS(100, MeasureUnits.Metric))
            {
                length = LengthConverters.ToTWIPS(350, MeasureUnits.Metric);
            }
            else if (pipeDiameter < LengthConverters.ToTWIPS(250, MeasureUnits.Metric))
            {
                length = LengthConverters.ToTWIPS(680, MeasureUnits.Metric);
            }
            else
            {
                length = LengthConverters.ToTWIPS(820, MeasureUnits.Metric);
            }

            return Math.Max(LengthConverters.ToTWIPS(75, MeasureUnits.Metric), length);
        }

        public override string GetRecommendedTapeSize(double pipeDiameter, ELabelWidth labelWidth, MeasureUnits units)
        {
            string recommended = null;
            double imdMeters = LengthConverters.FromTWIPS(pipeDiameter, MeasureUnits.Metric);
            double realDiameterMm = 0;

            // Four width caps, one more than the ANSI rules, because W53 tape is limited to 160.
            // For One tape on a 70-unit pipe, the second branch sets 50. Widths above W53 in enum
            // order never get a recommendation.
            if (labelWidth <= ELabelWidth.ThreeQuarter && imdMeters > 30)
            {
                realDiameterMm = 30;
            }
            else if (labelWidth <= ELabelWidth.One && imdMeters > 50)
            {
                realDiameterMm = 50;
            }
            else if (labelWidth <= ELabelWidth.W41 && imdMeters > 80)
            {
                realDiameterMm = 80;
            }
            else if (labelWidth <= ELabelWidth.W53 && imdMeters > 160)
            {
                realDiameterMm = 160;
            }

            // A cap of zero means no branch matched, and the method returns null.
            if (realDiameterMm > 0)
            {
                if (units == MeasureUnits.Metric)
                {
                    recommended = string.Format(PipMarkingLoc.ASMECompliantMetric, ELabelWidthToSizeString(labelWidth, units), realDiameterMm);
                }
                else
                {
                    recommended = string.Format(PipMarkingLoc.ASMECompliantEnglish, ELabelWidthToSizeString(labelWidth, units), new Fraction(realDiameterMm / 25.4d, 64));
                }
            }

            return recommended;
        }

        public override string GetRecommendedFontSize(double pipeDiameter, ELabelWidth labelWidth, MeasureUnits units, double fontSize)
        {
            string recommended = null;
            double imdMeters = LengthConverters.FromTWIPS(pipeDiameter, MeasureUnits.Metric);
            double imdInches = LengthConverters.FromTWIPS(pipeDiameter, MeasureUnits.Inches);
            double realFontSize = 0;
            // Treats fontSize as units of 96 per inch and converts it to millimetres, so a
            // fontSize of 48 gives 12.7.
            double fontSizeMm = fontSize * 25.4 / 96;

            // There is no lower diameter cutoff here, so even the smallest pipes get font advice.
            // For example, a 100-unit pipe with fontSize 96 converts to 25.4, falls in the 130
            // band and is under 40, so 113 is recommended.
            if (imdMeters < 30)
            {
                if (fontSizeMm < 12.5)
                {
                    realFontSize = 35;
                }
            }
            else if (imdMeters <= 50)
            {
                if (fontSizeMm < 20)
                {
                    realFontSize = 56;
                }
            }
            else if (imdMeters <= 80)
            {
                if (fontSizeMm < 25)
                {
                    realFontSize = 70;
                }
            }
            else if (imdMeters <= 130)
            {
                if (fontSizeMm < 40)
                {
                    realFontSize = 113;
                }
            }
            else if (imdMeters <= 160)
            {
                if (fontSizeMm < 50)
                {
                    realFontSize = 141;
                }
            }
            else if (imdMeters <= 240)
            {
                if (fontSizeMm < 63)
                {
                    realFontSize = 178;
                }
            }
            else
            {
                if (fontSizeMm < 80)
                {
                    realFontSize = 226;
                }
            }

            if (realFontSize > 0)
            {
                if (units == MeasureUnits.Metric)
                {
                    // Uses the same output as the ANSI rules: the diameter with two decimals in
                    // the UI culture, or in inch mode a Fraction built with denominator 64.
                    recommended = string.Format(PipMarkingLoc.ASMEFontMetric, string.Format(Thread.CurrentThread.CurrentUICulture.NumberFormat, "{0:0.00}", imdMeters), realFontSize);
                }
                else
                {
                    Fraction fraction = new Fraction(imdInches, 64);
                    recommended = string.Format(PipMarkingLoc.ASMEFontEnglish, fraction.ToString(), realFontSize);
                }
            }

            return recommended;
        }
    }
}
