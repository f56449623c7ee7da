// Stand-in for the WPFCommon library: XmlSerializer round trips to and from files, streams, readers/writers and strings
// (in DYMO.Common, the namespace all its callers import).
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DYMO.Common
{
    public static class XMLSerializationHelpers
    {
        private static XmlSerializerNamespaces EmptyNamespaces()
        {
            var ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            return ns;
        }

        /// <summary>Writes the object as an XML file at the given path (created or overwritten).</summary>
        public static void Serialize<T>(string filePath, T obj)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var writer = XmlWriter.Create(filePath, settings))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj, EmptyNamespaces());
            }
        }

        /// <summary>Writes the object as an element into an XML writer already in use (e.g. inside WriteXml).</summary>
        public static void Serialize<T>(XmlWriter writer, T obj)
        {
            new XmlSerializer(typeof(T)).Serialize(writer, obj, EmptyNamespaces());
        }

        public static string SerializeToString<T>(T obj)
        {
            using (var stringWriter = new Utf8StringWriter())
            {
                var settings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 };
                using (var writer = XmlWriter.Create(stringWriter, settings))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, obj, EmptyNamespaces());
                }
                return stringWriter.ToString();
            }
        }

        public static T Deserialize<T>(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return Deserialize<T>(stream);
            }
        }

        public static T Deserialize<T>(Stream stream)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>Reads the element the reader stands on (e.g. inside ReadXml) and moves past it.</summary>
        public static T Deserialize<T>(XmlReader reader)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        public static T DeserializeFromString<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>Deep copy made by writing the object to XML and reading it back.</summary>
        public static T CloneSerialize<T>(T obj)
        {
            return DeserializeFromString<T>(SerializeToString(obj));
        }

        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}

namespace DYMO.WPFCommon.DataSerialization
{
    /// <summary>How a label type lays the rows/columns of its data out onto labels.</summary>
    public enum ESerializationDirection
    {
        None,
        Read,
        Writing,
        Row,
        Horizontal,
        Vertical,
        VerticalTtoB,
        AutoMap,
        Xml,
        XmlToLabel,
        CloudStorage,
        BIDIRECTIONAL_BINARY
    }
}
