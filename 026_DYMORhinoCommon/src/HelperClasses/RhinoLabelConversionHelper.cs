/*
 * Converts label settings into the text tokens and namespaced XML elements used when writing
 * labels as XML. Instance elements go in the urn:instances namespace and template elements in
 * urn:template. Each enum converter lists its known values and throws a plain Exception naming any
 * other.
 */
using System;
using System.Xml;
using DYMO.Rhino.Common.Printers.Rhino6000ComConverters;

namespace DYMO.Rhino.Common.HelperClasses
{
    public static class RhinoLabelConversionHelper
    {
        public static XmlElement CreateLabelElement(XmlDocument doc, string elemName)
        {
            return doc.CreateElement(elemName, "urn:instances");
        }
        public static XmlElement CreateTemplateElement(XmlDocument doc, string elemName)
        {
            return doc.CreateElement(elemName, "urn:template");
        }

        /// <summary>
        /// Always returns lowercase true or false, unlike bool.ToString, which yields True or
        /// False.
        /// </summary>
        public static string BoolToString(bool value)
        {
            return value ? "true" : "false";
        }

        /// <summary>
        /// shrinkToFit overrides the size and returns auto whatever value is passed. Otherwise each
        /// FontSize maps to its own short token, with BIG becoming bf.
        /// </summary>
        public static string FontSizeToString(DeviceFont.FontSize value, bool shrinkToFit)
        {
            if (shrinkToFit)
                return "auto";

            switch (value)
            {
                case DeviceFont.FontSize.BIG:
                    return "bf";
                case DeviceFont.FontSize.XXL:
                    return "xxl";
                case DeviceFont.FontSize.XL:
                    return "xl";
                case DeviceFont.FontSize.L:
                    return "l";
                case DeviceFont.FontSize.M:
                    return "m";
                case DeviceFont.FontSize.S:
                    return "s";
                case DeviceFont.FontSize.XS:
                    return "xs";
                case DeviceFont.FontSize.XXS:
                    return "xxs";
                default:
                    throw new Exception(string.Format("Unknown font size '{0}'.", value));
            }
        }

        /// <summary>
        /// Inches maps to inch and Metric to mm; any other value throws.
        /// </summary>
        public static string MeasureUnitsToString(DYMO.Common.MeasureUnits value)
        {
            switch (value)
            {
                case DYMO.Common.MeasureUnits.Inches:
                    return "inch";
                case DYMO.Common.MeasureUnits.Metric:
                    return "mm";
                default:
                    throw new Exception(string.Format("Unknown measure units: '{0}'.", value));
            }
        }

        /// <summary>
        /// A true value draws a square box, and false turns the box off.
        /// </summary>
        public static string BoxToString(bool value)
        {
            return value ? "square" : "off";
        }

        /// <summary>
        /// Only Arial and ArialNarrow are mapped, the latter to a name containing a space.
        /// </summary>
        public static string FontFaceToString(DeviceFont.FontType value)
        {
            switch (value)
            {
                case DeviceFont.FontType.Arial:
                    return "arial";
                case DeviceFont.FontType.ArialNarrow:
                    return "arial narrow";
                default:
                    throw new Exception(string.Format("Unknown font type '{0}'.", value));
            }
        }
    }
}
