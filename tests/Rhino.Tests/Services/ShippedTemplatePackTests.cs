using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Templates;
using Xunit;

namespace Rhino.Tests.Services
{
    /// <summary>
    /// The template packs the build places in the program's TemplatePacks folder, where the template service reads
    /// them. Label templates need WPF's colours to be read, so the packs are checked as the schema sees them; the patch
    /// panel's (editor states only) is also read as the reader reads it.
    /// </summary>
    public class ShippedTemplatePackTests
    {
        private static string ProgramTemplatePacks()
        {
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));   // tests/Rhino.Tests/bin/<configuration>/<framework>
            string repository = bin.Parent.Parent.Parent.Parent.Parent.FullName;
            return Path.Combine(repository, "028_DYMORhinoMain", "bin", bin.Parent.Name, bin.Name, "TemplatePacks");
        }

        /// <summary>The label layout of each pack's label type (its LabelLayout), by the label type's metadata name.</summary>
        private static readonly Dictionary<string, ELabelLayoutType> LabelLayouts = new Dictionary<string, ELabelLayoutType>
        {
            ["Arc Flash"] = ELabelLayoutType.RTK, ["Safety"] = ELabelLayoutType.RightToKnow, ["Patch Panel"] = ELabelLayoutType.Endless,
            ["Asset Tracking"] = ELabelLayoutType.AssetTracking, ["Materials Management"] = ELabelLayoutType.AssetTracking,
        };

        [Fact]
        public void EveryShippedPackIsAValidPackOfItsLabelType_WithOneDefaultTemplateAndItsTexts_FittingACatalogueCassette()
        {
            var labelTypes = new List<string>();
            var catalogue = new[] { "DYMO XTL 500", "DYMO XTL 300" }.SelectMany(driver => DZPrinter.CreateDummyPrinter(driver, driver).CompatiblePapers).ToList();
            foreach (string path in Directory.GetFiles(ProgramTemplatePacks(), "*.dll"))
            {
                string name = Path.GetFileNameWithoutExtension(path);
                Assembly pack = Assembly.LoadFile(path);
                var doc = new XmlDocument();
                using (Stream xml = pack.GetManifestResourceStream(name + ".TemplatePack.xml"))
                {
                    doc.Load(xml);
                }

                TemplateFileValidation.ValidateTemplatePackDoc(doc);
                labelTypes.Add(doc.SelectSingleNode("/TemplatePack/LabelType").InnerText);
                Assert.Single(doc.SelectNodes("//TemplateProperty[@Name='IsDefault' and @Value='true']"));
                var texts = new ResourceManager(name + ".TemplateStrings", pack);
                foreach (XmlElement description in doc.SelectNodes("//TemplateProperty[@Name='Description']"))
                {
                    Assert.NotNull(texts.GetString(description.GetAttribute("Value")));
                }

                ELabelLayoutType layout = LabelLayouts[labelTypes.Last()];
                foreach (XmlElement properties in doc.SelectNodes("//TemplateProperties"))
                {
                    var template = new LabelTemplate();
                    foreach (XmlElement property in properties.ChildNodes)
                    {
                        template.SetProperty(property.GetAttribute("Name"), property.GetAttribute("Value"));
                    }
                    // the template service's rule for the current cassette (TemplateService.UpdateTemplate)
                    Assert.Contains(catalogue, c => (c.LabelLayoutType & layout) != 0 &&
                        (c.IsDieCut ? template.SupportsDieCutCassette(c.LabelID) : template.SupportsContinuousWidth(c.LabelWidth)));
                }
            }

            Assert.Subset(new HashSet<string>(labelTypes), new HashSet<string> { "Arc Flash", "Safety", "Patch Panel" });
            using (Stream xml = Assembly.LoadFile(Path.Combine(ProgramTemplatePacks(), "PatchPanelTemplatePack.dll")).GetManifestResourceStream("PatchPanelTemplatePack.TemplatePack.xml"))
            {
                var patchPanel = XMLSerializationHelpers.Deserialize<TemplatePack>(xml);   // as TemplatePackReader reads it
                Assert.Equal("PatchPanelEditor", patchPanel.GetDefaultTemplate().EditorState.EditorName);
            }
        }
    }
}
