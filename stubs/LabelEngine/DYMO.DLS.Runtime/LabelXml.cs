// Stand-in for the maker's label engine (DYMO.DLS.Runtime): the XML form of labels and their
// objects (this stand-in's own format).
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    internal static class LabelXml
    {
        public static T ReadEnum<T>(XmlReader reader, string attribute, T fallback) where T : struct
        {
            var text = reader.GetAttribute(attribute);
            return text != null && Enum.TryParse(text, out T value) ? value : fallback;
        }

        public static bool ReadBool(XmlReader reader, string attribute)
        {
            var text = reader.GetAttribute(attribute);
            return text != null && XmlConvert.ToBoolean(text);
        }

        public static double ReadDouble(XmlReader reader, string attribute)
        {
            var text = reader.GetAttribute(attribute);
            return string.IsNullOrEmpty(text) ? 0.0 : XmlConvert.ToDouble(text);
        }

        public static Rect ReadRect(XmlReader reader)
        {
            return new Rect(ReadDouble(reader, "X"), ReadDouble(reader, "Y"), Math.Max(0, ReadDouble(reader, "Width")), Math.Max(0, ReadDouble(reader, "Height")));
        }

        public static void WriteRect(XmlWriter writer, Rect rect)
        {
            if (rect.IsEmpty) rect = new Rect(0, 0, 0, 0);
            writer.WriteAttributeString("X", XmlConvert.ToString(rect.X));
            writer.WriteAttributeString("Y", XmlConvert.ToString(rect.Y));
            writer.WriteAttributeString("Width", XmlConvert.ToString(rect.Width));
            writer.WriteAttributeString("Height", XmlConvert.ToString(rect.Height));
        }

        public static string ColorText(Color c) { return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", c.A, c.R, c.G, c.B); }

        public static Color ReadColor(XmlReader reader, string attribute, Color fallback)
        {
            var text = reader.GetAttribute(attribute);
            if (string.IsNullOrEmpty(text) || text[0] != '#' || text.Length != 9) return fallback;
            uint v = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }

        public static DieCutLabelInfo ReadDieCutInfo(XmlReader reader)
        {
            var info = new DieCutLabelInfo(reader.GetAttribute("Id"), reader.GetAttribute("PaperName"), null,
                ReadEnum(reader, "Platform", ELabelPlatform.DieCut));
            if (reader.GetAttribute("CustomPaper") != null)
            {
                info.CustomPaperInfo = new DieCutPaperInfo(reader.GetAttribute("CustomPaper"),
                    ReadDouble(reader, "PaperWidth"), ReadDouble(reader, "PaperHeight"),
                    ReadDouble(reader, "PrintableX"), ReadDouble(reader, "PrintableY"),
                    ReadDouble(reader, "PrintableWidth"), ReadDouble(reader, "PrintableHeight"),
                    ReadDouble(reader, "OffsetX"), ReadDouble(reader, "OffsetY"), ReadBool(reader, "IsDriverDefined"));
            }
            reader.Skip();
            return info;
        }

        public static void WriteDieCutInfo(XmlWriter writer, DieCutLabelInfo info)
        {
            writer.WriteStartElement("LabelInfo");
            writer.WriteAttributeString("Id", info?.Id ?? string.Empty);
            writer.WriteAttributeString("PaperName", info?.PaperName ?? string.Empty);
            writer.WriteAttributeString("Platform", (info?.Platform ?? ELabelPlatform.DieCut).ToString());
            var custom = info?.CustomPaperInfo;
            if (custom != null)
            {
                writer.WriteAttributeString("CustomPaper", custom.Name ?? string.Empty);
                writer.WriteAttributeString("PaperWidth", XmlConvert.ToString(custom.Size.Width));
                writer.WriteAttributeString("PaperHeight", XmlConvert.ToString(custom.Size.Height));
                writer.WriteAttributeString("PrintableX", XmlConvert.ToString(custom.PrintableOrigin.X));
                writer.WriteAttributeString("PrintableY", XmlConvert.ToString(custom.PrintableOrigin.Y));
                writer.WriteAttributeString("PrintableWidth", XmlConvert.ToString(custom.PrintableSize.Width));
                writer.WriteAttributeString("PrintableHeight", XmlConvert.ToString(custom.PrintableSize.Height));
                writer.WriteAttributeString("OffsetX", XmlConvert.ToString(custom.Offset.X));
                writer.WriteAttributeString("OffsetY", XmlConvert.ToString(custom.Offset.Y));
                writer.WriteAttributeString("IsDriverDefined", XmlConvert.ToString(custom.IsDriverDefined));
            }
            writer.WriteEndElement();
        }

        public static CellLayoutManager.Cell ReadCell(XmlReader reader)
        {
            var cell = new CellLayoutManager.Cell(
                ReadEnum(reader, "SubcellsOrientation", CellLayoutManager.Orientation.Horizontal),
                ReadEnum(reader, "LengthMode", CellLayoutManager.LengthMode.AutoSize),
                ReadDouble(reader, "Length"), null);
            if (reader.IsEmptyElement) { reader.Read(); return cell; }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "Cell") cell.Subcells.Add(ReadCell(reader));
                else cell.LabelObject = ReadObject(reader);
                reader.MoveToContent();
            }
            reader.ReadEndElement();
            return cell;
        }

        public static void WriteCell(XmlWriter writer, CellLayoutManager.Cell cell)
        {
            writer.WriteStartElement("Cell");
            writer.WriteAttributeString("SubcellsOrientation", cell.SubcellsOrientation.ToString());
            writer.WriteAttributeString("LengthMode", cell.LengthMode.ToString());
            writer.WriteAttributeString("Length", XmlConvert.ToString(cell.Length));
            if (cell.LabelObject != null) WriteObject(writer, cell.LabelObject);
            foreach (var sub in cell.Subcells) WriteCell(writer, sub);
            writer.WriteEndElement();
        }

        /// <summary>Reads the one object inside a holder element (reader on the holder), consuming the holder.</summary>
        public static LabelObject ReadObjectHolder(XmlReader reader)
        {
            if (reader.IsEmptyElement) { reader.Read(); return null; }
            reader.ReadStartElement();
            reader.MoveToContent();
            LabelObject obj = null;
            while (reader.NodeType == XmlNodeType.Element)
            {
                obj = ReadObject(reader);
                reader.MoveToContent();
            }
            reader.ReadEndElement();
            return obj;
        }

        public static void WriteObject(XmlWriter writer, LabelObject obj)
        {
            if (obj == null) return;
            writer.WriteStartElement(obj.GetType().Name);
            writer.WriteAttributeString("Name", obj.Name ?? string.Empty);
            writer.WriteAttributeString("ForegroundColor", ColorText(obj.ForegroundColor));
            writer.WriteAttributeString("BackgroundColor", ColorText(obj.BackgroundColor));
            writer.WriteAttributeString("Rotation", obj.Rotation.ToString());
            writer.WriteAttributeString("IsOutlined", XmlConvert.ToString(obj.IsOutlined));
            writer.WriteAttributeString("OutlineColor", ColorText(obj.OutlineColor));
            if (!string.IsNullOrEmpty(obj.LinkedObjectName)) writer.WriteAttributeString("LinkedObjectName", obj.LinkedObjectName);
            switch (obj)
            {
                case TextObject text:
                    writer.WriteAttributeString("HorizontalAlignment", text.HorizontalAlignment.ToString());
                    writer.WriteAttributeString("VerticalAlignment", text.VerticalAlignment.ToString());
                    writer.WriteAttributeString("FitMode", text.FitMode.ToString());
                    writer.WriteAttributeString("Verticalized", XmlConvert.ToString(text.Verticalized));
                    writer.WriteAttributeString("UseFullFontHeight", XmlConvert.ToString(text.UseFullFontHeight));
                    writer.WriteAttributeString("IsAutoLayout", XmlConvert.ToString(text.IsAutoLayout));
                    if (text.DefaultTextStyle != null) WriteStyle(writer, "DefaultStyle", text.DefaultTextStyle, null);
                    foreach (var run in text.StyledText.Elements) WriteStyle(writer, "Run", run.Attributes, run.Text);
                    break;
                case ShapeObject shape:
                    writer.WriteAttributeString("ShapeType", shape.ShapeType.ToString());
                    writer.WriteAttributeString("FillColor", ColorText(shape.FillColor));
                    writer.WriteAttributeString("LineWidth", XmlConvert.ToString(shape.LineWidth));
                    writer.WriteAttributeString("DashPenPattern", shape.DashPenPattern.ToString());
                    writer.WriteAttributeString("LineAlignment", shape.LineAlignment.ToString());
                    break;
                case BarcodeObject barcode:
                    writer.WriteAttributeString("BarcodeType", barcode.BarcodeType.ToString());
                    writer.WriteAttributeString("BarcodeText", barcode.BarcodeText ?? string.Empty);
                    break;
                case ImageObject image:
                    writer.WriteAttributeString("ScaleMode", image.ScaleMode.ToString());
                    writer.WriteAttributeString("BorderColor", ColorText(image.BorderColor));
                    if (image.Image != null)
                    {
                        var encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(image.Image));
                        using (var stream = new MemoryStream())
                        {
                            encoder.Save(stream);
                            writer.WriteElementString("Png", Convert.ToBase64String(stream.ToArray()));
                        }
                    }
                    break;
            }
            writer.WriteEndElement();
        }

        private static void WriteStyle(XmlWriter writer, string element, TextStyle style, string text)
        {
            writer.WriteStartElement(element);
            if (style != null)
            {
                var font = style.FontInfo;
                if (font != null)
                {
                    writer.WriteAttributeString("Font", font.FontFamily ?? string.Empty);
                    writer.WriteAttributeString("Size", XmlConvert.ToString(font.Size));
                    writer.WriteAttributeString("Style", font.CompositStyle.ToString());
                    writer.WriteAttributeString("AutoSize", XmlConvert.ToString(font.IsAutoSize));
                }
                writer.WriteAttributeString("Color", ColorText(style.Color));
                writer.WriteAttributeString("HueScale", XmlConvert.ToString(style.HueScale));
            }
            if (text != null) writer.WriteString(text);
            writer.WriteEndElement();
        }

        private static TextStyle ReadStyle(XmlReader reader)
        {
            FontInfo font = null;
            if (reader.GetAttribute("Font") != null)
                font = new FontInfo(reader.GetAttribute("Font"), ReadDouble(reader, "Size"),
                    ReadEnum(reader, "Style", FontInfo.Style.Regular), ReadBool(reader, "AutoSize"));
            var hue = reader.GetAttribute("HueScale");
            return new TextStyle(font, ReadColor(reader, "Color", Colors.Black), hue == null ? 100 : XmlConvert.ToInt32(hue));
        }

        public static LabelObject ReadObject(XmlReader reader)
        {
            string kind = reader.LocalName;
            string name = reader.GetAttribute("Name");
            LabelObject obj;
            switch (kind)
            {
                case "TextObject":
                    var text = new TextObject(name, new StyledText())
                    {
                        HorizontalAlignment = ReadEnum(reader, "HorizontalAlignment", TextAlignment.Center),
                        VerticalAlignment = ReadEnum(reader, "VerticalAlignment", TextVerticalAlignment.Middle),
                        FitMode = ReadEnum(reader, "FitMode", TextFitMode.None),
                        Verticalized = ReadBool(reader, "Verticalized"),
                        UseFullFontHeight = ReadBool(reader, "UseFullFontHeight"),
                        IsAutoLayout = ReadBool(reader, "IsAutoLayout"),
                    };
                    obj = text;
                    break;
                case "ShapeObject":
                    obj = new ShapeObject(name, ReadColor(reader, "FillColor", Colors.Transparent), Colors.Black,
                        ReadEnum(reader, "ShapeType", ShapeType.Rectangle))
                    {
                        LineWidth = ReadDouble(reader, "LineWidth"),
                        DashPenPattern = ReadEnum(reader, "DashPenPattern", ShapeStrokeDashPattern.Solid),
                        LineAlignment = ReadEnum(reader, "LineAlignment", ImageAlignment.Left),
                    };
                    break;
                case "BarcodeObject":
                    obj = new BarcodeObject(name, ReadEnum(reader, "BarcodeType", BarcodeType.Code128Auto), reader.GetAttribute("BarcodeText"));
                    break;
                case "ImageObject":
                    obj = new ImageObject(name, null)
                    {
                        ScaleMode = ReadEnum(reader, "ScaleMode", ScaleMode.Original),
                        BorderColor = ReadColor(reader, "BorderColor", Colors.Transparent),
                    };
                    break;
                default:
                    throw new InvalidDataException("Unknown label object: " + kind);
            }
            obj.ForegroundColor = ReadColor(reader, "ForegroundColor", Colors.Black);
            obj.BackgroundColor = ReadColor(reader, "BackgroundColor", Colors.Transparent);
            obj.Rotation = ReadEnum(reader, "Rotation", WidgetRotation.Rotate0);
            obj.IsOutlined = ReadBool(reader, "IsOutlined");
            obj.OutlineColor = ReadColor(reader, "OutlineColor", Colors.Black);
            obj.LinkedObjectName = reader.GetAttribute("LinkedObjectName");

            if (reader.IsEmptyElement) { reader.Read(); return obj; }
            reader.ReadStartElement();
            reader.MoveToContent();
            var runs = new System.Collections.Generic.List<StyledTextElement>();
            while (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "DefaultStyle":
                        ((TextObject)obj).DefaultTextStyle = ReadStyle(reader);
                        reader.Skip();
                        break;
                    case "Run":
                        var style = ReadStyle(reader);
                        runs.Add(new StyledTextElement(reader.ReadElementContentAsString(), style));
                        break;
                    case "Png":
                        var bytes = Convert.FromBase64String(reader.ReadElementContentAsString());
                        var image = new BitmapImage();
                        image.BeginInit();
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = new MemoryStream(bytes);
                        image.EndInit();
                        image.Freeze();
                        ((ImageObject)obj).Image = image;
                        break;
                    default:
                        reader.Skip();
                        break;
                }
                reader.MoveToContent();
            }
            reader.ReadEndElement();
            if (obj is TextObject textObject) textObject.StyledText = new StyledText(runs);
            return obj;
        }

        /// <summary>True when two labels write the same XML.</summary>
        public static bool SameXml(Label a, Label b) { return ToXml(a) == ToXml(b); }

        private static string ToXml(Label label)
        {
            var sb = new System.Text.StringBuilder();
            using (var writer = XmlWriter.Create(sb))
            {
                writer.WriteStartElement("Label");
                label.WriteXml(writer);
                writer.WriteEndElement();
            }
            return sb.ToString();
        }
    }
}
