// Stand-in for the WPFCommon library: conversions between the editor's text settings (angles, WPF
// alignments) and the label engine's (widget rotation, runtime text alignment).
using System;
using System.Globalization;
using DYMO.Common;
using DYMO.DLS.Runtime;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class TextEditorHelper
    {
        /// <summary>The angle (any whole degrees) as 0, 90, 180 or 270.</summary>
        private static int NormalizeAngle(int angle)
        {
            int quarter = (int)Math.Round((((angle % 360) + 360) % 360) / 90.0) % 4;
            return quarter * 90;
        }

        /// <summary>-1 (start: left/top), 0 (centre) or +1 (end: right/bottom).</summary>
        private static int Position(TextAlignment alignment)
        {
            return alignment == TextAlignment.Left ? -1 : alignment == TextAlignment.Right ? 1 : 0;
        }

        private static int Position(TextVerticalAlignment alignment)
        {
            return alignment == TextVerticalAlignment.Top ? -1 : alignment == TextVerticalAlignment.Bottom ? 1 : 0;
        }

        public static WidgetRotation getWidgetfromAngle(this int angle)
        {
            return (WidgetRotation)NormalizeAngle(angle);
        }

        public static int getAngleFromWidge(WidgetRotation rotation)
        {
            return NormalizeAngle((int)rotation);
        }

        /// <summary>Text rotation as written to files: the angle normalized to 0, 90, 180 or 270.</summary>
        public static string getSerializationRotateValue(string value)
        {
            int angle;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out angle)
                ? NormalizeAngle(angle).ToString(CultureInfo.InvariantCulture)
                : value;
        }

        /// <summary>Text rotation as read from files: an int angle of 0, 90, 180 or 270.</summary>
        public static object getDerializationRotateValue(object value)
        {
            int angle;
            return value != null && int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out angle)
                ? NormalizeAngle(angle)
                : value;
        }

        public static TextAlignment getRunTimeHAlignmentFromAlignment(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    return TextAlignment.Left;
                case HorizontalAlignment.Right:
                    return TextAlignment.Right;
                default:
                    return TextAlignment.Center;
            }
        }

        public static TextVerticalAlignment getRunTimeVAlignmentFromAlignment(VerticalAlignment alignment)
        {
            switch (alignment)
            {
                case VerticalAlignment.Top:
                    return TextVerticalAlignment.Top;
                case VerticalAlignment.Bottom:
                    return TextVerticalAlignment.Bottom;
                default:
                    return TextVerticalAlignment.Middle;
            }
        }

        /// <summary>
        /// WPF horizontal alignment of text laid out with the runtime alignments; at 90 and 270 degrees the
        /// text's own vertical alignment is what lies horizontally on the label (reversed where the turn
        /// makes the text's start lie on the right).
        /// </summary>
        public static HorizontalAlignment getHAlignmentFromRuntimeHAlignment(TextAlignment hAlignment, TextVerticalAlignment vAlignment, WidgetRotation rotation)
        {
            int angle = getAngleFromWidge(rotation);
            int position = angle == 90 || angle == 270 ? Position(vAlignment) : Position(hAlignment);
            if (angle == 90 || angle == 180)
            {
                position = -position;
            }
            return position < 0 ? HorizontalAlignment.Left : position > 0 ? HorizontalAlignment.Right : HorizontalAlignment.Center;
        }

        /// <summary>WPF vertical alignment of text laid out with the runtime alignments (see the horizontal one).</summary>
        public static VerticalAlignment getVAlignmentFromRunTimeVAlignment(TextAlignment hAlignment, TextVerticalAlignment vAlignment, WidgetRotation rotation)
        {
            int angle = getAngleFromWidge(rotation);
            int position = angle == 90 || angle == 270 ? Position(hAlignment) : Position(vAlignment);
            if (angle == 180 || angle == 270)
            {
                position = -position;
            }
            return position < 0 ? VerticalAlignment.Top : position > 0 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
        }
    }
}
