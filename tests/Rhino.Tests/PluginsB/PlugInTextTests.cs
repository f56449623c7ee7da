using DYMO.Rhino._110Block.Resources.LocalizationResources;
using Xunit;

namespace Rhino.Tests.PluginsB
{
    /// <summary>A plug-in's texts are found under the name its resource designer asks for.</summary>
    public class PlugInTextTests
    {
        [Fact]
        public void The110BlockEditorFindsItsTexts()
        {
            Assert.False(string.IsNullOrEmpty(_110BlockLoc.BlockType));
        }
    }
}
