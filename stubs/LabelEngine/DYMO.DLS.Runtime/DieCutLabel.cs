// Stand-in for the maker's label engine (DYMO.DLS.Runtime): a label of fixed size whose objects
// sit at set places.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Xml;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    /// <summary>The objects of a die-cut label with their places, in drawing order.</summary>
    public class DieCutObjectInfoCollection : ObservableCollection<DieCutLabel.ObjectInfo>
    {
        public DieCutObjectInfoCollection() { }
        public DieCutObjectInfoCollection(IEnumerable<DieCutLabel.ObjectInfo> items) : base(items) { }
    }

    public class DieCutLabel : Label
    {
        /// <summary>An object and the rectangle it takes on the label.</summary>
        public class ObjectInfo : ICloneable
        {
            public ObjectInfo(LabelObject labelObject, Rect bounds)
            {
                LabelObject = labelObject;
                Bounds = bounds;
            }

            public LabelObject LabelObject { get; set; }
            public Rect Bounds { get; set; }

            public object Clone() { return new ObjectInfo(LabelObject == null ? null : LabelObject.Clone(), Bounds); }

            public override string ToString() { return LabelObject + " " + Bounds; }
        }

        private DieCutLabelInfo _info;
        private DieCutObjectInfoCollection _objects;

        /// <summary>An empty label (for loading from XML).</summary>
        public DieCutLabel() : this(PaperOrientation.Portrait, new DieCutLabelInfo(string.Empty, string.Empty, null)) { }

        public DieCutLabel(PaperOrientation orientation, DieCutLabelInfo info) : this(orientation, info, new DieCutObjectInfoCollection()) { }

        public DieCutLabel(PaperOrientation orientation, DieCutLabelInfo info, DieCutObjectInfoCollection objects) : this(orientation, info, objects, true) { }

        /// <param name="fireAllChangeEvents">False to start with change events held back (see <see cref="Label.FireAllChangeEvents"/>).</param>
        public DieCutLabel(PaperOrientation orientation, DieCutLabelInfo info, DieCutObjectInfoCollection objects, bool fireAllChangeEvents) : base(orientation)
        {
            _info = info;
            Attach(objects ?? new DieCutObjectInfoCollection());
            FireAllChangeEvents = fireAllChangeEvents;
        }

        public override LabelInfo Info { get { return _info; } }

        public DieCutLabelInfo LabelInfo
        {
            get { return _info; }
            set { _info = value; OnDimensionChanged(DimensionChangeType.Paper); OnLabelChanged("LabelInfo", true); }
        }

        public DieCutObjectInfoCollection ObjectInfos { get { return _objects; } }

        public DieCutObjectInfoCollection ObjectInfoCollection { get { return _objects; } }

        public override IEnumerable<LabelObject> LabelObjects { get { return _objects.Select(o => o.LabelObject); } }

        /// <summary>The objects that copy another object's content.</summary>
        public IEnumerable<ObjectInfo> LinkedObjects
        {
            get { return _objects.Where(o => o.LabelObject != null && !string.IsNullOrEmpty(o.LabelObject.LinkedObjectName)); }
        }

        /// <summary>The paper's printable area in this label's orientation (empty when the paper is unknown).</summary>
        public Rect PrintableArea
        {
            get { var paper = _info == null ? null : _info.PaperInfo; return paper == null ? Rect.Empty : paper.GetPrintableArea(PaperOrientation); }
        }

        /// <summary>Adds the object when its rectangle lies inside the printable area; tells whether it did.</summary>
        public bool AddIfFits(ObjectInfo objectInfo)
        {
            var area = PrintableArea;
            if (!area.IsEmpty && !area.Contains(objectInfo.Bounds)) return false;
            _objects.Add(objectInfo);
            return true;
        }

        /// <summary>Adds the object wherever it lies.</summary>
        public void Add(ObjectInfo objectInfo) { _objects.Add(objectInfo); }

        public ObjectInfo FindObjectByName(string name) { return _objects.FirstOrDefault(o => o.LabelObject != null && o.LabelObject.Name == name); }

        /// <summary>The objects that copy their content from the named object.</summary>
        public IEnumerable<ObjectInfo> FindObjectsLinkedTo(string objectName)
        {
            return _objects.Where(o => o.LabelObject != null && !string.IsNullOrEmpty(o.LabelObject.LinkedObjectName) && o.LabelObject.LinkedObjectName == objectName);
        }

        public bool Remove(LabelObject labelObject)
        {
            var info = _objects.FirstOrDefault(o => ReferenceEquals(o.LabelObject, labelObject));
            return info != null && _objects.Remove(info);
        }

        public void Clear() { _objects.Clear(); }

        /// <summary>Moves an object to another place on the label.</summary>
        public void Move(LabelObject labelObject, Rect newBounds)
        {
            var info = _objects.FirstOrDefault(o => ReferenceEquals(o.LabelObject, labelObject));
            if (info == null) throw new ArgumentException("The object is not on this label.", "labelObject");
            info.Bounds = newBounds;
            OnLabelChanged(new LabelChangedEventArgs(ELabelChangeType.Moved, "Bounds", labelObject.Name), true);
        }

        public override void MoveObjectIndex(int oldIndex, int newIndex) { _objects.Move(oldIndex, newIndex); }

        public ObjectInfo GetObjectInfo(LabelObject labelObject) { return _objects.FirstOrDefault(o => ReferenceEquals(o.LabelObject, labelObject)); }

        private void Attach(DieCutObjectInfoCollection objects)
        {
            if (_objects != null) _objects.CollectionChanged -= ObjectsChanged;
            _objects = objects;
            _objects.CollectionChanged += ObjectsChanged;
        }

        private void ObjectsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ELabelChangeType type;
            IList<ObjectInfo> items;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add: type = ELabelChangeType.Created; items = e.NewItems?.Cast<ObjectInfo>().ToList(); break;
                case NotifyCollectionChangedAction.Remove: type = ELabelChangeType.Deleted; items = e.OldItems?.Cast<ObjectInfo>().ToList(); break;
                case NotifyCollectionChangedAction.Move: type = ELabelChangeType.Moved; items = e.NewItems?.Cast<ObjectInfo>().ToList(); break;
                default: OnLabelChanged("Objects", true); return;
            }
            if (items == null || items.Count == 0) { OnLabelChanged(new LabelChangedEventArgs(type, "Objects", null), true); return; }
            foreach (var item in items)
                OnLabelChanged(new LabelChangedEventArgs(type, "Objects", item.LabelObject?.Name), true);
        }

        protected override void CloneContent(Label original)
        {
            var source = (DieCutLabel)original;
            _objects = null;
            Attach(new DieCutObjectInfoCollection(source._objects.Select(o => (ObjectInfo)o.Clone())));
        }

        public override bool Equals(object obj)
        {
            var other = obj as DieCutLabel;
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.PaperOrientation == PaperOrientation && other._info?.Id == _info?.Id && other._info?.PaperName == _info?.PaperName
                && LabelXml.SameXml(this, other);
        }

        public override int GetHashCode() { return (_info?.Id ?? string.Empty).GetHashCode() ^ _objects.Count; }

        protected override void ReadContent(XmlReader reader)
        {
            var objects = new DieCutObjectInfoCollection();
            DieCutLabelInfo info = new DieCutLabelInfo(string.Empty, string.Empty, null);
            while (reader != null && reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "LabelInfo") info = LabelXml.ReadDieCutInfo(reader);
                else if (reader.LocalName == "ObjectInfo")
                {
                    var bounds = LabelXml.ReadRect(reader);
                    var obj = LabelXml.ReadObjectHolder(reader);
                    objects.Add(new ObjectInfo(obj, bounds));
                }
                else reader.Skip();
                reader.MoveToContent();
            }
            _info = info;
            Attach(objects);
        }

        protected override void WriteContent(XmlWriter writer)
        {
            LabelXml.WriteDieCutInfo(writer, _info);
            foreach (var info in _objects)
            {
                writer.WriteStartElement("ObjectInfo");
                LabelXml.WriteRect(writer, info.Bounds);
                LabelXml.WriteObject(writer, info.LabelObject);
                writer.WriteEndElement();
            }
        }
    }
}
