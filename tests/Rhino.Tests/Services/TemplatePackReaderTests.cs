/*
 * Builds template-pack assemblies on disk and checks that TemplatePackReader reads the pack XML
 * and its string table from them, or gives null when the pack resource is absent. MakePackAssembly
 * emits an assembly with no types and attaches raw manifest resources to it. Strings produces the
 * binary .resources payload that a ResourceManager reads. Each test puts a GUID in the assembly
 * name, so files and loaded assemblies from other tests do not clash.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Text;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Services.TemplateService;
using Xunit;

namespace Rhino.Tests.Services
{
    /// <summary>
    /// Template packs are assemblies carrying "&lt;name&gt;.TemplatePack.xml" and "&lt;name&gt;.TemplateStrings"; the
    /// tests make such an assembly on disk.
    /// </summary>
    public class TemplatePackReaderTests
    {
        /// <summary>Writes a resource-only assembly with the given manifest resources and gives its path.</summary>
        private static string MakePackAssembly(string name, params (string Name, byte[] Data)[] resources)
        {
            // typeof(object).Assembly supplies the core library that the emitted metadata refers
            // to.
            var builder = new PersistedAssemblyBuilder(new AssemblyName(name), typeof(object).Assembly);
            builder.DefineDynamicModule(name);
            // GenerateMetadata yields the metadata together with IL and field-data builders, which
            // ManagedPEBuilder takes even though the assembly has no code.
            MetadataBuilder metadata = builder.GenerateMetadata(out BlobBuilder il, out BlobBuilder fieldData);
            var blob = new BlobBuilder();
            foreach (var (resourceName, data) in resources)
            {
                // The offset is the blob's length before this entry. For example, a first resource
                // of 100 bytes sits at 0, and the next starts at 104: the 4-byte length prefix
                // plus 100 bytes, already a multiple of 8.
                metadata.AddManifestResource(ManifestResourceAttributes.Public, metadata.GetOrAddString(resourceName), default, (uint)blob.Count);
                blob.WriteInt32(data.Length);
                blob.WriteBytes(data);
                // Each entry in the managed resources section is a 4-byte length followed by the
                // bytes; aligning to 8 sets where the next entry starts.
                blob.Align(8);
            }
            var pe = new ManagedPEBuilder(PEHeaderBuilder.CreateLibraryHeader(), new MetadataRootBuilder(metadata), il, fieldData, managedResources: blob);
            var image = new BlobBuilder();
            pe.Serialize(image);
            string path = Path.Combine(Path.GetTempPath(), name + ".dll");
            using (var file = File.Create(path))
                image.WriteContentTo(file);
            return path;
        }

        private static byte[] Strings(string key, string value)
        {
            var stream = new MemoryStream();
            using (var writer = new ResourceWriter(stream))
            {
                writer.AddResource(key, value);
                writer.Generate();
                // Generate writes the whole resource table into the stream, so the array is taken
                // after that call.
                return stream.ToArray();
            }
        }

        [Fact]
        public void ReadTemplatePack_ReadsThePackAndItsStringsFromTheAssembly()
        {
            string name = "RhinoTestPack" + Guid.NewGuid().ToString("N");
            const string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><TemplatePack><Version>2.1.0.0</Version>" +
                               "<LabelType>PatchPanel</LabelType><TemplateType>None</TemplateType>" +
                               "<DisplayType>Thumbnail</DisplayType><Templates /></TemplatePack>";
            // ResourceManager looks for the manifest resource "<base name>.resources", so the
            // string table is named name.TemplateStrings.resources while the reader uses the base
            // name name.TemplateStrings.
            string path = MakePackAssembly(name,
                (name + ".TemplatePack.xml", Encoding.UTF8.GetBytes(xml)),
                (name + ".TemplateStrings.resources", Strings("PanelA", "Panel A, 24 ports")));

            var pack = (TemplatePack)TemplatePackReader.ReadTemplatePack(path);

            Assert.Equal("2.1.0.0", pack.Version);
            Assert.Equal("PatchPanel", pack.LabelType);
            Assert.Equal(ETemplateType.None, pack.TemplateType);
            Assert.Equal(EDisplayType.Thumbnail, pack.DisplayType);
            Assert.Empty(pack.Templates);
            // The strings come from the assembly's resources through the pack's ResourceManager.
            Assert.Equal("Panel A, 24 ports", pack.ResourceManager.GetString("PanelA"));
        }

        [Fact]
        public void ReadTemplatePack_GivesNullForAnAssemblyWithoutAPack()
        {
            string name = "RhinoNoPack" + Guid.NewGuid().ToString("N");
            // The assembly carries a resource, but not one named name.TemplatePack.xml.
            string path = MakePackAssembly(name, (name + ".Other.xml", Encoding.UTF8.GetBytes("<Other />")));

            Assert.Null(TemplatePackReader.ReadTemplatePack(path));
        }
    }
}
