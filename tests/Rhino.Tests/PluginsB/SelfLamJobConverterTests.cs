using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.JobFile;
using DYMO.Rhino.SelfLam.JobFileConverters;
using Xunit;

namespace Rhino.Tests.PluginsB
{
    /// <summary>
    /// The self-laminating plug-in's job converters as the program reaches them: JobFileConversionHelper asks the
    /// service locator for every IJobFileConverter. (A swap that goes through builds a self-lam editor state, whose
    /// base reads the consumable's WPF dimensions: that path runs on Windows only.)
    /// </summary>
    public class SelfLamJobConverterTests
    {
        public SelfLamJobConverterTests()
        {
            ServiceLocator.Instance.RegisterAssembly(typeof(SelfLamToSheetConverter).Assembly);
        }

        private static JobFile Job(string editorName, EConsumableType consumableType)
        {
            return new JobFile { EditorState = new EditorState(editorName), ConsumableType = consumableType };
        }

        [Fact]
        public void TheLocatorHandsTheConversionHelperBothSelfLamConverters()
        {
            var converters = ServiceLocator.Instance.CreateMany<IJobFileConverter>().Select(c => c.Value.GetType()).ToList();

            Assert.Contains(typeof(SelfLamToSheetConverter), converters);
            Assert.Contains(typeof(SheetToSelfLamConverter), converters);
        }

        [Theory]
        [InlineData("SelfLamEditor", EConsumableType.Cassette, EJobFileConversionType.SwapToCassette)]
        [InlineData("SheetEditor", EConsumableType.Sheet, EJobFileConversionType.SwapToSheet)]
        public void AJobIsLeftAlone_UnlessItsEditorIsTheOneTheAskedSwapConvertsFrom(string editorName, EConsumableType consumableType, EJobFileConversionType conversion)
        {
            JobFile job = Job(editorName, consumableType);
            EditorState state = job.EditorState;

            JobFileConversionHelper.Transform(job, conversion);

            Assert.Same(state, job.EditorState);
            Assert.Equal(editorName, job.EditorState.EditorName);
            Assert.Equal(consumableType, job.ConsumableType);
        }
    }
}
