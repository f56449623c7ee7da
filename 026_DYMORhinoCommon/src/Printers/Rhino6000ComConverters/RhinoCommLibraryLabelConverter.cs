/*
 * Chooses the reader or writer type for a label and runs it. A list of ConverterInfo rows links an
 * editor name and a root element name to the reader and writer types. Writing looks the row up by
 * the template's editor name and creates the writer with fixed 180 dpi and inch units. Reading
 * loads the file, finds which registered element sits under its root, and creates the matching
 * reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DYMO.Rhino.Common.Templates;
using DYMO.Common;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.JobFile;

namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    /// <summary>
    /// One row of the converter table, tying together a label element name, a reader type, a writer
    /// type, an editor name and a file extension.
    /// </summary>
    internal class ConverterInfo
    {
        public readonly string LabelElementName;
        public readonly Type ReaderType;
        public readonly Type WriterType;
        public readonly string EditorName;
        public readonly string Extension;

        public ConverterInfo(string labelElementName, Type readerType, Type writerType, string editorName, string extension)
        {
            LabelElementName = labelElementName;
            ReaderType = readerType;
            WriterType = writerType;
            EditorName = editorName;
            Extension = extension;
        }
    }


    public class RhinoCommLibraryLabelConverter
    {
        private List<ConverterInfo> _converterInfos;

        private Type GetLabelConverterWriter(EditorBaseClasses.EditorState editorState)
        {
            // An editor name with no matching row makes Find return null, and reading WriterType
            // then throws NullReferenceException.
            return _converterInfos.Find(i => i.EditorName == editorState.EditorName).WriterType;
        }

        private Type GetLabelConverterReader(EditorBaseClasses.EditorState editorState)
        {
            return _converterInfos.Find(i => i.EditorName == editorState.EditorName).ReaderType;
        }

        /// <summary>
        /// Returns the first row whose element name appears as a direct child of the document root.
        /// If no row matches, elementName stays empty and First throws InvalidOperationException.
        /// </summary>
        private ConverterInfo GetLabelMetaInformation(string labelPath)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.SafeLoadLegacy(labelPath);
            String elementName = string.Empty;
            foreach (ConverterInfo ci in _converterInfos)
            {
                if (doc.DocumentElement[ci.LabelElementName] != null)
                {
                    elementName = ci.LabelElementName;
                    break;
                }
            }

            // The name match here ignores case, while the indexer lookup above does not.
            return _converterInfos.First(c => c.LabelElementName.ToLower() == elementName.ToLower());
        }

        public RhinoCommLibraryLabelConverter()
        {
            _converterInfos = new List<ConverterInfo>();
        _converterInfos.Add(new ConverterInfo("PATCH_PANEL", typeof(PatchPanelLabelReader), typeof(PatchPanelLabelWriter), "PatchPanelEditor", "PPTemplate"));
        }

        public string ConvertToCommLibraryXml(string labelName, LabelTemplate template)
        {
            int docDpiX;
            int docDpiY;
            MeasureUnits RhUnits;

            docDpiX = 180;
            docDpiY = 180;
            RhUnits = MeasureUnits.Inches;

            // Activator picks the constructor by the argument types. The writer type must
            // therefore have an (int, int, string, LabelTemplate, MeasureUnits) constructor, or
            // creation throws.
            LabelWriter writer = (Activator.CreateInstance(GetLabelConverterWriter(template.EditorState), new object[] { docDpiX, docDpiY, labelName, template, RhUnits }) as LabelWriter);
            return writer.WriteLabel();
        }

    public void ConvertFromCommLibraryXml(out DYMO.Rhino.Common.JobFile.JobFile jobFile, string labelPath, string templatePath)
    {
      jobFile = new DYMO.Rhino.Common.JobFile.JobFile();

      ConverterInfo converterInfo = GetLabelMetaInformation(labelPath);

      float mediaHeightInInches = 180;
      float mediaWidthInInches = 180;
      // The reader type must have a (string, string, float, float) constructor. The value 180 is
      // passed for both float arguments.
      LabelReader reader = (Activator.CreateInstance(converterInfo.ReaderType, new object[] { labelPath, templatePath, mediaHeightInInches, mediaWidthInInches }) as LabelReader);
      reader.Read();
      jobFile = reader.JobFile;
    }
  }

}
