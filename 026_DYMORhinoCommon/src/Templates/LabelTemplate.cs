/*
 * Holds one label template and converts it to and from XML by hand through IXmlSerializable.
 * ReadXml walks the child elements by name in any order until it reaches the LabelTemplate node.
 * WriteXml always writes the same order: GUID, LabelType, TemplateType, Version, Resources when
 * any language exists, TemplateProperties, and then either EditorState or TemplateLabels.
 * Free-form settings live in the Properties string dictionary, which IsDefault and the Supports
 * checks parse again on every call. Equality compares the GUID alone, which lets a template pack
 * replace an entry on Add.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Settings;

namespace DYMO.Rhino.Common.Templates
{
    [Serializable]
    public class LabelTemplate : IEquatable<LabelTemplate>, IXmlSerializable
    {
        /// <summary>
        /// Lazy, so the settings service is resolved through the service locator only on the first
        /// IsMetric read, not when a template is constructed or deserialized.
        /// </summary>
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        private IApplicationSettings SettingsService => _applicationSettings.Value;

        public Guid GUID { get; set; }
        public string LabelType { get; set; }
        public ETemplateType TemplateType { get; set; }
        public string Version { get; set; }
        public EditorState EditorState { get; set; }

        /// <summary>
        /// Reads the measure unit setting on every call, so the result follows a settings change
        /// without reloading the template.
        /// </summary>
        public bool IsMetric => SettingsService.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT) == MeasureUnits.Metric;

        private Dictionary<string, string> _properties;
        /// <summary>
        /// Created on first access, so callers and ReadXml never see a null dictionary.
        /// </summary>
        public Dictionary<string, string> Properties => _properties ?? (_properties = new Dictionary<string, string>());

        private List<Label> _labels;
        public List<Label> Labels => _labels ?? (_labels = new List<Label>());

        private TemplateResources _resources = new TemplateResources();

        public TemplateResources Resources
        {
            // The getter never returns null: a null assigned by ReadXml is replaced with an empty
            // set on the next read.
            get => _resources ?? (_resources = new TemplateResources());
            private set => _resources = value;
        }

        [XmlIgnore]
        public virtual List<string> PropertiesNeedingTranslation => new List<string> { "Description" };

        /// <summary>
        /// Only GUIDs are compared, so two templates with the same GUID but different contents
        /// count as equal.
        /// </summary>
        public bool Equals(LabelTemplate other)
        {
            return GUID.Equals(other.GUID);
        }

        /// <summary>
        /// Returns null for an absent name, where the Properties indexer would throw
        /// KeyNotFoundException.
        /// </summary>
        public string GetProperty(string propertyName)
        {
            if (!Properties.ContainsKey(propertyName))
            {
                return null;
            }
            return Properties[propertyName];
        }

        /// <summary>
        /// Inserts or overwrites, so repeated calls with one name keep the last value.
        /// </summary>
        public void SetProperty(string propertyName, string propertyValue)
        {
            if (Properties.ContainsKey(propertyName))
            {
                Properties[propertyName] = propertyValue;
            }
            else
            {
                Properties.Add(propertyName, propertyValue);
            }
        }

        public bool IsDefault
        {
            // A missing key means false. A present value goes through bool.Parse, which accepts
            // "true" or "False" in any letter case and throws FormatException on anything else,
            // such as "1".
            get { return Properties.ContainsKey("IsDefault") && bool.Parse(Properties["IsDefault"]); }
        }

        /// <summary>
        /// Expects the SupportedContinuousWidths key to be present, since the indexer throws
        /// KeyNotFoundException otherwise; an empty value returns false. A value of "A,B," splits
        /// into "A", "B" and an empty entry that is skipped, and each name is parsed to ELabelWidth
        /// before the comparison.
        /// </summary>
        public bool SupportsContinuousWidth(ELabelWidth width)
        {
            if (string.IsNullOrEmpty(Properties["SupportedContinuousWidths"]))
            {
                return false;
            }
            var widths = new List<ELabelWidth>();
            foreach (var strWidth in Properties["SupportedContinuousWidths"].Split(','))
            {
                if (!string.IsNullOrEmpty(strWidth))
                {
                    widths.Add((ELabelWidth)Enum.Parse(typeof(ELabelWidth), strWidth));
                }
            }
            return widths.Contains(width);
        }

        /// <summary>
        /// Has the same precondition on the SupportedDieCutCassettes key. Matching is ordinal and
        /// case-sensitive, so with "C1,C2" stored, "C2" gives true and "c2" gives false.
        /// </summary>
        public bool SupportsDieCutCassette(string cassetteName)
        {
            if (string.IsNullOrEmpty(Properties["SupportedDieCutCassettes"]))
            {
                return false;
            }
            var cassettes = new List<string>();
            foreach (var strCassette in Properties["SupportedDieCutCassettes"].Split(','))
            {
                if (!string.IsNullOrEmpty(strCassette))
                {
                    cassettes.Add(strCassette);
                }
            }
            return cassettes.Contains(cassetteName);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.Read();

            // Each case must consume its own element so the reader moves on; the loop stops when
            // the current node is named LabelTemplate again, which is the template's end tag.
            while (reader.Name != "LabelTemplate" && !reader.EOF)
            {
                switch (reader.Name)
                {
                    case "GUID":
                        // Guid.Parse accepts the hyphenated form that WriteXml produces with
                        // GUID.ToString().
                        GUID = Guid.Parse(reader.ReadElementContentAsString());
                        break;
                    case "LabelType":
                        LabelType = reader.ReadElementContentAsString();
                        break;
                    case "TemplateType":
                        // Enum.Parse matches the member name written by TemplateType.ToString();
                        // an unknown name throws ArgumentException.
                        TemplateType = (ETemplateType)System.Enum.Parse(typeof(ETemplateType), reader.ReadElementContentAsString());
                        break;
                    case "Version":
                        Version = reader.ReadElementContentAsString();
                        break;
                    case "TemplateProperties":
                        ParseTemplateProperties(reader);
                        break;
                    case "EditorState":
                        EditorState = XMLSerializationHelpers.Deserialize<EditorState>(reader);
                        break;
                    case "TemplateLabels":
                        bool emptyLabels = reader.IsEmptyElement;
                        reader.Read();
                        // Reads consecutive DieCutLabel and ContinuousLabel children. The loop ends at the first
                        // node with another name, and the Read after it steps one node further.
                        while (reader.Name == "DieCutLabel" || reader.Name == "ContinuousLabel")
                        {
                            if (reader.Name == "DieCutLabel")
                            {
                                Labels.Add(XMLSerializationHelpers.Deserialize<DieCutLabel>(reader));
                            }
                            else
                            {
                                Labels.Add(XMLSerializationHelpers.Deserialize<ContinuousLabel>(reader));
                            }
                        }
                        if (!emptyLabels)
                        {
                            reader.Read();
                        }
                        break;
                    case "Resources":
                        Resources = XMLSerializationHelpers.Deserialize<TemplateResources>(reader);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("GUID");
            writer.WriteValue(GUID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("LabelType");
            writer.WriteValue(LabelType);
            writer.WriteEndElement();

            writer.WriteStartElement("TemplateType");
            writer.WriteValue(TemplateType.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Version");
            writer.WriteValue(Version);
            writer.WriteEndElement();

            // The Resources element is left out entirely until at least one language has been
            // added.
            if (Resources.LanguageCount > 0)
            {
                XMLSerializationHelpers.Serialize(writer, Resources);
            }

            writer.WriteStartElement("TemplateProperties");
            foreach (string name in Properties.Keys)
            {
                writer.WriteStartElement("TemplateProperty");
                writer.WriteAttributeString("Name", name);
                writer.WriteAttributeString("Value", Properties[name]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // EditorState takes precedence: when it is set, Labels are not written at all, even if
            // the list is non-empty.
            if (EditorState != null)
            {
                XMLSerializationHelpers.Serialize(writer, EditorState);
            }
            else if (Labels.Count > 0)
            {
                writer.WriteStartElement("TemplateLabels");
                foreach (Label label in Labels)
                {
                    // Any label that is not a DieCutLabel is serialized as a ContinuousLabel.
                    if (label is DieCutLabel)
                    {
                        XMLSerializationHelpers.Serialize(writer, label as DieCutLabel);
                    }
                    else
                    {
                        XMLSerializationHelpers.Serialize(writer, label as ContinuousLabel);
                    }
                }
                writer.WriteEndElement();
            }
        }

        private void ParseTemplateProperties(XmlReader reader)
        {
            // Steps into the first TemplateProperty. Each property is an attribute-only element,
            // so one Read moves to the next sibling, and the final Read steps past the closing
            // TemplateProperties tag.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            while (reader.Name == "TemplateProperty")
            {
                ParseTemplateProperty(reader);
                reader.Read();
            }
            if (!isEmpty)
            {
                reader.Read();
            }
        }

        private void ParseTemplateProperty(XmlReader reader)
        {
            string name = reader.GetAttribute("Name");
            string val = reader.GetAttribute("Value");
            // Add throws ArgumentException on a repeated Name, so a document with duplicate
            // property names fails to load.
            Properties.Add(name, val);
        }
    }
}
