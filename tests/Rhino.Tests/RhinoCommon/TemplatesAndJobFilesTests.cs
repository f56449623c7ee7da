/*
 * Exercises job-file and template validation, template serialization round trips, template
 * sorting, label file naming and editor-state comparison, building each input in memory or as a
 * small XML file. Job-file tests write into a folder that belongs to one test-class instance, and
 * Dispose removes it; the template-file test writes one temp file and deletes it in a finally
 * block. Validation is checked through both overloads: the object and throwing overloads raise
 * XmlSchemaException on a refused input, while IsValidJobFile answers false for the refused files
 * shown, including a missing or non-XML file. NewTemplate builds templates with a fresh GUID and
 * the three properties that the comparers and the file-name helper read.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.JobFile;
using DYMO.Rhino.Common.Printers.Rhino6000ComConverters;
using DYMO.Rhino.Common.Templates;
using Xunit;

namespace Rhino.Tests.RhinoCommon
{
    public class JobFileValidationTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps folders apart, and xUnit builds a new instance for each test,
        /// so every test starts with its own empty folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "rhino-jobfile-tests-" + Guid.NewGuid().ToString("N"));

        public JobFileValidationTests()
        {
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// Runs after each test and deletes the folder recursively, together with every file the
        /// test wrote.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Builds a job the validator accepts: a cassette plus an editor state with two typed
        /// properties. The tests remove or break one part of it to get a refused job.
        /// </summary>
        private static JobFile NewJob()
        {
            var state = new EditorState("GeneralEditor");
            state.AddProperty("FontSize", 12.0);
            state.AddProperty("FontBold", true);
            return new JobFile { Cassette = "VinylWhtOnGrn19mm", EditorState = state };
        }

        /// <summary>
        /// Writes the text into the test folder and returns the full path, so the path-based checks
        /// read a real file.
        /// </summary>
        private string Write(string name, string text)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void AJobFileAsTheProgramWritesIt_IsValid()
        {
            JobFile job = NewJob();
            // The object overload throws XmlSchemaException on a refused job (see the next test),
            // so reaching the next line means this job passed.
            JobFileValidation.ValidateJobFile(job);

            string path = Path.Combine(_folder, "job.xml");
            using (var writer = File.CreateText(path))
            {
                // The file is written with XmlSerializer, so the file checked below has the
                // element layout the serializer produces for JobFile.
                new System.Xml.Serialization.XmlSerializer(typeof(JobFile)).Serialize(writer, job);
            }
            Assert.True(JobFileValidation.IsValidJobFile(path));
        }

        [Fact]
        public void AJobWithoutEditorState_OrAnotherFile_IsNoJobFile()
        {
            JobFile job = NewJob();
            job.EditorState = null;
            // A job without an editor state fails the schema, so the object overload throws rather
            // than returning a flag.
            Assert.ThrowsAny<XmlSchemaException>(() => JobFileValidation.ValidateJobFile(job));

            // The path overload answers false instead of throwing for plain text, for XML with
            // another root, for a path that does not exist and for a document with an inline
            // DOCTYPE.
            Assert.False(JobFileValidation.IsValidJobFile(Write("plain.txt", "not xml at all")));
            Assert.False(JobFileValidation.IsValidJobFile(Write("other.xml", "<Settings><Value>1</Value></Settings>")));
            Assert.False(JobFileValidation.IsValidJobFile(Path.Combine(_folder, "missing.xml")));
            Assert.False(JobFileValidation.IsValidJobFile(Write("dtd.xml",
                "<?xml version=\"1.0\"?><!DOCTYPE JobFile [<!ENTITY e \"x\">]><JobFile><EditorState><EditorName>&e;</EditorName></EditorState></JobFile>")));
        }

        [Fact]
        public void EditorStateProperties_MustCarryNameValueAndType()
        {
            // The one Property has Name and Value but no Type attribute; every other part matches
            // a valid job.
            string path = Write("job.xml",
                "<JobFile><Cassette>A</Cassette><EditorState><EditorName>GeneralEditor</EditorName><Property Name=\"FontSize\" Value=\"12\" /></EditorState></JobFile>");

            Assert.False(JobFileValidation.IsValidJobFile(path));
            // Both overloads must agree: the path check returns false and the throwing check
            // raises the schema error.
            Assert.ThrowsAny<XmlSchemaException>(() => JobFileValidation.ValidateJobFile(path));
        }
    }

    /// <summary>
    /// Tests in one xUnit collection run one after another and never in parallel with each other.
    /// </summary>
    [Collection("Rhino printer folders")]
    public class TemplateFileValidationTests
    {
        /// <summary>
        /// Each template gets a fresh GUID and the properties PartNumber, Manufacturer and
        /// OptionalNumber, which the comparers and the file-name helper read.
        /// </summary>
        private static LabelTemplate NewTemplate(string partNumber, string manufacturer, string optionalNumber)
        {
            var template = new LabelTemplate { GUID = Guid.NewGuid(), LabelType = "Patch Panel", TemplateType = ETemplateType.EditorState, Version = "1" };
            template.SetProperty("PartNumber", partNumber);
            template.SetProperty("Manufacturer", manufacturer);
            template.SetProperty("OptionalNumber", optionalNumber);
            template.EditorState = new EditorState("PatchPanelEditor");
            return template;
        }

        [Fact]
        public void ATemplateWithoutProperties_ReadsBackItsEditorState()
        {
            // No SetProperty call is made, so the serialized template holds an empty
            // TemplateProperties element.
            var template = new LabelTemplate { GUID = Guid.NewGuid(), LabelType = "Patch Panel", TemplateType = ETemplateType.EditorState, Version = "1" };
            template.EditorState = new EditorState("PatchPanelEditor");
            string xml = XMLSerializationHelpers.SerializeToString(template);

            // Reading on a pool task lets the test give up after the bounded wait below instead of
            // hanging the whole run.
            var read = System.Threading.Tasks.Task.Run(() => XMLSerializationHelpers.DeserializeFromString<LabelTemplate>(xml));

            Assert.True(read.Wait(TimeSpan.FromSeconds(10)));   // the reader must not spin on the empty <TemplateProperties />
            Assert.Equal(template.GUID, read.Result.GUID);
            Assert.Equal("PatchPanelEditor", read.Result.EditorState.EditorName);
        }

        [Fact]
        public void ResourcesWithALanguageWithoutEntries_OrWithNoLanguage_ReadBack()
        {
            var resources = XMLSerializationHelpers.DeserializeFromString<TemplateResources>(
                "<Resources><Language id=\"fr\" /><Language id=\"de\"><Resource id=\"Title\" value=\"Titel\" /></Language></Resources>");

            // The fr language has no Resource children yet still counts, so the total is 2.
            Assert.Equal(2, resources.LanguageCount);
            Assert.Equal("Titel", resources.GetResource("de", "Title"));
            // A resource set with no languages survives a serialize-and-read round trip and reads
            // back with 0 languages.
            Assert.Equal(0, XMLSerializationHelpers.CloneSerialize(new TemplateResources()).LanguageCount);
        }

        [Fact]
        public void APackAndItsTemplates_AsTheyWriteThemselves_AreValid_ButATemplateMissingItsGuid_OrOfAnUnknownType_IsRefused()
        {
            var pack = new TemplatePack { Version = "1", LabelType = "Patch Panel", TemplateType = ETemplateType.EditorState, DisplayType = default(EDisplayType) };
            pack.Add(NewTemplate("PP-24", "Blue Rack", "24"));
            // Record.Exception returns null when the call throws nothing, so these lines assert
            // that the pack and its first template pass validation as built in memory.
            Assert.Null(Record.Exception(() => TemplateFileValidation.ValidateTemplatePack(pack)));
            Assert.Null(Record.Exception(() => TemplateFileValidation.ValidateTemplate(pack.Templates[0])));

            string path = Path.Combine(Path.GetTempPath(), "rhino-template-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // This has the same shape as a valid template but lacks the GUID element.
                File.WriteAllText(path, "<LabelTemplate><LabelType>Patch Panel</LabelType><TemplateType>EditorState</TemplateType><Version>1</Version><TemplateProperties /></LabelTemplate>");
                Assert.ThrowsAny<XmlSchemaException>(() => TemplateFileValidation.ValidateTemplate(path));

                // This has a GUID but a TemplateType of Sheet, which the schema is expected to
                // refuse.
                File.WriteAllText(path, "<LabelTemplate><GUID>g</GUID><LabelType>P</LabelType><TemplateType>Sheet</TemplateType><Version>1</Version><TemplateProperties /></LabelTemplate>");
                Assert.ThrowsAny<XmlSchemaException>(() => TemplateFileValidation.ValidateTemplate(path));
            }
            finally
            {
                // The temp file is deleted even when an assertion fails.
                File.Delete(path);
            }
        }

        [Fact]
        public void PatchPanelComparer_OrdersByTheChosenColumnThenByTheOthers()
        {
            var a = NewTemplate("PP-24", "Blue Rack", "24");
            var b = NewTemplate("PP-24", "Blue Rack", "48");
            var c = NewTemplate("AA-12", "Blue Rack", "12");
            // Sorting is on Manufacturer first; the other two properties break ties.
            var comparer = new PatchPanelTemplateComparer { PropertyName = "Manufacturer", Direction = System.ComponentModel.ListSortDirection.Ascending };

            // c and a share the maker, and AA-12 sorts before PP-24.
            Assert.True(comparer.Compare(c, a) < 0);   // same maker: part number decides
            Assert.True(comparer.Compare(a, b) < 0);   // same maker and part: optional number decides

            comparer.PropertyName = "OptionalNumber";
            // Text order would put "10" before "9", so this pair shows that OptionalNumber is
            // compared as a number: 9 comes first.
            var nine = NewTemplate("X", "M", "9");
            var ten = NewTemplate("Y", "N", "10");
            Assert.True(comparer.Compare(nine, ten) < 0);   // numbers, not text

            // Descending flips the sign of the same comparison.
            comparer.Direction = System.ComponentModel.ListSortDirection.Descending;
            Assert.True(comparer.Compare(nine, ten) > 0);
        }

        [Fact]
        public void TemplateComparer_SortsByAPropertyInEitherDirection()
        {
            var comparer = new TemplateComparer { PropertyName = "PartNumber", Direction = System.ComponentModel.ListSortDirection.Ascending };
            var a = NewTemplate("A", "M", "1");
            var b = NewTemplate("B", "M", "1");

            // A comes before B by part number, and the same pair reverses once the direction is
            // descending.
            Assert.True(comparer.Compare(a, b) < 0);
            comparer.Direction = System.ComponentModel.ListSortDirection.Descending;
            Assert.True(comparer.Compare(a, b) > 0);
        }

        [Fact]
        public void RhinoLabelFileName_IsPartNumberOptionalNumberAndMakerInitials()
        {
            var helper = RhinoLabelFileNameHelper.Instance;

            // The expected names are matched exactly; in the first and third names the hyphen from
            // the part number does not appear.
            Assert.Equal("PP24BR", helper.GetFileNameFromTemplate(NewTemplate("PP-24", "Blue Rack", "24")));
            Assert.Equal("CAT624north", helper.GetFileNameFromTemplate(NewTemplate("CAT6", "north", "24")));
            Assert.Equal("X12pBR", helper.GetFileNameFromTemplate(NewTemplate("X-12p", "Blue Rack", "12")));
        }
    }

    public class EditorStateTests
    {
        [Fact]
        public void AStateWithAPropertyTheOtherLacks_IsNotEqual_AndNamesIt()
        {
            var more = new EditorState("GeneralEditor");
            more.AddProperty("FontSize", 12.0);
            var fewer = new EditorState("GeneralEditor");

            // EqualWithDetails returns false and, through its out list, names the one property
            // that only one side carries.
            Assert.False(more.EqualWithDetails(fewer, out var changed));
            Assert.Equal(new[] { "FontSize" }, changed);
        }
    }
}
