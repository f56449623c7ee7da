// Stand-in for the WPFCommon library: one data mapping — the label object it fills (TargetFieldName)
// and the items (fixed text, data fields) whose values are put together into that object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DYMO.WPFCommon.DataSourceClasses
{
    [Serializable]
    public class DataMapping : ICloneable
    {
        public DataMapping() : this(string.Empty)
        {
        }

        public DataMapping(string targetFieldName)
        {
            TargetFieldName = targetFieldName;
            Items = new DataMappingItemCollection();
        }

        public DataMapping(string targetFieldName, IEnumerable<DataMappingItem> items) : this(targetFieldName)
        {
            Items.AddRange(items);
        }

        /// <summary>Name of the label object the mapping fills.</summary>
        public string TargetFieldName { get; set; }

        public DataMappingItemCollection Items { get; private set; }

        public object Clone()
        {
            return new DataMapping(TargetFieldName, Items.Select(i => (DataMappingItem)i.Clone()));
        }

        public override bool Equals(object obj)
        {
            var other = obj as DataMapping;
            return other != null
                   && TargetFieldName == other.TargetFieldName
                   && Items.Count == other.Items.Count
                   && Items.Zip(other.Items, (a, b) => a.Equals(b)).All(e => e);
        }

        public override int GetHashCode()
        {
            return (TargetFieldName ?? string.Empty).GetHashCode();
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("DataMapping");
            writer.WriteAttributeString("TargetFieldName", TargetFieldName ?? string.Empty);
            foreach (var item in Items)
            {
                item.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        internal static DataMapping ReadXml(XmlElement element)
        {
            var mapping = new DataMapping(element.GetAttribute("TargetFieldName"));
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement itemElement)
                {
                    mapping.Items.Add(DataMappingItem.ReadXml(itemElement));
                }
            }
            return mapping;
        }
    }
}
