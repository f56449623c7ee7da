/*
 * Adds the multi-cell SETTINGS entries on top of the base writer: the cell spacing and, when the
 * converter names a separator tag, the separator flag and the cell count. It requires the concrete
 * type to implement IMultiCellLabelConverter, and it runs only on the auto-layout path, where the
 * editor state has a FontSize property.
 */
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    using System.Xml;
    using DYMO.Common;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using DYMO.Rhino.Common.HelperClasses;
    using DYMO.Rhino.Common.Templates;

    class MultiCellLabelWriter : LabelWriter
    {
        public MultiCellLabelWriter(int resX, int resY, string labelName, LabelTemplate template, MeasureUnits units)
            : base(resX, resY, labelName, template, units)
        { }

        protected override void WriteAutoLayoutEditorStateProperties(XmlDocument doc, XmlElement parent, MeasureUnits units, EditorState editorState)
        {
            base.WriteAutoLayoutEditorStateProperties(doc, parent, units, editorState);

            XmlElement elmCell = RhinoLabelConversionHelper.CreateLabelElement(doc, ((IMultiCellLabelConverter)this).GetCellLengthTagName());
            // The stored center-to-center distance is in twips. It is converted into the file's
            // measure units and then formatted with the "."-separator format.
            double cellLength = LengthConverters.FromTWIPS(editorState.GetValue<double>("CenterToCenterDistance"), units);
            elmCell.InnerText = cellLength.ToString(_ni);
            parent.AppendChild(elmCell);
            // The separator flag and the cell count are written only when a separator tag name
            // exists. Without one, PORT_COUNT is never written and NumberOfCell stays 1.
            if (((IMultiCellLabelConverter)this).GetSeparatorTagName() != "")
            {
                XmlElement elmLines = RhinoLabelConversionHelper.CreateLabelElement(doc, ((IMultiCellLabelConverter)this).GetSeparatorTagName());
                elmLines.InnerText = RhinoLabelConversionHelper.BoolToString(editorState.GetValue<bool>("Separators"));
                parent.AppendChild(elmLines);
                XmlElement elmPortCount = RhinoLabelConversionHelper.CreateLabelElement(doc, ((IMultiCellLabelConverter)this).GetCellCountTagName());
                // Setting NumberOfCell here is what makes WriteDataMapping later emit one cell per
                // port.
                NumberOfCell = editorState.GetValue<int>("NumberOfPorts");
                elmPortCount.InnerText = NumberOfCell.ToString();
                parent.AppendChild(elmPortCount);
            }
        }
    }
}
