/*
 * Holds a set of label templates that share a version, label type, template type and display type,
 * and writes them to XML as a Templates list. Add keeps at most one template per GUID by removing
 * the existing one first. ReadXml reads the four header elements strictly by position and then the
 * templates, so the element order must match what WriteXml writes. ResourceManager is not part of
 * the XML.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Templates
{
    [Serializable]
    public class TemplatePack : ITemplatePack, IXmlSerializable
    {
        public TemplatePack()
        {
            // Templates starts non-null, so Add, ReadXml and GetDefaultTemplate can use it
            // directly.
            Templates = new ObservableCollection<LabelTemplate>();
        }

        public string Version { get; set; }
        public string LabelType { get; set; }
        public ETemplateType TemplateType { get; set; }
        public EDisplayType DisplayType { get; set; }

        public ObservableCollection<LabelTemplate> Templates { get; set; }

        public ResourceManager ResourceManager { get; set; }

        public void Add(LabelTemplate template)
        {
            try
            {
                // First throws InvalidOperationException when nothing matches, and the catch
                // treats that as no existing entry. A match is removed and the new template is
                // appended, so adding B2 with B's GUID to [A, B, C] gives [A, C, B2].
                LabelTemplate existingTemplate = (from t in Templates where t.Equals(template) select t).First();
                Templates.Remove(existingTemplate);
            }
            catch (InvalidOperationException)
            {
                // doesnt exist
            }

            Templates.Add(template);
        }

        public LabelTemplate GetDefaultTemplate()
        {
            // Returns the first template whose IsDefault is true, or null when there is none; a
            // malformed IsDefault value throws from bool.Parse.
            return (from LabelTemplate lt in Templates where lt.IsDefault select lt).FirstOrDefault();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.Read();
            // ReadElementContentAsString reads the text and moves past the end tag, so these four
            // lines consume consecutive elements without checking their names.
            Version = reader.ReadElementContentAsString();
            LabelType = reader.ReadElementContentAsString();
            TemplateType = (ETemplateType)System.Enum.Parse(typeof(ETemplateType), reader.ReadElementContentAsString());
            DisplayType = (EDisplayType)System.Enum.Parse(typeof(EDisplayType), reader.ReadElementContentAsString());
            if (reader.Name == "Templates")
            {
                // Each pass advances one node and continues while that node is named
                // LabelTemplate; the loop ends at the first other node, such as the Templates end
                // tag.
                while (reader.Read() && reader.Name == "LabelTemplate")
                {
                    Templates.Add(XMLSerializationHelpers.Deserialize<LabelTemplate>(reader));
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Version");
            writer.WriteValue(Version);
            writer.WriteEndElement();

            writer.WriteStartElement("LabelType");
            writer.WriteValue(LabelType);
            writer.WriteEndElement();

            writer.WriteStartElement("TemplateType");
            writer.WriteValue(TemplateType.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("DisplayType");
            writer.WriteValue(DisplayType.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Templates");
            foreach (LabelTemplate temp in Templates)
            {
                XMLSerializationHelpers.Serialize(writer, temp);
            }
            writer.WriteEndElement();
        }
    }
}
