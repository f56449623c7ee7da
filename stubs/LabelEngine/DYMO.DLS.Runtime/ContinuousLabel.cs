// Stand-in for the maker's label engine (DYMO.DLS.Runtime): a label on endless tape whose objects
// are laid out in nested cells.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    /// <summary>Lays a continuous label's objects out in cells: each cell holds an object or subcells placed side by side.</summary>
    public static class CellLayoutManager
    {
        public enum Orientation
        {
            Horizontal,
            Vertical,
        }

        public enum LengthMode
        {
            /// <summary>The cell is as long as its content.</summary>
            AutoSize,
            /// <summary>The cell has the length given.</summary>
            FixedSize,
            /// <summary>The cell takes the given share (0..1) of its parent.</summary>
            PercentOfParent,
        }

        public class Cell : ICloneable
        {
            private readonly ObservableCollection<Cell> _subcells = new ObservableCollection<Cell>();

            public Cell() : this(Orientation.Horizontal, LengthMode.AutoSize, 0, null) { }

            public Cell(Orientation subcellsOrientation, LengthMode lengthMode, double length, LabelObject labelObject)
            {
                SubcellsOrientation = subcellsOrientation;
                LengthMode = lengthMode;
                Length = length;
                LabelObject = labelObject;
                _subcells.CollectionChanged += (s, e) => OnChanged();
            }

            public Orientation SubcellsOrientation { get; set; }
            public LengthMode LengthMode { get; set; }
            public double Length { get; set; }
            public LabelObject LabelObject { get; set; }
            public Thickness Margin { get; set; }
            public ObservableCollection<Cell> Subcells { get { return _subcells; } }

            internal event EventHandler Changed;

            private void OnChanged()
            {
                foreach (var cell in _subcells)
                {
                    cell.Changed -= SubcellChanged;
                    cell.Changed += SubcellChanged;
                }
                Changed?.Invoke(this, EventArgs.Empty);
            }

            private void SubcellChanged(object sender, EventArgs e) { Changed?.Invoke(this, EventArgs.Empty); }

            /// <summary>This cell's object and the objects of all its subcells, in order.</summary>
            public IEnumerable<LabelObject> AllObjects
            {
                get
                {
                    if (LabelObject != null) yield return LabelObject;
                    foreach (var cell in _subcells)
                        foreach (var obj in cell.AllObjects) yield return obj;
                }
            }

            /// <summary>The length this cell needs along the given direction from fixed lengths alone (content is not measured).</summary>
            public double FixedLength(Orientation along)
            {
                double own = LengthMode == LengthMode.FixedSize ? Length : 0;
                if (_subcells.Count == 0) return own;
                double sub = SubcellsOrientation == along
                    ? _subcells.Sum(c => c.FixedLength(along))
                    : _subcells.Max(c => c.FixedLength(along));
                return Math.Max(own, sub);
            }

            public object Clone()
            {
                var copy = new Cell(SubcellsOrientation, LengthMode, Length, LabelObject == null ? null : LabelObject.Clone()) { Margin = Margin };
                foreach (var cell in _subcells) copy._subcells.Add((Cell)cell.Clone());
                return copy;
            }
        }
    }

    public class ContinuousLabel : Label
    {
        private ContinuousLabelInfo _info;
        private CellLayoutManager.Cell _rootCell;
        private LabelLengthMode _lengthMode;
        private double _length;
        private double _minLengthOverride;

        /// <summary>An empty label (for loading from XML).</summary>
        public ContinuousLabel() : this(PaperOrientation.Landscape, new ContinuousLabelInfo(string.Empty, string.Empty, ECassettePlatform.Layout), LabelLengthMode.Auto, 0) { }

        public ContinuousLabel(PaperOrientation orientation, ContinuousLabelInfo info, LabelLengthMode lengthMode, double length) : base(orientation)
        {
            _info = info;
            _lengthMode = lengthMode;
            _length = length;
            SetRoot(new CellLayoutManager.Cell());
        }

        public override LabelInfo Info { get { return _info; } }

        public ContinuousLabelInfo LabelInfo
        {
            get { return _info; }
            set { _info = value; OnDimensionChanged(DimensionChangeType.Paper); OnLabelChanged("LabelInfo", true); }
        }

        public CellLayoutManager.Cell RootCell { get { return _rootCell; } }

        public LabelLengthMode LengthMode
        {
            get { return _lengthMode; }
            set { _lengthMode = value; OnDimensionChanged(DimensionChangeType.Size); OnLabelChanged("LengthMode", true); }
        }

        /// <summary>The length set for a fixed-length label.</summary>
        public double Length
        {
            get { return _length; }
            set { _length = value; OnDimensionChanged(DimensionChangeType.Size); OnLabelChanged("Length", true); }
        }

        /// <summary>The least length the label has, whatever its content.</summary>
        public double MinLengthOverride
        {
            get { return _minLengthOverride; }
            set { _minLengthOverride = value; OnDimensionChanged(DimensionChangeType.Size); OnLabelChanged("MinLengthOverride", true); }
        }

        /// <summary>
        /// The label's length: the set length when fixed, else the fixed lengths of its cells along the
        /// tape (content is not measured here), never less than <see cref="MinLengthOverride"/>.
        /// </summary>
        public double ContinuousLabelLength
        {
            get
            {
                double length = _lengthMode == LabelLengthMode.Fixed ? _length : _rootCell.FixedLength(CellLayoutManager.Orientation.Horizontal);
                return Math.Max(length, _minLengthOverride);
            }
        }

        public override IEnumerable<LabelObject> LabelObjects { get { return _rootCell.AllObjects; } }

        public override void MoveObjectIndex(int oldIndex, int newIndex)
        {
            var cells = _rootCell.Subcells;
            if (oldIndex < 0 || oldIndex >= cells.Count || newIndex < 0 || newIndex >= cells.Count)
                throw new ArgumentOutOfRangeException("oldIndex");
            cells.Move(oldIndex, newIndex);
        }

        private void SetRoot(CellLayoutManager.Cell root)
        {
            if (_rootCell != null) _rootCell.Changed -= RootChanged;
            _rootCell = root;
            _rootCell.Changed += RootChanged;
        }

        private void RootChanged(object sender, EventArgs e) { OnLabelChanged("Cells", true); }

        protected override void CloneContent(Label original)
        {
            _rootCell = null;
            SetRoot((CellLayoutManager.Cell)((ContinuousLabel)original)._rootCell.Clone());
        }

        public override bool Equals(object obj)
        {
            var other = obj as ContinuousLabel;
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.PaperOrientation == PaperOrientation && other._info?.Id == _info?.Id && other._lengthMode == _lengthMode
                && other._length == _length && LabelXml.SameXml(this, other);
        }

        public override int GetHashCode() { return (_info?.Id ?? string.Empty).GetHashCode() ^ _rootCell.Subcells.Count; }

        protected override void ReadContent(XmlReader reader)
        {
            var info = new ContinuousLabelInfo(string.Empty, string.Empty, ECassettePlatform.Layout);
            var root = new CellLayoutManager.Cell();
            while (reader != null && reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "LabelInfo")
                {
                    info = new ContinuousLabelInfo(reader.GetAttribute("Id"), reader.GetAttribute("PaperName"),
                        LabelXml.ReadEnum(reader, "CassettePlatform", ECassettePlatform.Layout));
                    _lengthMode = LabelXml.ReadEnum(reader, "LengthMode", LabelLengthMode.Auto);
                    _length = LabelXml.ReadDouble(reader, "Length");
                    _minLengthOverride = LabelXml.ReadDouble(reader, "MinLengthOverride");
                    reader.Skip();
                }
                else if (reader.LocalName == "Cell") root = LabelXml.ReadCell(reader);
                else reader.Skip();
                reader.MoveToContent();
            }
            _info = info;
            SetRoot(root);
        }

        protected override void WriteContent(XmlWriter writer)
        {
            writer.WriteStartElement("LabelInfo");
            writer.WriteAttributeString("Id", _info?.Id ?? string.Empty);
            writer.WriteAttributeString("PaperName", _info?.PaperName ?? string.Empty);
            writer.WriteAttributeString("CassettePlatform", (_info?.CassettePlatform ?? ECassettePlatform.Layout).ToString());
            writer.WriteAttributeString("LengthMode", _lengthMode.ToString());
            writer.WriteAttributeString("Length", XmlConvert.ToString(_length));
            writer.WriteAttributeString("MinLengthOverride", XmlConvert.ToString(_minLengthOverride));
            writer.WriteEndElement();
            LabelXml.WriteCell(writer, _rootCell);
        }
    }
}
