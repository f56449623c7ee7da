/*
 * Tests the Rhino 6000 label converter and the mapping of device font sizes. A patch panel
 * template is written to the printer's XML format, edited to add a second content row, and then
 * read back as a job file. The test then checks the job's editor state and data table. The class
 * runs in the "Rhino printer folders" collection, so it never runs beside the other tests of those
 * folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Printers.Rhino6000ComConverters;
using DYMO.Rhino.Common.Templates;
using Xunit;

namespace Rhino.Tests.RhinoCommon
{
    [Collection("Rhino printer folders")]
    public class Rhino6000ConversionTests
    {
        /// <summary>
        /// Sets the font, outline, separator, port count and spacing values that the test reads
        /// back after conversion.
        /// </summary>
        private static LabelTemplate PatchPanelTemplate()
        {
            var state = new EditorState("PatchPanelEditor");
            state.AddProperty("FontSize", 20.0);
            state.AddProperty("FontAutoSize", false);
            state.AddProperty("FontBold", true);
            state.AddProperty("FontItalic", false);
            state.AddProperty("FontUnderline", false);
            state.AddProperty("OutlineObject", true);
            state.AddProperty("Separators", true);
            state.AddProperty("NumberOfPorts", 6);
            // 720 twips / 1440 twips per inch = 0.5 inch.
            state.AddProperty("CenterToCenterDistance", 720.0); // twips: half an inch
            return new LabelTemplate { GUID = Guid.NewGuid(), LabelType = "Patch Panel", TemplateType = ETemplateType.EditorState, Version = "1", EditorState = state };
        }

        [Fact]
        public void APatchPanelLabel_WrittenForTheRhino6000_ReadsBackAsAJobFile()
        {
            var converter = new RhinoCommLibraryLabelConverter();
            // The Guid keeps the label name unique.
            string name = "PP" + Guid.NewGuid().ToString("N");
            // Returns the path of the XML file it wrote.
            string path = converter.ConvertToCommLibraryXml(name, PatchPanelTemplate());
            try
            {
                var doc = new XmlDocument();
                doc.Load(path);
                Assert.Equal(name, doc.DocumentElement["LABEL_NAME"].InnerText);
                Assert.Equal("6", doc.DocumentElement["PATCH_PANEL"]["SETTINGS"]["PORT_COUNT"].InnerText);
                // A copy of the CONTENT element with its first TEXT changed to "B1" becomes a
                // second data row in the file.
                var secondRow = doc.DocumentElement["PATCH_PANEL"]["CONTENT"].CloneNode(true);
                secondRow.FirstChild["TEXT"].InnerText = "B1";
                doc.DocumentElement["PATCH_PANEL"].AppendChild(secondRow);
                doc.Save(path);

                converter.ConvertFromCommLibraryXml(out var job, path, Path.Combine(Path.GetDirectoryName(path), "none.xml"));

                Assert.Equal("PatchPanelEditor", job.EditorState.EditorName);
                Assert.Equal(6, job.EditorState.GetValue<int>("NumberOfPorts"));
                Assert.True(job.EditorState.GetValue<bool>("Separators"));
                Assert.True(job.EditorState.GetValue<bool>("FontBold"));
                // After the round trip, the spacing is still 720 to three decimal places.
                Assert.Equal(720.0, job.EditorState.GetValue<double>("CenterToCenterDistance"), 3);
                Assert.Equal(2, job.DataTable.Rows.Count);
                // The second row's first port column, named "Port__1", holds the text added above.
                Assert.Equal("B1", job.DataTable.Rows[1]["Port__1"]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DeviceFontSizes_BucketPointSizes_AndBigDependsOnTheTape()
        {
            // Point sizes fall into buckets: 12 is M, 20 is L and 60 is BIG.
            Assert.Equal(DeviceFont.FontSize.M, DeviceFont.GetDeviceFontSize(12.0));
            Assert.Equal(DeviceFont.FontSize.L, DeviceFont.GetDeviceFontSize(20.0));
            Assert.Equal(DeviceFont.FontSize.BIG, DeviceFont.GetDeviceFontSize(60.0));
            // BIG becomes BIG1 on 1/16 tape and BIG5 on 3/8 tape, while XL stays XL.
            Assert.Equal(DeviceFont.FontSizeAll.BIG1, DeviceFont.GetFontSizeAll(DeviceFont.FontSize.BIG, DYMO.Common.TapeWidth._1_16));
            Assert.Equal(DeviceFont.FontSizeAll.BIG5, DeviceFont.GetFontSizeAll(DeviceFont.FontSize.BIG, DYMO.Common.TapeWidth._3_8));
            Assert.Equal(DeviceFont.FontSizeAll.XL, DeviceFont.GetFontSizeAll(DeviceFont.FontSize.XL, DYMO.Common.TapeWidth._3_8));
        }
    }
}
