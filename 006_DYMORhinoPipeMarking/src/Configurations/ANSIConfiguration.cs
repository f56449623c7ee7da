/*
 * Supplies the diameter-based sizing rules shared by configurations that derive from this class.
 * It picks a minimum label length from four pipe diameter bands and builds two advisory messages:
 * one when the tape width is too narrow for the pipe, and one when the font is smaller than the
 * band needs. Pipe diameters arrive in twips and are converted with LengthConverters before each
 * comparison. Each recommendation method returns null when there is nothing to advise, and
 * otherwise a localized string formatted for the requested units.
 */
using DYMO.Common;
using DYMO.Rhino.PipeMarking.Resources.LocalizationResources;
using DYMO.DLS.Runtime;
using System;
using System.Linq;
using System.Threading;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    public abstract class ANSIConfiguration : BasePipeMarkingConfiguration
    {
        /// <summary>
        /// Band edges are inclusive, so a diameter of exactly 51 metric units still gets the 8-inch
        /// length rather than 12.
        /// </summary>
        public override double GetMinLength(ELabelWidth labelWidth, double pipeDiameter)
        {
            double length = 0;

            if (pipeDiameter <= LengthConverters.ToTWIPS(51, MeasureUnits.Metric))
            {
                length = LengthConverters.ToTWIPS(8, MeasureUnits.Inches);
            }
            else if (pipeDiameter <= LengthConverters.ToTWIPS(150, MeasureUnits.Metric))
            {
                length = LengthConverters.ToTWIPS(12, MeasureUnits.Inches);
            }
            else if (pipeDiameter <= LengthConverters.ToTWIPS(250, MeasureUnits.Metric))
            {
                length = LengthConverters.ToTWIPS(24, MeasureUnits.Inches);
            }
            else
            {
                length = LengthConverters.ToTWIPS(32, MeasureUnits.Inches);
            }

            // Compares enum values by their numeric order. Widths above One raise the floor to 12
            // inches, so a 40-unit pipe on W41 tape yields 12 inches rather than the band's 8.
            if (labelWidth <= ELabelWidth.One)
            {
                return Math.Max(LengthConverters.ToTWIPS(8, MeasureUnits.Inches), length);
            }
            else
            {
                return Math.Max(LengthConverters.ToTWIPS(12, MeasureUnits.Inches), length);
            }
        }

        public override string GetRecommendedTapeSize(double pipeDiameter, ELabelWidth labelWidth, MeasureUnits units)
        {
            string recommended = null;
            double imdMeters = LengthConverters.FromTWIPS(pipeDiameter, MeasureUnits.Metric);
            double realDiameterMm = 0;

            // Each branch caps the largest diameter that a range of widths may mark. For
            // ThreeQuarter tape on a 60-unit pipe, the first branch sets 32. Widths above W41 in
            // enum order match no branch and get no recommendation.
            if (labelWidth <= ELabelWidth.ThreeQuarter && imdMeters > 32)
            {
                realDiameterMm = 32;
            }
            else if (labelWidth <= ELabelWidth.One && imdMeters > 51)
            {
                realDiameterMm = 51;
            }
            else if (labelWidth <= ELabelWidth.W41 && imdMeters > 150)
            {
                realDiameterMm = 150;
            }

            if (realDiameterMm > 0)
            {
                if (units == MeasureUnits.Metric)
                {
                    recommended = string.Format(PipMarkingLoc.ASMECompliantMetric, ELabelWidthToSizeString(labelWidth,units), realDiameterMm);
                }
                else
                {
                    // Converts the cap to inches at 25.4 per inch and passes it to Fraction with a
                    // denominator of 64, so a cap of 32 becomes about 1.26.
                    recommended = string.Format(PipMarkingLoc.ASMECompliantEnglish, ELabelWidthToSizeString(labelWidth,units), new Fraction(realDiameterMm / 25.4d, 64));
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

            // Diameters below 19 get no font advice at all. Each band compares fontSize against a
            // threshold that is higher than the size it then recommends. For example, a 40-unit
            // pipe with fontSize 60 falls in the 51 band, and 60 is under 72, so 54 is
            // recommended.
            if (imdMeters >= 19)
            {
                if (imdMeters <= 32)
                {
                    if (fontSize < 48)
                    {
                        realFontSize = 36;
                    }
                }
                else if (imdMeters <= 51)
                {
                    if (fontSize < 72)
                    {
                        realFontSize = 54;
                    }
                }
                else if (imdMeters <= 150)
                {
                    if (fontSize < 120)
                    {
                        realFontSize = 90;
                    }
                }
                else if (imdMeters <= 250)
                {
                    if (fontSize < 240)
                    {
                        realFontSize = 180;
                    }
                }
                else
                {
                    if (fontSize < 336)
                    {
                        realFontSize = 252;
                    }
                }
            }

            if (realFontSize > 0)
            {
                if (units == MeasureUnits.Metric)
                {
                    // The diameter is printed with two decimals, using the number format of the
                    // current UI culture.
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
