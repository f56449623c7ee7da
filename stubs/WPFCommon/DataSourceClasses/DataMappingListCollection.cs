// Stand-in for the WPFCommon library: the data mappings of a label (one per label object) with the
// auto-mapping switch; observable, cloneable, comparable with details, and saved in job files as XML.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DYMO.WPFCommon.DataSourceClasses
{
    [Serializable]
    public class DataMappingListCollection : ObservableCollection<DataMapping>, ICloneable, IXmlSerializable
    {
        public DataMappingListCollection()
        {
        }

        public DataMappingListCollection(IEnumerable<DataMapping> mappings) : base(mappings)
        {
        }

        /// <summary>True when the label objects are mapped to the table's columns automatically.</summary>
        public bool AutoMappingOn { get; set; }

        /// <summary>True while the collection changes itself in several steps; handlers skip those steps.</summary>
        public bool IsBeginInvok { get; private set; }

        public ReadOnlyCollection<DataMapping> Mappings
        {
            get { return new ReadOnlyCollection<DataMapping>(Items); }
        }

        /// <summary>The mapping that fills the named label object, or null.</summary>
        public DataMapping Mapping(string targetFieldName)
        {
            return this.FirstOrDefault(m => m.TargetFieldName == targetFieldName);
        }

        /// <summary>Removes every data field item from every mapping (fixed text stays).</summary>
        public void RemoveAllFieldItems()
        {
            IsBeginInvok = true;
            try
            {
                foreach (var mapping in this)
                {
                    mapping.Items.RemoveAll(i => i is DataMappingFieldItem);
                }
            }
            finally
            {
                IsBeginInvok = false;
            }
        }

        /// <summary>Gives every mapped style the cassette's colours (text colour blended with the background by hue scale).</summary>
        public void UpDateColors(Color foreground, Color background)
        {
            IsBeginInvok = true;
            try
            {
                foreach (var mapping in this)
                {
                    foreach (var item in mapping.Items)
                    {
                        MappingItemColors.Update(item, foreground, background);
                    }
                }
            }
            finally
            {
                IsBeginInvok = false;
            }
        }

        public object Clone()
        {
            return new DataMappingListCollection(this.Select(m => (DataMapping)m.Clone())) { AutoMappingOn = AutoMappingOn };
        }

        /// <summary>
        /// True when both hold the same mappings and switch; otherwise changes lists the mappings that
        /// differ (on either side) and whether the auto-mapping switch differs.
        /// </summary>
        public bool EqualWithDetails(DataMappingListCollection other, out MappingChanges changes)
        {
            changes = new MappingChanges();
            if (other == null)
            {
                changes.Changes.AddRange(this);
                return false;
            }

            changes.AutoMappingChanged = AutoMappingOn != other.AutoMappingOn;
            foreach (var mapping in this)
            {
                if (!other.Contains(mapping))
                {
                    changes.Changes.Add(mapping);
                }
            }
            foreach (var mapping in other)
            {
                if (!Contains(mapping) && !changes.Changes.Any(c => c.TargetFieldName == mapping.TargetFieldName))
                {
                    changes.Changes.Add(mapping);
                }
            }
            return !changes.AutoMappingChanged && changes.Changes.Count == 0;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var doc = new XmlDocument();
            var element = (XmlElement)doc.ReadNode(reader);
            Clear();
            AutoMappingOn = string.Equals(element.GetAttribute("AutoMappingOn"), "true", StringComparison.OrdinalIgnoreCase);
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement mappingElement && mappingElement.Name == "DataMapping")
                {
                    Add(DataMapping.ReadXml(mappingElement));
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("AutoMappingOn", AutoMappingOn ? "true" : "false");
            foreach (var mapping in this)
            {
                mapping.WriteXml(writer);
            }
        }
    }
}
