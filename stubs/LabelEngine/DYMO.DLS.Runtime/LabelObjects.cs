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
        /// <summary>Name of the object this one copies its content from (empty when none).</summary>
        public string LinkedObjectName { get; set; }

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

        public StyledText StyledText { get; set; }
        public string Text { get { return StyledText.String; } }

        public object Clone() { return new TextData((StyledText)StyledText.Clone()); }
    }

    /// <summary>A text block's layout settings.</summary>
    public class DymoTextBlock
    {
        public TextFitMode FitMode { get; set; }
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
            VerticalAlignment = TextAlignment.Middle;
            UseFullFontHeight = true;
        }

        public TextData TextData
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
        public TextAlignment VerticalAlignment { get; set; }
        public TextFitMode FitMode { get { return _textBlock.FitMode; } set { _textBlock.FitMode = value; } }
        public DymoTextBlock DymoTextBlock { get { return _textBlock; } }
        public bool Verticalized { get; set; }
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

        /// <summary>The font size of the first run, in points.</summary>
        public double FontSizeInPoints
        {
            get { var f = StyledText.FontInfo ?? (DefaultTextStyle == null ? null : DefaultTextStyle.FontInfo); return f == null ? 0 : f.Size; }
        }

        public FontInfo.Style FontStyle
        {
            get { var f = StyledText.FontInfo; return f == null ? FontInfo.Style.Regular : f.CompositStyle; }
        }

        protected override LabelObject CloneCore()
        {
            var copy = (TextObject)base.CloneCore();
            copy._textData = (TextData)_textData.Clone();
            return copy;
        }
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
    }

    public class ImageObject : LabelObject, IRenderResolutionProvider
    {
        public ImageObject() : this(string.Empty, null) { }

        public ImageObject(string name, BitmapSource image) : base(name) { Image = image; }

        public BitmapSource Image { get; set; }
        /// <summary>Whether the image is turned into a bitmap before printing, and at what scale.</summary>
        public bool IsConvertToBMPRequired { get; set; }
        public double PrefferedScaleToBMP { get; set; }
        public Resolution RenderResolution { get; set; }
    }
}
