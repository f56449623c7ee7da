// Stand-in for the WPFCommon library: the parts of a data mapping — a data field (a column of the
// data table) or fixed text — and how each is written to and read from the job file's XML.
using System;
using System.Xml;

namespace DYMO.WPFCommon.DataSourceClasses
{
    [Serializable]
    public abstract class DataMappingItem : ICloneable
    {
        public abstract object Clone();

        internal abstract void WriteXml(XmlWriter writer);

        internal static DataMappingItem ReadXml(XmlElement element)
        {
            switch (element.Name)
            {
                case DataMappingFieldItem.ElementName:
                    return DataMappingFieldItem.Read(element);
                default:
                    throw new XmlException("Unknown data mapping item: " + element.Name);
            }
        }
    }

    /// <summary>Takes its value from the data table column named FieldName.</summary>
    [Serializable]
    public class DataMappingFieldItem : DataMappingItem
    {
        internal const string ElementName = "FieldItem";

        public DataMappingFieldItem(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; set; }

        public override object Clone()
        {
            return new DataMappingFieldItem(FieldName);
        }

        public override bool Equals(object obj)
        {
            var other = obj as DataMappingFieldItem;
            return other != null && FieldName == other.FieldName;
        }

        public override int GetHashCode()
        {
            return (FieldName ?? string.Empty).GetHashCode();
        }

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ElementName);
            writer.WriteAttributeString("FieldName", FieldName ?? string.Empty);
            writer.WriteEndElement();
        }

        internal static DataMappingFieldItem Read(XmlElement element)
        {
            return new DataMappingFieldItem(element.GetAttribute("FieldName"));
        }
    }
}
