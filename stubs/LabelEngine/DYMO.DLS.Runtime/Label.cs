// Stand-in for the maker's label engine (DYMO.DLS.Runtime): the label model. A label has an
// orientation, a label definition (paper) and objects; it tells its listeners when it changes,
// saves to and loads from XML, and clones itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    public enum ELabelChangeType
    {
        PropertyChanged,
        Created,
        Deleted,
        Moved,
    }

    public class LabelChangedEventArgs : EventArgs
    {
        public LabelChangedEventArgs(string propertyName) : this(ELabelChangeType.PropertyChanged, propertyName, null) { }

        public LabelChangedEventArgs(ELabelChangeType changeType, string propertyName, string labelObjectName)
        {
            ChangeType = changeType;
            PropertyName = propertyName;
            LabelObjectName = labelObjectName;
        }

        public ELabelChangeType ChangeType { get; private set; }
        /// <summary>What changed (a property name, or "Objects").</summary>
        public string PropertyName { get; private set; }
        /// <summary>The object added, removed or moved (null when the change is the label's own).</summary>
        public string LabelObjectName { get; private set; }
    }

    public enum DimensionChangeType
    {
        Orientation,
        Size,
        Paper,
    }

    public class DimensionChangedEventArgs : EventArgs
    {
        public DimensionChangedEventArgs(DimensionChangeType type) { Type = type; }
        public DimensionChangeType Type { get; private set; }
    }

    public abstract class Label : IXmlSerializable, ICloneable
    {
        public delegate void LabelChangedHandler(object sender, EventArgs e);
        public delegate void LabelAnyChangeHandler(object sender, LabelChangedEventArgs e);

        /// <summary>Any change to the label or its objects.</summary>
        public event LabelAnyChangeHandler LabelChanged;
        /// <summary>A change to how the label is laid out (its objects added, removed, moved or reordered).</summary>
        public event LabelChangedHandler LabelLayoutChanged;
        public event EventHandler<DimensionChangedEventArgs> DimensionChanged;

        private PaperOrientation _orientation;
        private bool _isOutlined;
        private bool _fireAllChangeEvents = true;
        private bool _changedWhileSuspended;
        private bool _layoutChangedWhileSuspended;

        protected Label() { }

        protected Label(PaperOrientation orientation) { _orientation = orientation; }

        public PaperOrientation PaperOrientation
        {
            get { return _orientation; }
            set
            {
                if (_orientation == value) return;
                _orientation = value;
                OnDimensionChanged(DimensionChangeType.Orientation);
                OnLabelChanged("PaperOrientation", true);
            }
        }

        /// <summary>The label definition: which paper the label is on.</summary>
        public abstract LabelInfo Info { get; }

        /// <summary>Whether the label's outline is shown.</summary>
        public bool IsOutlined
        {
            get { return _isOutlined; }
            set { if (_isOutlined == value) return; _isOutlined = value; OnLabelChanged("IsOutlined", false); }
        }

        /// <summary>Any object a caller keeps with the label.</summary>
        public object Tag { get; set; }

        /// <summary>The label's objects in drawing order (first drawn first).</summary>
        public abstract IEnumerable<LabelObject> LabelObjects { get; }

        /// <summary>Text object names whose text is translated when the label is shown in another language.</summary>
        public List<string> PropertiesNeedingTranslation { get; } = new List<string>();

        /// <summary>
        /// While false, change events are held back; setting it back to true raises one change
        /// event for all that changed meanwhile.
        /// </summary>
        public bool FireAllChangeEvents
        {
            get { return _fireAllChangeEvents; }
            set
            {
                if (_fireAllChangeEvents == value) return;
                _fireAllChangeEvents = value;
                if (!value) return;
                bool layout = _layoutChangedWhileSuspended, any = _changedWhileSuspended;
                _layoutChangedWhileSuspended = _changedWhileSuspended = false;
                if (layout) LabelLayoutChanged?.Invoke(this, EventArgs.Empty);
                if (any) LabelChanged?.Invoke(this, new LabelChangedEventArgs(null));
            }
        }

        protected internal void OnLabelChanged(string what, bool layout)
        {
            OnLabelChanged(new LabelChangedEventArgs(what), layout);
        }

        protected internal void OnLabelChanged(LabelChangedEventArgs args, bool layout)
        {
            if (!_fireAllChangeEvents)
            {
                _changedWhileSuspended = true;
                _layoutChangedWhileSuspended |= layout;
                return;
            }
            if (layout) LabelLayoutChanged?.Invoke(this, EventArgs.Empty);
            LabelChanged?.Invoke(this, args);
        }

        protected void OnDimensionChanged(DimensionChangeType type)
        {
            DimensionChanged?.Invoke(this, new DimensionChangedEventArgs(type));
        }

        /// <summary>Gives every object the same colours (e.g. black on a transparent background for printing).</summary>
        public void ResetAllLabelObjectColors(Color background, Color foreground)
        {
            foreach (var obj in LabelObjects.ToList())
            {
                obj.BackgroundColor = background;
                obj.ForegroundColor = foreground;
                if (obj is TextObject text)
                {
                    foreach (var element in text.StyledText.Elements)
                        if (element.Attributes != null) element.Attributes.Color = foreground;
                }
            }
            OnLabelChanged("Colors", false);
        }

        /// <summary>Moves the object at one place of the drawing order to another.</summary>
        public abstract void MoveObjectIndex(int oldIndex, int newIndex);

        /// <summary>How far the label starts from the start of its paper (the paper's offset along the feed).</summary>
        public double LabelOffset
        {
            get
            {
                var paper = Info is DieCutLabelInfo d ? (IPaperInfo)d.PaperInfo : Info is ContinuousLabelInfo c ? c.CustomPaperInfo : null;
                return paper == null ? 0.0 : paper.Offset.Y;
            }
        }

        /// <summary>Prints this label alone on the printer.</summary>
        public void Print(IDYMOPrinter printer, LabelPrintParams printParams)
        {
            var job = new PrintJob(printer);
            job.Add(this, printParams);
            job.Print();
        }

        public LabelObject FindObject(string name) { return LabelObjects.FirstOrDefault(o => o.Name == name); }

        /// <summary>A deep copy: the copy's objects are copies too. Listeners are not copied.</summary>
        public Label Clone()
        {
            var copy = (Label)MemberwiseClone();
            copy.LabelChanged = null;
            copy.LabelLayoutChanged = null;
            copy.DimensionChanged = null;
            copy.CloneContent(this);
            return copy;
        }

        object ICloneable.Clone() { return Clone(); }

        /// <summary>Replaces this copy's shared content with copies of the original's.</summary>
        protected abstract void CloneContent(Label original);

        /// <summary>Saves the label as an XML file.</summary>
        public void Save(string fileName)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(GetType().Name);
                WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        /// <summary>Loads a label saved with <see cref="Save"/>.</summary>
        public static Label Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings()))
            {
                reader.MoveToContent();
                Label label;
                if (reader.LocalName == "DieCutLabel") label = new DieCutLabel();
                else if (reader.LocalName == "ContinuousLabel") label = new ContinuousLabel();
                else throw new InvalidDataException("Not a label file: root element " + reader.LocalName);
                label.ReadXml(reader);
                return label;
            }
        }

        #region IXmlSerializable

        public XmlSchema GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            bool held = FireAllChangeEvents;
            FireAllChangeEvents = false;
            try
            {
                reader.MoveToContent();
                _orientation = LabelXml.ReadEnum(reader, "Orientation", PaperOrientation.Portrait);
                _isOutlined = LabelXml.ReadBool(reader, "IsOutlined");
                if (reader.IsEmptyElement) { reader.Read(); ReadContent(null); return; }
                reader.ReadStartElement();
                reader.MoveToContent();
                ReadContent(reader);
                while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF) reader.Skip();
                reader.ReadEndElement();
            }
            finally
            {
                FireAllChangeEvents = held;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Orientation", _orientation.ToString());
            writer.WriteAttributeString("IsOutlined", XmlConvert.ToString(_isOutlined));
            WriteContent(writer);
        }

        /// <summary>Reads the child elements of the label (reader on the first one, or null for an empty label).</summary>
        protected abstract void ReadContent(XmlReader reader);

        protected abstract void WriteContent(XmlWriter writer);

        #endregion
    }
}
