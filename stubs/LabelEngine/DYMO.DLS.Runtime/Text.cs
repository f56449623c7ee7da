// Stand-in for the maker's label engine (DYMO.DLS.Runtime): fonts, text styles and styled text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace DYMO.DLS.Runtime
{
    /// <summary>A font: family name, size in points and style flags.</summary>
    public class FontInfo : ICloneable
    {
        [Flags]
        public enum Style
        {
            Regular = 0,
            Bold = 1,
            Italic = 2,
            Underline = 4,
            Strikeout = 8,
        }

        public FontInfo() : this("Arial", 10, Style.Regular) { }

        public FontInfo(string fontFamily, double size, Style style) : this(fontFamily, size, style, false) { }

        /// <param name="isAutoSize">True when the size follows the text's frame rather than the user.</param>
        public FontInfo(string fontFamily, double size, Style style, bool isAutoSize)
        {
            FontFamily = fontFamily;
            Size = size;
            CompositStyle = style;
            IsAutoSize = isAutoSize;
        }

        public string FontFamily { get; set; }
        public double Size { get; set; }
        public Style CompositStyle { get; set; }
        public bool IsAutoSize { get; set; }
        /// <summary>When set, two fonts compare equal whatever their sizes.</summary>
        public bool skipCompareFontSize { get; set; }

        public bool IsBold { get { return (CompositStyle & Style.Bold) != 0; } }
        public bool IsItalic { get { return (CompositStyle & Style.Italic) != 0; } }
        public bool IsUnderline { get { return (CompositStyle & Style.Underline) != 0; } }

        public object Clone() { return MemberwiseClone(); }

        public override bool Equals(object obj)
        {
            var other = obj as FontInfo;
            if (other == null) return false;
            bool sizeEqual = skipCompareFontSize || other.skipCompareFontSize || Size == other.Size;
            return sizeEqual && string.Equals(FontFamily, other.FontFamily, StringComparison.OrdinalIgnoreCase) && CompositStyle == other.CompositStyle;
        }

        public override int GetHashCode() { return (FontFamily ?? string.Empty).ToLowerInvariant().GetHashCode() ^ (int)CompositStyle; }

        public override string ToString() { return FontFamily + " " + Size + " " + CompositStyle; }
    }

    /// <summary>How a run of text looks: font, colour and hue scale (0..100, how much of the colour over the background).</summary>
    public class TextStyle : ICloneable
    {
        public TextStyle() : this(new FontInfo(), Colors.Black) { }

        public TextStyle(FontInfo fontInfo, Color color) : this(fontInfo, color, 100) { }

        public TextStyle(FontInfo fontInfo, Color color, int hueScale)
        {
            FontInfo = fontInfo;
            Color = color;
            HueScale = hueScale;
        }

        public FontInfo FontInfo { get; set; }
        public Color Color { get; set; }
        public int HueScale { get; set; }
        public TextFitMode FitMode { get; set; }

        /// <summary>The style itself (a text element's attributes are its style).</summary>
        public TextStyle Attributes { get { return this; } }

        public void setFitmode(TextFitMode fitMode) { FitMode = fitMode; }

        public object Clone()
        {
            var copy = (TextStyle)MemberwiseClone();
            copy.FontInfo = FontInfo == null ? null : (FontInfo)FontInfo.Clone();
            return copy;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TextStyle;
            return other != null && Equals(FontInfo, other.FontInfo) && Color == other.Color && HueScale == other.HueScale;
        }

        public override int GetHashCode() { return (FontInfo == null ? 0 : FontInfo.GetHashCode()) ^ Color.GetHashCode() ^ HueScale; }
    }

    /// <summary>A run of text in one style.</summary>
    public class StyledTextElement
    {
        public StyledTextElement(string text, TextStyle attributes)
        {
            Text = text ?? string.Empty;
            Attributes = attributes;
        }

        public string Text { get; private set; }
        public TextStyle Attributes { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as StyledTextElement;
            return other != null && other.Text == Text && Equals(other.Attributes, Attributes);
        }

        public override int GetHashCode() { return Text.GetHashCode(); }
    }

    /// <summary>Text made of styled runs.</summary>
    public class StyledText : ICloneable, IEnumerable<StyledTextElement>
    {
        private readonly List<StyledTextElement> _elements = new List<StyledTextElement>();

        public StyledText() { }

        public StyledText(string text, TextStyle style) : this(text, style, null) { }

        /// <param name="more">Further runs that follow the first one (may be null).</param>
        public StyledText(string text, TextStyle style, IEnumerable<StyledTextElement> more)
        {
            _elements.Add(new StyledTextElement(text, style));
            if (more != null) _elements.AddRange(more);
        }

        public StyledText(IEnumerable<StyledTextElement> elements)
        {
            if (elements != null) _elements.AddRange(elements);
        }

        public IList<StyledTextElement> Elements { get { return _elements; } }

        /// <summary>The plain text of all runs.</summary>
        public string String { get { return string.Concat(_elements.Select(e => e.Text)); } }

        /// <summary>The font of the first run.</summary>
        public FontInfo FontInfo
        {
            get { var first = _elements.FirstOrDefault(); return first == null || first.Attributes == null ? null : first.Attributes.FontInfo; }
        }

        public int Count { get { return _elements.Count; } }

        public IEnumerator<StyledTextElement> GetEnumerator() { return _elements.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public object Clone()
        {
            return new StyledText(_elements.Select(e => new StyledTextElement(e.Text, e.Attributes == null ? null : (TextStyle)e.Attributes.Clone())));
        }

        public override bool Equals(object obj)
        {
            var other = obj as StyledText;
            return other != null && other._elements.SequenceEqual(_elements);
        }

        public override int GetHashCode() { return String.GetHashCode(); }

        public override string ToString() { return String; }
    }
}
