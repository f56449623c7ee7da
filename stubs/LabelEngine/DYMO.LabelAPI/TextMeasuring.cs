// Stand-in for the maker's label engine (DYMO.LabelAPI): the text-measuring services the program
// hands the engine (the program implements them with WPF), and the text they measure.
using System.Threading.Tasks;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>A font as the measuring services see it: family, size in points and style.</summary>
    public class FontInformation
    {
        public FontInformation(string fontFamily, float fontSize, bool isBold, bool isItalic)
        {
            FontFamily = fontFamily;
            FontSize = fontSize;
            IsBold = isBold;
            IsItalic = isItalic;
        }

        public string FontFamily { get; private set; }
        public float FontSize { get; private set; }
        public bool IsBold { get; private set; }
        public bool IsItalic { get; private set; }
    }

    /// <summary>A run of text in one font.</summary>
    public class TextSpan
    {
        public TextSpan(string text, FontInformation fontInformation)
        {
            Text = text ?? string.Empty;
            FontInformation = fontInformation;
        }

        public string Text { get; private set; }
        public FontInformation FontInformation { get; private set; }
    }

    public static class ResolutionHelper
    {
        /// <summary>A size in points (72 per inch) as pixels at the resolution's DPI.</summary>
        public static float ToPixelFromPoint(float points, IResolution resolution) { return points * resolution.DPI / 72f; }

        public static float ToPointFromPixel(float pixels, IResolution resolution) { return pixels * 72f / resolution.DPI; }
    }
}

namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>A resolution to draw or measure at.</summary>
    public interface IResolution
    {
        float DPI { get; }
    }
}

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>Tells the screen's resolution (the program implements it).</summary>
    public interface IScreenDPIHelper
    {
        float GetScreenDPI();
        float GetScreenScale();
    }

    /// <summary>Measures text (the program implements it).</summary>
    public interface ITextMeasurer
    {
        Task<float> MeasureText(TextSpan span, float fontSize);
        Task<float> MeasureText(TextSpan span, Public.Interfaces.IResolution resolution);
        /// <summary>Line spacing, in points.</summary>
        Task<float> GetTextSpacing(TextSpan span, float fontSize);
    }
}
