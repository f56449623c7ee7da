// Stand-in for the maker's label engine (DYMO.DLS.Runtime.WpfDrawingContext): lays text out with
// WPF's own text formatting, so the program can measure it.
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using DYMO.LabelAPI;

namespace DYMO.DLS.Runtime.WpfDrawingContext
{
    public static class WpfHelper
    {
        /// <summary>The span laid out by WPF at the font size (in pixels) and DPI.</summary>
        public static FormattedText GetFormattedText(TextSpan span, float fontSize, float dpi)
        {
            var font = span.FontInformation;
            var typeface = new Typeface(new FontFamily(font == null || string.IsNullOrEmpty(font.FontFamily) ? "Arial" : font.FontFamily),
                font != null && font.IsItalic ? FontStyles.Italic : FontStyles.Normal,
                font != null && font.IsBold ? FontWeights.Bold : FontWeights.Normal,
                FontStretches.Normal);
            return new FormattedText(span.Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface,
                fontSize <= 0 ? 1 : fontSize, Brushes.Black, dpi <= 0 ? 1.0 : dpi / 96.0);
        }
    }
}
