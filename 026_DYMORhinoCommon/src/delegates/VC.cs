/*
 * Parses trimmed strings as int or float with invariant culture, so surrounding spaces are ignored
 * and '.' is the decimal mark; malformed text throws FormatException.
 */
using System.Globalization;

namespace DYMO.Rhino.Common.delegates
{
    public static class VC
    {
        public static int AsInt32(string value)
        {
            return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static float AsFloat(string value)
        {
            return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
