/*
 * Builds the label XML file for a label design and saves it to the shared temp folder. WriteLabel
 * creates a FILE root holding LABEL_NAME, a COMMON_SETTINGS block built from the template's editor
 * state, and one element named by the concrete converter. That element holds SETTINGS followed by
 * CONTENT. Subclasses plug in through the virtual hooks and tag-name methods. The SETTINGS hooks
 * can change NumberOfCell, which later decides how many cells CONTENT receives.
 */
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    using System;
    using System.Text;
    using System.Xml;
    using DYMO.Common;
    using DYMO.DLS.Runtime;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using DYMO.Rhino.Common.HelperClasses;
    using DYMO.Rhino.Common.Templates;

    /// <summary>
    /// Base writer for the label XML. It expects its concrete subclass to also implement
    /// ILabelConverter, because WriteLabel casts itself to that interface to get the label element
    /// name.
    /// </summary>
    internal class LabelWriter
    {
        protected readonly int _resX;
        protected readonly int _resY;
        protected readonly string _labelName;
        protected readonly LabelTemplate _template;
        protected readonly MeasureUnits _units;
        /// <summary>
        /// Number format used for every double written to the XML. It always uses "." as the
        /// decimal separator, so 0.75 is written as "0.75" even under a culture that writes "0,75".
        /// </summary>
        protected readonly System.Globalization.NumberFormatInfo _ni;
        /// <summary>
        /// Number of data cells written under CONTENT. It starts at 1, and a subclass may raise it
        /// while writing SETTINGS.
        /// </summary>
        protected int NumberOfCell;

        public LabelWriter(int resX, int resY, string labelName, LabelTemplate template, MeasureUnits units)
        {
            _resX = resX;
            _resY = resY;
            _labelName = labelName;
            _template = template;
            _units = units;
            NumberOfCell = 1;
            // The format is cloned because the current culture's NumberFormat can be read-only,
            // and changing the separator on it would throw.
            _ni = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
            _ni.NumberDecimalSeparator = ".";
        }

        /// <summary>
        /// Assembles the whole document in a fixed order, saves it as UTF-16 under the label name
        /// in the temp folder, and returns the full path of the saved file.
        /// </summary>
        public string WriteLabel()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "FILE");
            doc.AppendChild(elm);

            XmlElement elm2 = RhinoLabelConversionHelper.CreateLabelElement(doc, "LABEL_NAME");
            elm2.InnerText = _labelName;
            elm.AppendChild(elm2);

            WriteEditorStateCommon(doc, elm, _labelName, _units, _template);

            // This cast throws InvalidCastException unless the runtime type implements
            // ILabelConverter.
            XmlElement elm3 = RhinoLabelConversionHelper.CreateLabelElement(doc, ((ILabelConverter)this).GetLabelElementName());
            elm.AppendChild(elm3);

            // SETTINGS must be written before CONTENT. Writing SETTINGS is where a multi-cell
            // writer sets NumberOfCell, and WriteData reads it to decide how many cells to emit.
            WriteEditorStateProperties(doc, elm3, _units, _template);
            WriteData(doc, elm3);

            // The label name is used directly as the file name inside the temp folder, so two
            // labels with the same name resolve to the same path.
            string labelPath = RhinoLabelFileNameHelper.Instance.GetLabelFilePath(_labelName);

            Tools.SaveXmlDocument(doc, labelPath, Encoding.Unicode);

            return labelPath;
        }

        protected void WriteEditorStateCommon(XmlDocument doc, XmlNode parent, string labelName, MeasureUnits units, LabelTemplate template)
        {
            XmlElement common = RhinoLabelConversionHelper.CreateLabelElement(doc, "COMMON_SETTINGS");
            parent.AppendChild(common);

            template.EditorState.GetPropertyNames();

            WriteAutoLayoutEditorStatetCommon(doc, common, template.EditorState, units);
        }

        /// <summary>
        /// Writes the font, outline, barcode-text and unit flags. The font face is always written
        /// as Arial, whatever the editor state holds.
        /// </summary>
        protected virtual void WriteAutoLayoutEditorStatetCommon(XmlDocument doc, XmlElement parentElem, EditorState editorState, MeasureUnits units)
        {
            XmlElement elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "FONT_SIZE");
            // The point size is bucketed into a device size before it is formatted. For example,
            // FontSize 20.0 falls into L because it is above 19.8 and at most 22.5.
            elm.InnerText = RhinoLabelConversionHelper.FontSizeToString(DeviceFont.GetDeviceFontSize(editorState.GetValue<double>("FontSize")), editorState.GetValue<bool>("FontAutoSize"));
            parentElem.AppendChild(elm);

            elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "FONT_FACE");
            elm.InnerText = RhinoLabelConversionHelper.FontFaceToString(DeviceFont.FontType.Arial);
            parentElem.AppendChild(elm);

            elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "BOLD");
            elm.InnerText = RhinoLabelConversionHelper.BoolToString(editorState.GetValue<bool>("FontBold"));
            parentElem.AppendChild(elm);

            elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "ITALIC");
            elm.InnerText = RhinoLabelConversionHelper.BoolToString(editorState.GetValue<bool>("FontItalic"));
            parentElem.AppendChild(elm);

            elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "UNDERLINE");
            elm.InnerText = RhinoLabelConversionHelper.BoolToString(editorState.GetValue<bool>("FontUnderline"));
            parentElem.AppendChild(elm);

            elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "BOX");
            elm.InnerText = RhinoLabelConversionHelper.BoxToString(editorState.GetValue<bool>("OutlineObject"));
            parentElem.AppendChild(elm);

            elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "BARCODE_HR");
            // This value comes from the virtual hook rather than from the editor state, so each
            // subclass decides it.
            elm.InnerText = RhinoLabelConversionHelper.BoolToString(GetHasBarcodeHumanReadable());
            parentElem.AppendChild(elm);

            elm = RhinoLabelConversionHelper.CreateLabelElement(doc, "UNITS");
            elm.InnerText = RhinoLabelConversionHelper.MeasureUnitsToString(units);
            parentElem.AppendChild(elm);
        }

        /// <summary>
        /// Picks the property writer by the editor state's shape. A state with a FontSize property
        /// takes the auto-layout path, an ObjectLayoutEditorState without one takes the
        /// object-layout path, and any other state leaves SETTINGS empty.
        /// </summary>
        protected virtual void WriteEditorStateProperties(XmlDocument doc, XmlElement parent, MeasureUnits units, LabelTemplate template)
        {
            XmlElement elmSettings = RhinoLabelConversionHelper.CreateLabelElement(doc, "SETTINGS");
            parent.AppendChild(elmSettings);
            template.EditorState.GetPropertyNames();
            if (template.EditorState.GetPropertyNames().Contains("FontSize"))
            {
                WriteAutoLayoutEditorStateProperties(doc, elmSettings, units, template.EditorState);
            }
            else if (template.EditorState is ObjectLayoutEditorState)
            {
                WriteObjectLayoutEditorStateProperties(doc, elmSettings, units, template.EditorState);
            }
        }

        /// <summary>
        /// These are empty hooks. Subclasses override them to add their own children to SETTINGS.
        /// </summary>
        protected virtual void WriteAutoLayoutEditorStateProperties(XmlDocument doc, XmlElement parent, MeasureUnits units, EditorState editorState)
        { }

        protected virtual void WriteObjectLayoutEditorStateProperties(XmlDocument doc, XmlElement parent, MeasureUnits units, EditorState editorState)
        { }

        private void WriteData(XmlDocument doc, XmlElement parent)
        {
            XmlElement elmContent = RhinoLabelConversionHelper.CreateLabelElement(doc, "CONTENT");
            parent.AppendChild(elmContent);

            WriteDataMapping(doc, elmContent);
        }

        /// <summary>
        /// Writes NumberOfCell cells. When GetCellDataTagName returns a name, each cell gets its
        /// own element of that name. When it returns null or empty, the TEXT children go straight
        /// into CONTENT.
        /// </summary>
        private void WriteDataMapping(XmlDocument doc, XmlElement elem)
        {
          for (int i = 0; i < NumberOfCell; i++)
          {
            string sCellText = " ";
            string cellTagName = GetCellDataTagName();
            XmlElement cellElem = elem;
            if (!string.IsNullOrEmpty(cellTagName))
            {
              cellElem = RhinoLabelConversionHelper.CreateLabelElement(doc, cellTagName);
              elem.AppendChild(cellElem);
            }
            // Every cell is written with a single space as its text. For a patch panel with 24
            // ports, this gives 24 PORT elements, each holding TEXT " ".
            WriteDataCell(doc, cellElem, sCellText.ToString(), i);
          }
        }

        /// <summary>
        /// Both branches append a TEXT child to the cell. A null or empty content value becomes an
        /// empty TEXT element.
        /// </summary>
        private void WriteDataCell(XmlDocument doc, XmlElement cellElem, string content, int columnIndex)
        {
            if (string.IsNullOrEmpty(content))
            {
                XmlElement elmText = RhinoLabelConversionHelper.CreateLabelElement(doc, "TEXT");
                elmText.InnerText = "";
                cellElem.AppendChild(elmText);
            }
            else
            {
                XmlElement textElm = RhinoLabelConversionHelper.CreateLabelElement(doc, "TEXT");
                textElm.InnerText = content;
                cellElem.AppendChild(textElm);
            }
        }

        public virtual bool GetHasBarcodeHumanReadable()
        {
            return true;
        }

        /// <summary>
        /// The base writer returns "TEXT", so each cell becomes a TEXT element wrapping another
        /// TEXT element unless a subclass overrides this.
        /// </summary>
        public virtual string GetCellDataTagName()
        {
            return "TEXT";
        }

        public virtual string GetLengthTagName()
        {
            return string.Empty;
        }
    }
}
