// Stand-in for the WPFCommon library: numbers shared by the data sources and the length editors.
namespace DYMO.WPFCommon.DataSourceClasses
{
    public static class Constants
    {
        /// <summary>Step of a length edit box in metric units: one millimetre, in twips.</summary>
        public const double INCREMENT_METRIC_TWIPS = 1440.0 / 25.4;

        /// <summary>Step of a length edit box in inches: a tenth of an inch, in twips.</summary>
        public const double INCREMENT_ENGLISH_TWIPS = 144.0;

        /// <summary>Most data rows a data source reads from a file; the rest are left out and reported.</summary>
        public const int DATA_MAX_ROWS = 10000;
    }
}
