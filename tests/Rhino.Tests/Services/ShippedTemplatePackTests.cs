using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using DYMO.Common;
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

        [Fact]
        public void EveryShippedPackIsAValidPackOfItsLabelType_WithOneDefaultTemplateAndItsTexts()
        {
            var labelTypes = new List<string>();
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
