// Stand-in for the maker's label engine (DYMO.DLS.Runtime): consumables (cassettes, rolls and
// sheets): what they are called, their colours, layout, width and paper.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    public interface IConsumable
    {
        /// <summary>The product number.</summary>
        string SKU { get; }
        /// <summary>The label definition's id, shared by a cassette and the sheets of the same label.</summary>
        string LabelID { get; }
        string DisplayName { get; }
        EConsumableType ConsumableType { get; }
        ELabelLayoutType LabelLayoutType { get; }
        ELabelWidth LabelWidth { get; }
        bool IsDieCut { get; }
        LabelColors Colors { get; }
        LabelInfo LabelInfo { get; }
        IPaperInfo InternalPaperInfo { get; }
        /// <summary>The label's size (die-cut: the label; continuous: the tape width across, no length).</summary>
        Rect Dimensions { get; }
        /// <summary>The width of the media (tape, roll or sheet label), in twips.</summary>
        double TapeWidth { get; }
        PaperOrientation DefaultOrientation { get; }
        Brush HighlightBrush { get; }
        Brush WarningLineBrush { get; }
        /// <summary>The label's size as text in the given unit, e.g. 1" x 2" or 25.4 x 50.8 mm.</summary>
        string GetDisplaySize(MeasureUnits units);
    }

    /// <summary>A cassette or roll for a label printer.</summary>
    public interface IDZConsumable : IConsumable
    {
        ELabelColors LabelColors { get; }
        ECassettePlatform CassettePlatform { get; }
        /// <summary>The cassette's width, in twips.</summary>
        double CassetteWidth { get; }
        /// <summary>The tape's width, in device-independent pixels.</summary>
        double TapeWidthPixels { get; }
        ImageSource LabelImageSource { get; }
        Point LabelImageOrigin { get; set; }
    }

    public interface ISheetConsumable : IConsumable
    {
        SheetLabelInfo SheetInfo { get; }
    }

    /// <summary>Data of one cassette (from the engine's catalogue).</summary>
    public class CassetteInfo
    {
        public string Id { get; set; }
        public string SKU { get; set; }
        public string DisplayName { get; set; }
        public ELabelLayoutType LabelLayoutType { get; set; }
        public ELabelWidth LabelWidth { get; set; }
        public ELabelColors LabelColors { get; set; }
        /// <summary>Print and background colours as ARGB numbers (so the data loads without WPF).</summary>
        public uint ForegroundArgb { get; set; } = 0xFF000000;
        public uint BackgroundArgb { get; set; } = 0xFFFFFFFF;
        public Color ForegroundColor { get { return FromArgb(ForegroundArgb); } set { ForegroundArgb = ToArgb(value); } }
        public Color BackgroundColor { get { return FromArgb(BackgroundArgb); } set { BackgroundArgb = ToArgb(value); } }

        private static Color FromArgb(uint v) { return Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v); }
        private static uint ToArgb(Color c) { return (uint)c.A << 24 | (uint)c.R << 16 | (uint)c.G << 8 | c.B; }
        /// <summary>Tape and cassette width in twips.</summary>
        public double TapeWidth { get; set; }
        public double CassetteWidth { get; set; }
        public PaperOrientation DefaultOrientation { get; set; } = PaperOrientation.Landscape;
        /// <summary>A picture of the cassette (a file path or pack URI); none when empty.</summary>
        public string ImagePath { get; set; }
    }

    /// <summary>Data of one sheet of labels.</summary>
    public class SheetLabelInfo
    {
        public string SKU { get; set; }
        public string LabelID { get; set; }
        public string DisplayName { get; set; }
        public int Rows { get; set; }
        public int Columns { get; set; }
        /// <summary>The label layout the sheet offers (the catalogue may name another than Sheet).</summary>
        public ELabelLayoutType LabelLayoutType { get; set; } = ELabelLayoutType.Sheet;
    }

    public abstract class ConsumableBase : IConsumable
    {
        private LabelColors _colors;

        public abstract string SKU { get; }
        public abstract string LabelID { get; }
        public abstract string DisplayName { get; }
        public abstract EConsumableType ConsumableType { get; }
        public abstract ELabelLayoutType LabelLayoutType { get; }
        public abstract ELabelWidth LabelWidth { get; }
        public abstract LabelInfo LabelInfo { get; }
        public abstract IPaperInfo InternalPaperInfo { get; }
        public abstract PaperOrientation DefaultOrientation { get; }
        protected abstract Color ForegroundColor { get; }
        protected abstract Color BackgroundColor { get; }

        public bool IsDieCut { get { return InternalPaperInfo is DieCutPaperInfo; } }

        public virtual double TapeWidth { get { var paper = InternalPaperInfo; return paper == null ? 0.0 : LengthConverters.DipsToTwips(paper.Size.Width); } }

        public LabelColors Colors { get { return _colors ?? (_colors = new LabelColors(ForegroundColor, BackgroundColor)); } }

        public Rect Dimensions
        {
            get
            {
                var paper = InternalPaperInfo;
                if (paper is DieCutPaperInfo dieCut) return dieCut.Dimensions;
                return paper == null ? Rect.Empty : new Rect(0, 0, paper.Size.Width, 0);
            }
        }

        /// <summary>The label's foreground colour, to mark the label's area in an editor.</summary>
        public Brush HighlightBrush { get { var b = new SolidColorBrush(ForegroundColor) { Opacity = 0.25 }; b.Freeze(); return b; } }

        /// <summary>A colour that stands out on the label's background, for warning lines.</summary>
        public Brush WarningLineBrush
        {
            get
            {
                var bg = BackgroundColor;
                var color = bg.R > 200 && bg.G < 80 && bg.B < 80 ? System.Windows.Media.Colors.Yellow : System.Windows.Media.Colors.Red;
                var b = new SolidColorBrush(color);
                b.Freeze();
                return b;
            }
        }

        public string GetDisplaySize(MeasureUnits units)
        {
            var size = Dimensions;
            if (size.IsEmpty) return string.Empty;
            string unit = units == MeasureUnits.Inches ? "\"" : " mm";
            string Length(double dips) { return Math.Round(LengthConverters.FromDIPS(dips, units), units == MeasureUnits.Inches ? 2 : 1).ToString(CultureInfo.CurrentCulture); }
            if (!IsDieCut) return Length(size.Width) + unit;
            return Length(size.Width) + unit + " x " + Length(size.Height) + unit;
        }

        public override string ToString() { return DisplayName; }
    }

    /// <summary>A cassette or roll: cassette data, label definition and paper.</summary>
    public class DZConsumable : ConsumableBase, IDZConsumable
    {
        private readonly CassetteInfo _cassette;
        private readonly LabelInfo _labelInfo;
        private readonly IPaperInfo _paper;
        private ImageSource _image;

        public DZConsumable(CassetteInfo cassette, LabelInfo labelInfo, IPaperInfo paper)
        {
            _cassette = cassette ?? throw new ArgumentNullException("cassette");
            _labelInfo = labelInfo;
            _paper = paper;
        }

        public CassetteInfo CassetteInfo { get { return _cassette; } }
        public override string SKU { get { return _cassette.SKU; } }
        public override string LabelID { get { return _labelInfo != null ? _labelInfo.Id : _cassette.Id; } }
        public override string DisplayName { get { return _cassette.DisplayName ?? SKU; } }
        public override EConsumableType ConsumableType { get { return EConsumableType.Cassette; } }
        public override ELabelLayoutType LabelLayoutType { get { return _cassette.LabelLayoutType; } }
        public override ELabelWidth LabelWidth { get { return _cassette.LabelWidth; } }
        public override LabelInfo LabelInfo { get { return _labelInfo; } }
        public override IPaperInfo InternalPaperInfo { get { return _paper; } }
        public override PaperOrientation DefaultOrientation { get { return _cassette.DefaultOrientation; } }
        protected override Color ForegroundColor { get { return _cassette.ForegroundColor; } }
        protected override Color BackgroundColor { get { return _cassette.BackgroundColor; } }

        public ELabelColors LabelColors { get { return _cassette.LabelColors; } }

        public ECassettePlatform CassettePlatform
        {
            get
            {
                if (_labelInfo is ContinuousLabelInfo c) return c.CassettePlatform;
                if (_labelInfo is DieCutLabelInfo d) return d.Platform == ELabelPlatform.Roll ? ECassettePlatform.Roll : ECassettePlatform.DieCut;
                return ECassettePlatform.Layout;
            }
        }

        public override double TapeWidth { get { return _cassette.TapeWidth; } }
        public double CassetteWidth { get { return _cassette.CassetteWidth; } }
        public double TapeWidthPixels { get { return LengthConverters.TwipsToDips(_cassette.TapeWidth); } }

        public ImageSource LabelImageSource
        {
            get
            {
                if (_image == null && !string.IsNullOrEmpty(_cassette.ImagePath))
                {
                    var image = new System.Windows.Media.Imaging.BitmapImage(new Uri(_cassette.ImagePath, UriKind.RelativeOrAbsolute));
                    image.Freeze();
                    _image = image;
                }
                return _image;
            }
        }

        /// <summary>Where the cassette's picture sits on the label (kept as numbers so the type loads without WPF).</summary>
        public Point LabelImageOrigin
        {
            get { return new Point(_imageOriginX, _imageOriginY); }
            set { _imageOriginX = value.X; _imageOriginY = value.Y; }
        }
        private double _imageOriginX, _imageOriginY;

        public override bool Equals(object obj) { return obj is DZConsumable other && other.SKU == SKU && other.LabelID == LabelID; }
        public override int GetHashCode() { return (SKU ?? string.Empty).GetHashCode(); }
    }

    /// <summary>A sheet of labels for an office printer, made of the same label as a cassette.</summary>
    public class SheetConsumable : ConsumableBase, ISheetConsumable
    {
        private readonly SheetLabelInfo _sheet;
        private readonly LabelInfo _labelInfo;
        private readonly IPaperInfo _paper;

        public SheetConsumable(SheetLabelInfo sheet, LabelInfo labelInfo, IPaperInfo paper)
        {
            _sheet = sheet ?? throw new ArgumentNullException("sheet");
            _labelInfo = labelInfo;
            _paper = paper;
        }

        public SheetLabelInfo SheetInfo { get { return _sheet; } }
        public override string SKU { get { return _sheet.SKU; } }
        public override string LabelID { get { return _sheet.LabelID; } }
        public override string DisplayName { get { return _sheet.DisplayName ?? SKU; } }
        public override EConsumableType ConsumableType { get { return EConsumableType.Sheet; } }
        public override ELabelLayoutType LabelLayoutType { get { return _sheet.LabelLayoutType; } }
        public override ELabelWidth LabelWidth { get { return ELabelWidth.Tiny; } }
        public override LabelInfo LabelInfo { get { return _labelInfo; } }
        public override IPaperInfo InternalPaperInfo { get { return _paper; } }
        public override PaperOrientation DefaultOrientation { get { return PaperOrientation.Portrait; } }
        protected override Color ForegroundColor { get { return System.Windows.Media.Colors.Black; } }
        protected override Color BackgroundColor { get { return System.Windows.Media.Colors.White; } }

        public override bool Equals(object obj) { return obj is SheetConsumable other && other.SKU == SKU; }
        public override int GetHashCode() { return (SKU ?? string.Empty).GetHashCode(); }
    }
}
