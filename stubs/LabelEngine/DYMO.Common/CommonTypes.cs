// Stand-in for the maker's label engine (DYMO.Common): shared small types.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace DYMO.Common
{
    /// <summary>Something that tells when it is being disposed.</summary>
    public interface IEventedDisposable : IDisposable
    {
        event EventHandler<EventArgs> Disposing;
    }

    /// <summary>A printer's page size in dots.</summary>
    public class Resolution
    {
        public Resolution(int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public override bool Equals(object obj) { return obj is Resolution r && r.Width == Width && r.Height == Height; }
        public override int GetHashCode() { return Width * 397 ^ Height; }
        public override string ToString() { return Width + "x" + Height; }
    }

    /// <summary>A label object whose drawing depends on the printer's resolution.</summary>
    public interface IRenderResolutionProvider
    {
        Resolution RenderResolution { get; set; }
    }

    /// <summary>The print and background colours of a consumable.</summary>
    public class LabelColors
    {
        public LabelColors() : this(Colors.Black, Colors.White) { }
        public LabelColors(Color foregroundColor, Color backgroundColor)
        {
            ForegroundColor = foregroundColor;
            BackgroundColor = backgroundColor;
        }
        public Color ForegroundColor { get; set; }
        public Color BackgroundColor { get; set; }
        public override bool Equals(object obj) { return obj is LabelColors c && c.ForegroundColor == ForegroundColor && c.BackgroundColor == BackgroundColor; }
        public override int GetHashCode() { return ForegroundColor.GetHashCode() ^ BackgroundColor.GetHashCode(); }
    }

    [Flags]
    public enum DataTableDifferences
    {
        None = 0,
        IsUpdate = 1,
        IsReset = 2,
        RowsChanged = 4,
        ColumnsChanged = 8,
    }

    /// <summary>What changed in the data table.</summary>
    public class DataTableChanges
    {
        public DataTableChanges() { }
        public DataTableChanges(DataTableDifferences differences) { DataTableDifferences = differences; }
        public DataTableDifferences DataTableDifferences { get; set; }
    }

    /// <summary>A string-keyed dictionary of values (settings read from and written to a printer).</summary>
    public class TDictionary : Dictionary<string, object>
    {
        public TDictionary() : base(StringComparer.Ordinal) { }
    }
}
