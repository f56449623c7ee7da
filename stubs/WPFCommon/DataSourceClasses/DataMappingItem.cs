// Stand-in for the WPFCommon library: the parts of a data mapping — a data field (a column of the
// data table, shown in the field's style) or fixed styled text — and how each is written to and read
// from the job file's XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using DYMO.DLS.Runtime;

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
                case DataMappingTextItem.ElementName:
                    return DataMappingTextItem.Read(element);
                default:
                    throw new XmlException("Unknown data mapping item: " + element.Name);
            }
        }

        internal static void WriteStyle(XmlWriter writer, TextStyle style)
        {
            if (style == null)
            {
                return;
            }
            writer.WriteStartElement("Style");
            if (style.FontInfo != null)
            {
                writer.WriteAttributeString("FontFamily", style.FontInfo.FontFamily ?? string.Empty);
                writer.WriteAttributeString("FontSize", style.FontInfo.Size.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("FontStyle", style.FontInfo.CompositStyle.ToString());
                writer.WriteAttributeString("AutoSize", style.FontInfo.IsAutoSize ? "true" : "false");
            }
            writer.WriteAttributeString("Color", style.Color.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("HueScale", style.HueScale.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("FitMode", style.FitMode.ToString());
            writer.WriteEndElement();
        }

        internal static TextStyle ReadStyle(XmlElement parent)
        {
            var element = parent["Style"];
            if (element == null)
            {
                return null;
            }
            FontInfo font = null;
            if (element.HasAttribute("FontFamily"))
            {
                font = new FontInfo(
                    element.GetAttribute("FontFamily"),
                    double.Parse(element.GetAttribute("FontSize"), CultureInfo.InvariantCulture),
                    (FontInfo.Style)Enum.Parse(typeof(FontInfo.Style), element.GetAttribute("FontStyle")),
                    element.GetAttribute("AutoSize") == "true");
            }
            var color = (Color)ColorConverter.ConvertFromString(element.GetAttribute("Color"));
            var style = new TextStyle(font ?? new FontInfo(), color, int.Parse(element.GetAttribute("HueScale"), CultureInfo.InvariantCulture));
            if (element.HasAttribute("FitMode"))
            {
                style.setFitmode((TextFitMode)Enum.Parse(typeof(TextFitMode), element.GetAttribute("FitMode")));
            }
            return style;
        }
    }

    /// <summary>Takes its value from the data table column named FieldName, shown in FieldStyle.</summary>
    [Serializable]
    public class DataMappingFieldItem : DataMappingItem
    {
        internal const string ElementName = "FieldItem";

        public DataMappingFieldItem(string fieldName, TextStyle style)
        {
            FieldName = fieldName;
            FieldStyle = style;
        }

        public string FieldName { get; set; }

        public TextStyle FieldStyle { get; set; }

        public override object Clone()
        {
            return new DataMappingFieldItem(FieldName, FieldStyle == null ? null : (TextStyle)FieldStyle.Clone());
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
            WriteStyle(writer, FieldStyle);
            writer.WriteEndElement();
        }

        internal static DataMappingFieldItem Read(XmlElement element)
        {
            return new DataMappingFieldItem(element.GetAttribute("FieldName"), ReadStyle(element));
        }
    }

    /// <summary>Fixed (styled) text put in as it is.</summary>
    [Serializable]
    public class DataMappingTextItem : DataMappingItem
    {
        internal const string ElementName = "TextItem";

        public DataMappingTextItem(TextData textData)
        {
            TextData = textData ?? new TextData();
        }

        public TextData TextData { get; set; }

        public override object Clone()
        {
            return new DataMappingTextItem((TextData)TextData.Clone());
        }

        public override bool Equals(object obj)
        {
            var other = obj as DataMappingTextItem;
            return other != null && Equals(TextData.StyledText, other.TextData.StyledText);
        }

        public override int GetHashCode()
        {
            return TextData.Text.GetHashCode();
        }

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ElementName);
            foreach (var run in TextData.StyledText.Elements)
            {
                writer.WriteStartElement("Run");
                writer.WriteAttributeString("Text", run.Text);
                WriteStyle(writer, run.Attributes);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        internal static DataMappingTextItem Read(XmlElement element)
        {
            var runs = new List<StyledTextElement>();
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement run && run.Name == "Run")
                {
                    runs.Add(new StyledTextElement(run.GetAttribute("Text"), ReadStyle(run)));
                }
            }
            return new DataMappingTextItem(new TextData(new StyledText(runs)));
        }
    }

    /// <summary>
    /// Gives mapping items the cassette's text colour, blended with the background by each style's hue
    /// scale. Kept apart from the item classes so that WPF's Color appears in no signature of theirs.
    /// </summary>
    internal static class MappingItemColors
    {
        public static void Update(DataMappingItem item, Color foreground, Color background)
        {
            if (item is DataMappingFieldItem field)
            {
                field.FieldStyle = Recolor(field.FieldStyle, foreground, background);
            }
            else if (item is DataMappingTextItem text)
            {
                text.TextData = new TextData(new StyledText(text.TextData.StyledText.Elements
                    .Select(e => new StyledTextElement(e.Text, Recolor(e.Attributes, foreground, background)))));
            }
        }

        private static TextStyle Recolor(TextStyle style, Color foreground, Color background)
        {
            if (style == null)
            {
                return null;
            }
            var recolored = (TextStyle)style.Clone();
            recolored.Color = DYMO.Common.Tools.BlendWithColor(foreground, background, style.HueScale);
            return recolored;
        }
    }

    /// <summary>The items of one mapping, in the order their values are put together.</summary>
    [Serializable]
    public class DataMappingItemCollection : List<DataMappingItem>
    {
        /// <summary>The field item that takes its value from the named column, or null.</summary>
        public DataMappingFieldItem FindFieldItem(string fieldName)
        {
            return this.OfType<DataMappingFieldItem>().FirstOrDefault(f => f.FieldName == fieldName);
        }
    }
}
