/*
 * Checks the pipe-marking configurations against fixed values: minimum label length by pipe
 * diameter and tape width, advice to use a wider tape, and advice to use a larger font. Lengths
 * are passed and compared in twips, built from millimetres or inches by the two helpers. Advice
 * comes back as text, or null when none is needed, and is checked only by the numbers it contains.
 */
using System.Globalization;
using System.Threading;
using DYMO.Common;
using DYMO.Rhino.PipeMarking.Configurations;
using Xunit;

namespace Rhino.Tests.PluginsA
{
    /// <summary>
    /// The pipe-marking standards' rules: minimum label length by pipe diameter, the tape width and the
    /// font size each standard asks for. ASME layouts follow the ANSI rules, Other layouts the metric ones.
    /// </summary>
    public class PipeMarkingConfigurationTests
    {
        /// <summary>
        /// Expected lengths go through the same twip conversion as the diameters, and the
        /// comparisons below allow three decimal places.
        /// </summary>
        private static double Mm(double mm) => LengthConverters.ToTWIPS(mm, MeasureUnits.Metric);
        private static double Inches(double inches) => LengthConverters.ToTWIPS(inches, MeasureUnits.Inches);

        public PipeMarkingConfigurationTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test, and the
            // messages are read from the neutral resources whatever the machine's language.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void Asme_minimum_length_steps_with_pipe_diameter_and_is_at_least_twelve_inches_on_wide_tape()
        {
            var asme = new ASME01Configuration();

            // The step from 8 to 12 inches falls between 51 and 52 mm of diameter, and the step
            // from 24 to 32 inches between 250 and 251 mm.
            Assert.Equal(Inches(8), asme.GetMinLength(ELabelWidth.One, Mm(51)), 3);
            Assert.Equal(Inches(12), asme.GetMinLength(ELabelWidth.One, Mm(52)), 3);
            Assert.Equal(Inches(24), asme.GetMinLength(ELabelWidth.One, Mm(250)), 3);
            Assert.Equal(Inches(32), asme.GetMinLength(ELabelWidth.One, Mm(251)), 3);
            // Wider than 1" tape: never under 12".
            Assert.Equal(Inches(12), asme.GetMinLength(ELabelWidth.W41, Mm(20)), 3);
        }

        [Fact]
        public void Other_minimum_length_follows_the_metric_steps()
        {
            var other = new Other01Configuration();

            // The steps here are metric: 29 mm gives 230 mm and 30 mm gives 350 mm.
            Assert.Equal(Mm(230), other.GetMinLength(ELabelWidth.One, Mm(29)), 3);
            Assert.Equal(Mm(350), other.GetMinLength(ELabelWidth.One, Mm(30)), 3);
            Assert.Equal(Mm(680), other.GetMinLength(ELabelWidth.One, Mm(100)), 3);
            Assert.Equal(Mm(820), other.GetMinLength(ELabelWidth.One, Mm(250)), 3);
        }

        [Fact]
        public void Asme_recommends_a_wider_tape_once_the_pipe_outgrows_the_tape()
        {
            var asme = new ASME02Configuration();

            // At 31.9 mm the 3/4 tape still suffices; at 40 mm the message names 19 and 32.
            Assert.Null(asme.GetRecommendedTapeSize(Mm(31.9), ELabelWidth.ThreeQuarter, MeasureUnits.Metric));

            string message = asme.GetRecommendedTapeSize(Mm(40), ELabelWidth.ThreeQuarter, MeasureUnits.Metric);
            Assert.Contains("19", message);
            Assert.Contains("32", message);

            // 1" tape holds pipes up to 51 mm; above that it names the 51 mm limit.
            Assert.Contains("51", asme.GetRecommendedTapeSize(Mm(60), ELabelWidth.One, MeasureUnits.Metric));
        }

        [Fact]
        public void Asme_tape_advice_in_inches_names_the_tape_as_a_fraction()
        {
            var asme = new ASME01Configuration();

            string message = asme.GetRecommendedTapeSize(Mm(40), ELabelWidth.ThreeQuarter, MeasureUnits.Inches);

            Assert.Contains("3/4", message);
            // 1 17/64 is 81/64 inch, the nearest sixty-fourth to 32 mm (about 1.26 in).
            Assert.Contains("1 17/64", message);
        }

        [Fact]
        public void Other_standard_tape_limits_differ_from_asme()
        {
            var other = new Other02Configuration();

            Assert.Null(other.GetRecommendedTapeSize(Mm(29.9), ELabelWidth.ThreeQuarter, MeasureUnits.Metric));
            // For Other, advice on the 3/4 tape starts below 30 mm of diameter (29.9 mm gives
            // none) and names 30.
            Assert.Contains("30", other.GetRecommendedTapeSize(Mm(31), ELabelWidth.ThreeQuarter, MeasureUnits.Metric));
            Assert.Contains("160", other.GetRecommendedTapeSize(Mm(200), ELabelWidth.W53, MeasureUnits.Metric));
        }

        [Fact]
        public void Asme_font_advice_only_when_the_font_is_below_the_standard()
        {
            var asme = new ASME01Configuration();

            // At 25 mm of diameter the advice stops between font sizes 47 and 48, though the size
            // it names there is 36.
            Assert.Null(asme.GetRecommendedFontSize(Mm(18), ELabelWidth.One, MeasureUnits.Metric, 10));
            Assert.Contains("36", asme.GetRecommendedFontSize(Mm(25), ELabelWidth.One, MeasureUnits.Metric, 47));
            Assert.Null(asme.GetRecommendedFontSize(Mm(25), ELabelWidth.One, MeasureUnits.Metric, 48));
            Assert.Contains("252", asme.GetRecommendedFontSize(Mm(300), ELabelWidth.One, MeasureUnits.Metric, 100));
        }
    }
}
