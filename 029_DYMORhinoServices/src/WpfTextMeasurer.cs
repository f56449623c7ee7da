/*
 * Measures text width and line spacing with WPF FormattedText built by WpfHelper.GetFormattedText.
 * Results are returned as already completed tasks.
 */
using System.Threading.Tasks;

using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime.WpfDrawingContext;

using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.Rhino.Services
{
    /// <summary>
    /// Wpf implementation of measuring width of text.
    /// </summary>
    [DYMOExport(typeof (ITextMeasurer), true)]
    internal class WpfTextMeasurer : ITextMeasurer
    {
        public Task<float> MeasureText(TextSpan span, float fontSize)
		{
            // The DPI helper is resolved from the service locator on every call.
            var screenDpiHelper = ServiceLocator.Instance.CreateTypeFromInterface<IScreenDPIHelper>();
            var dpi = screenDpiHelper.GetScreenDPI();
            // Normalises the font size to 96 DPI; for example, 12 at 144 DPI becomes 12/144*96 =
            // 8.
            float scaledFontSize = fontSize/dpi*96;
            var formattedText = WpfHelper.GetFormattedText(span, scaledFontSize, dpi);
		    // The width includes trailing whitespace, so "ab " measures wider than "ab".
		    return Task.FromResult((float)formattedText.WidthIncludingTrailingWhitespace);
		}

        public Task<float> MeasureText(TextSpan span, IResolution resolution)
        {
            // Converts the point size to pixels for the given resolution and uses that
            // resolution's DPI instead of the screen DPI.
            float fontSize = ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, resolution);
		    var formattedText = WpfHelper.GetFormattedText(span, fontSize, resolution.DPI);
            return Task.FromResult((float)formattedText.WidthIncludingTrailingWhitespace);
        }

        /// <summary>
        /// Get line spacing in points.
        /// </summary>
        /// <param name="span">TextSpan</param>
        /// <param name="fontSize">Font size.</param>
        /// <returns>Spacing in points.</returns>
	    public Task<float> GetTextSpacing(TextSpan span, float fontSize)
	    {
		    var screenDpiHelper = ServiceLocator.Instance.CreateTypeFromInterface<IScreenDPIHelper>();
		    float dpi = screenDpiHelper.GetScreenDPI();
		    float scaledFontSize = fontSize/dpi*96;
		    var formattedText = WpfHelper.GetFormattedText(span, scaledFontSize, dpi);
		    // When LineHeight is zero, the overall Height of the formatted text is used as the
		    // spacing.
		    var spacing = formattedText.LineHeight == 0 ? formattedText.Height : formattedText.LineHeight;
		    return Task.FromResult((float)spacing);
		}
	}
}
