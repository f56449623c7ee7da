// Stand-in for the maker's label engine (DYMO.DLS.Runtime): the objects placed on a label
// (text, shape, barcode, image). They hold their content and look; drawing them is a renderer's job
// and is not rebuilt here.
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    /// <summary>Something placed on a label, known by a unique name.</summary>
    public abstract class LabelObject : ICloneable
    {
        protected LabelObject(string name)
        {
            Name = name;
            ForegroundColor = Colors.Black;
            BackgroundColor = Colors.Transparent;
        }

        public string Name { get; set; }
        public Color ForegroundColor { get; set; }
        public Color BackgroundColor { get; set; }
        public WidgetRotation Rotation { get; set; }
        public bool IsOutlined { get; set; }
        /// <summary>The colour of the object's outline when <see cref="IsOutlined"/> is set.</summary>
        public Color OutlineColor { get; set; }
        /// <summary>Name of the object this one copies its content from (empty when none).</summary>
        public string LinkedObjectName { get; set; }

        /// <summary>The object's text (empty for objects without text).</summary>
        public virtual TextData TextData { get { return new TextData(string.Empty); } set { } }

        /// <summary>A copy of the object (a text object's text is copied too).</summary>
        public LabelObject Clone() { return CloneCore(); }

        object ICloneable.Clone() { return Clone(); }

        protected virtual LabelObject CloneCore() { return (LabelObject)MemberwiseClone(); }

        public override string ToString() { return GetType().Name + " " + Name; }
    }

    /// <summary>The text and its styled runs held by a text object.</summary>
    public class TextData : ICloneable
    {
        public TextData() : this(new StyledText()) { }
        public TextData(StyledText styledText) { StyledText = styledText ?? new StyledText(); }

        /// <summary>Plain text, in no particular style.</summary>
        public TextData(string text) : this(new StyledText(text, null)) { }

        public StyledText StyledText { get; set; }
        public string Text { get { return StyledText.String; } }

        public object Clone() { return new TextData((StyledText)StyledText.Clone()); }

        public override string ToString() { return Text; }
    }

    /// <summary>A text block's layout settings.</summary>
    public class DymoTextBlock
    {
        public TextFitMode FitMode { get; set; }
        /// <summary>Letters stacked one under the other.</summary>
        public bool Verticalized { get; set; }
    }

    public class TextObject : LabelObject
    {
        private TextData _textData = new TextData();
        private readonly DymoTextBlock _textBlock = new DymoTextBlock();

        public TextObject() : this(string.Empty, new StyledText()) { }

        public TextObject(string name, StyledText text) : base(name)
        {
            StyledText = text;
            DefaultTextStyle = new TextStyle();
            var font = text == null ? null : text.FontInfo;
            if (font != null && text.Elements.Count > 0) DefaultTextStyle = text.Elements[0].Attributes;
            HorizontalAlignment = TextAlignment.Center;
            VerticalAlignment = TextVerticalAlignment.Middle;
            UseFullFontHeight = true;
        }

        /// <summary>The object's data: its text.</summary>
        public TextData Data { get { return TextData; } }

        /// <summary>Whether the text is being edited in place.</summary>
        public bool InEditMode { get; set; }

        public override TextData TextData
        {
            get { return _textData; }
            set { _textData = value ?? new TextData(); }
        }

        public StyledText StyledText
        {
            get { return _textData.StyledText; }
            set { _textData = new TextData(value); }
        }

        /// <summary>The style new text takes.</summary>
        public TextStyle DefaultTextStyle { get; set; }

        /// <summary>When set, the style that all text of this object takes instead of its own.</summary>
        public TextStyle DefaultTextStyleOverride
        {
            get { return _override; }
            set
            {
                _override = value;
                if (value != null)
                {
                    DefaultTextStyle = value;
                    StyledText = new StyledText(StyledText.String, value, null);
                    ForegroundColor = value.Color;
                }
            }
        }
        private TextStyle _override;

        public TextAlignment HorizontalAlignment { get; set; }
        public TextVerticalAlignment VerticalAlignment { get; set; }
        public TextFitMode FitMode { get { return _textBlock.FitMode; } set { _textBlock.FitMode = value; } }
        public DymoTextBlock DymoTextBlock { get { return _textBlock; } }
        public bool Verticalized { get { return _textBlock.Verticalized; } set { _textBlock.Verticalized = value; } }
        public bool UseFullFontHeight { get; set; }
        public bool IsAutoLayout { get; set; }

        /// <summary>The font family of the text.</summary>
        public string FontName
        {
            get { var f = StyledText.FontInfo ?? (DefaultTextStyle == null ? null : DefaultTextStyle.FontInfo); return f == null ? null : f.FontFamily; }
            set
            {
                foreach (var e in StyledText.Elements)
                    if (e.Attributes != null && e.Attributes.FontInfo != null) e.Attributes.FontInfo.FontFamily = value;
                if (DefaultTextStyle != null && DefaultTextStyle.FontInfo != null) DefaultTextStyle.FontInfo.FontFamily = value;
            }
        }

        /// <summary>The font size of the first run, in points; setting it sets every run's size.</summary>
        public double FontSizeInPoints
        {
            get { var f = StyledText.FontInfo ?? (DefaultTextStyle == null ? null : DefaultTextStyle.FontInfo); return f == null ? 0 : f.Size; }
            set { foreach (var font in Fonts()) font.Size = value; }
        }

        /// <summary>The font style of the first run; setting it sets every run's style.</summary>
        public FontInfo.Style FontStyle
        {
            get { var f = StyledText.FontInfo ?? (DefaultTextStyle == null ? null : DefaultTextStyle.FontInfo); return f == null ? FontInfo.Style.Regular : f.CompositStyle; }
            set { foreach (var font in Fonts()) font.CompositStyle = value; }
        }

        private System.Collections.Generic.IEnumerable<FontInfo> Fonts()
        {
            foreach (var e in StyledText.Elements)
                if (e.Attributes != null && e.Attributes.FontInfo != null) yield return e.Attributes.FontInfo;
            if (DefaultTextStyle != null && DefaultTextStyle.FontInfo != null) yield return DefaultTextStyle.FontInfo;
        }

        /// <summary>Gives the object and all its text the colours (text in the foreground colour).</summary>
        public void ResetToDefaultColors(Color background, Color foreground)
        {
            BackgroundColor = background;
            ForegroundColor = foreground;
            foreach (var e in StyledText.Elements)
                if (e.Attributes != null) e.Attributes.Color = foreground;
            if (DefaultTextStyle != null) DefaultTextStyle.Color = foreground;
        }

        protected override LabelObject CloneCore()
        {
            var copy = (TextObject)base.CloneCore();
            copy._textData = (TextData)_textData.Clone();
            return copy;
        }
    }

    /// <summary>Where a line lies in its frame (or an image in its frame).</summary>
    public enum ImageAlignment
    {
        Left,
        Center,
        Right,
        Top,
        Middle,
        Bottom,
    }

    /// <summary>How an image fills its frame.</summary>
    public enum ScaleMode
    {
        /// <summary>At its own size.</summary>
        Original,
        /// <summary>Stretched to the frame.</summary>
        Fill,
        /// <summary>As large as fits, keeping its shape.</summary>
        Uniform,
        /// <summary>Filling the frame, keeping its shape; what overflows is cut off.</summary>
        AspectCrop,
    }

    public enum ShapeStrokeDashPattern
    {
        Solid,
        Dash,
        Dot,
        DashDot,
    }

    public class ShapeObject : LabelObject
    {
        public ShapeObject() : this(string.Empty, Colors.Transparent, Colors.Black, ShapeType.Rectangle) { }

        public ShapeObject(string name, Color fillColor, Color lineColor, ShapeType shapeType) : base(name)
        {
            FillColor = fillColor;
            ForegroundColor = lineColor;
            BackgroundColor = fillColor;
            ShapeType = shapeType;
            LineWidth = 1;
        }

        public ShapeType ShapeType { get; set; }
        public Color FillColor { get; set; }
        public Color LineColor { get { return ForegroundColor; } set { ForegroundColor = value; } }
        public double LineWidth { get; set; }
        public ShapeStrokeDashPattern DashPenPattern { get; set; }
        public ImageAlignment LineAlignment { get; set; }
    }

    public enum BarcodeType
    {
        Code128Auto,
        Code39,
        EAN13,
        UPCA,
        PDF417,
        QRCode,
        DataMatrix,
    }

    public class BarcodeObject : LabelObject
    {
        public BarcodeObject() : this(string.Empty, BarcodeType.Code128Auto, string.Empty) { }

        public BarcodeObject(string name, BarcodeType type, string text) : base(name)
        {
            BarcodeType = type;
            BarcodeText = text;
        }

        public BarcodeType BarcodeType { get; set; }
        public string BarcodeText { get; set; }

        /// <summary>The text the barcode encodes.</summary>
        public override TextData TextData
        {
            get { return new TextData(BarcodeText ?? string.Empty); }
            set { BarcodeText = value == null ? string.Empty : value.Text; }
        }
    }

    public class ImageObject : LabelObject, IRenderResolutionProvider
    {
        public ImageObject() : this(string.Empty, null) { }

        public ImageObject(string name, BitmapSource image) : base(name) { Image = image; }

        public BitmapSource Image { get; set; }
        public ScaleMode ScaleMode { get; set; }
        public Color BorderColor { get; set; }
        /// <summary>Whether the image is turned into a bitmap before printing, and at what scale.</summary>
        public bool IsConvertToBMPRequired { get; set; }
        public double PrefferedScaleToBMP { get; set; }
        public Resolution RenderResolution { get; set; }
    }
}
