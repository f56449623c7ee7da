// Stand-in for the maker's label engine (DYMO.DLS.Runtime): paper (media) descriptions.
// Sizes are kept as plain numbers, so the data types load without WPF; the WPF geometry
// types are built only when a caller reads them.
using System.Windows;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    public interface IPaperInfo
    {
        string Name { get; }
        /// <summary>Whether the printer driver (rather than the program) defines this paper.</summary>
        bool IsDriverDefined { get; }
        Size Size { get; }
        Size PrintableSize { get; }
        Point PrintableOrigin { get; }
        /// <summary>Where the paper's first label starts on the media.</summary>
        Point Offset { get; }
        Rect GetPrintableArea(PaperOrientation orientation);
    }

    public abstract class PaperInfo : IPaperInfo
    {
        protected double _width, _height, _printableX, _printableY, _printableWidth, _printableHeight;

        protected double _offsetX, _offsetY;

        protected PaperInfo(string name, Point offset, bool isDriverDefined)
        {
            Name = name;
            _offsetX = offset.X;
            _offsetY = offset.Y;
            IsDriverDefined = isDriverDefined;
        }

        protected PaperInfo(string name, double offsetX, double offsetY, bool isDriverDefined)
        {
            Name = name;
            _offsetX = offsetX;
            _offsetY = offsetY;
            IsDriverDefined = isDriverDefined;
        }

        public string Name { get; protected set; }
        public bool IsDriverDefined { get; protected set; }
        public Point Offset { get { return new Point(_offsetX, _offsetY); } }
        public double Width { get { return _width; } }
        public double Height { get { return _height; } }
        public Size Size { get { return new Size(_width, _height); } }
        public Size PrintableSize { get { return new Size(_printableWidth, _printableHeight); } }
        public Point PrintableOrigin { get { return new Point(_printableX, _printableY); } }

        /// <summary>The printable area in the label's coordinates; a landscape label turns the paper a quarter turn.</summary>
        public Rect GetPrintableArea(PaperOrientation orientation)
        {
            if (orientation == PaperOrientation.Landscape)
                return new Rect(_printableY, _width - _printableX - _printableWidth, _printableHeight, _printableWidth);
            return new Rect(_printableX, _printableY, _printableWidth, _printableHeight);
        }

        public override string ToString() { return Name; }
    }

    /// <summary>A paper of fixed-size labels.</summary>
    public class DieCutPaperInfo : PaperInfo
    {
        public DieCutPaperInfo(string name, Size size, Size printableSize, Point printableOrigin, Point offset, bool isDriverDefined)
            : base(name, offset, isDriverDefined)
        {
            _width = size.Width;
            _height = size.Height;
            _printableX = printableOrigin.X;
            _printableY = printableOrigin.Y;
            _printableWidth = printableSize.Width;
            _printableHeight = printableSize.Height;
        }

        internal DieCutPaperInfo(string name, double width, double height, double printableX, double printableY,
            double printableWidth, double printableHeight, double offsetX, double offsetY, bool isDriverDefined)
            : base(name, offsetX, offsetY, isDriverDefined)
        {
            _width = width;
            _height = height;
            _printableX = printableX;
            _printableY = printableY;
            _printableWidth = printableWidth;
            _printableHeight = printableHeight;
        }

        /// <summary>The whole label: origin at 0,0 and the paper's size.</summary>
        public Rect Dimensions { get { return new Rect(0, 0, _width, _height); } }
    }

    /// <summary>A paper of endless tape: a width, a printable band across it, and unprintable leader and trailer.</summary>
    public class ContinuousPaperInfo : PaperInfo
    {
        public ContinuousPaperInfo(string name, double width, double printableWidth, double leader, double trailer, double offsetX, double offsetY, bool isDriverDefined)
            : base(name, offsetX, offsetY, isDriverDefined)
        {
            _width = width;
            _printableWidth = printableWidth;
            _printableX = (width - printableWidth) / 2.0;
            Leader = leader;
            Trailer = trailer;
        }

        public double PrintableWidth { get { return _printableWidth; } }
        public double Leader { get; private set; }
        public double Trailer { get; private set; }
    }
}
