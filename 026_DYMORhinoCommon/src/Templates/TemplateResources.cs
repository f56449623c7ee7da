/*
 * Stores translated strings as a map from language id to key to value, and reads and writes them
 * as Language elements that hold Resource elements. ReadXml consumes the Resources wrapper, but
 * WriteXml does not write it, because XmlSerializer writes the root element itself around an
 * IXmlSerializable type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DYMO.Rhino.Common.Templates
{
    [Serializable]
    [XmlRoot("Resources")]
    public class TemplateResources : IXmlSerializable
    {
        private Dictionary<string, Dictionary<string, string>> _resources;

        public TemplateResources()
        {
            _resources = new Dictionary<string, Dictionary<string, string>>();
        }

        public int LanguageCount
        {
            // Counts language ids, including a language read from XML that has no Resource
            // entries.
            get { return _resources.Keys.Count; }
        }

        /// <summary>
        /// First write wins: a repeated language and key is ignored, so after adding ("de",
        /// "Title", "A") and then ("de", "Title", "B"), GetResource returns "A".
        /// </summary>
        public void AddResource(string lang, string key, string value)
        {
            if (!_resources.ContainsKey(lang))
            {
                _resources.Add(lang, new Dictionary<string, string>());
            }
            if (!_resources[lang].ContainsKey(key))
            {
                _resources[lang].Add(key, value);
            }
        }

        /// <summary>
        /// Returns null when either the language or the key is missing.
        /// </summary>
        public string GetResource(string lang, string key)
        {
            string value = null;
            if (_resources.ContainsKey(lang) && _resources[lang].ContainsKey(key))
            {
                value = _resources[lang][key];
            }
            return value;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element && reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement("Resources");
            while (reader.Name == "Language")
            {
                string lang = reader.GetAttribute("id");
                // Unlike AddResource, Add here throws ArgumentException when a language id, or a
                // key within one language, appears twice in the XML.
                _resources.Add(lang, new Dictionary<string, string>());
                // Moves from the Language start tag to its first Resource. Resource elements are
                // attribute-only, so one Read passes each, and the Read after the loop steps past
                // the Language end tag.
                bool emptyLanguage = reader.IsEmptyElement;
                reader.Read();
                while (reader.Name == "Resource")
                {
                    string key = reader.GetAttribute("id");
                    string val = reader.GetAttribute("value");
                    _resources[lang].Add(key, val);
                    reader.Read();
                }
                if (!emptyLanguage)
                {
                    reader.Read();
                }
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            if (_resources.Count > 0)
            {
                foreach (string langId in _resources.Keys)
                {
                    writer.WriteStartElement("Language");
                    writer.WriteAttributeString("id", langId);
                    foreach (var keyValPair in _resources[langId])
                    {
                        writer.WriteStartElement("Resource");
                        writer.WriteAttributeString("id", keyValPair.Key);
                        writer.WriteAttributeString("value", keyValPair.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }
    }
}
