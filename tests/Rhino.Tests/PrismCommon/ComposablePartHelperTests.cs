using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Prism.Common.MEFHelpers;
using Xunit;

namespace Rhino.Tests.PrismCommon
{
    // ComposablePartHelper reads a MEF part's contract and the metadata of its first export.
    public class ComposablePartHelperTests
    {
        [Export("EditorContract")]
        [ExportMetadata("IsDefault", "True")]
        [ExportMetadata("Name", "General")]
        public class SamplePart
        {
        }

        private static ComposablePartHelper HelperFor<T>()
        {
            return new ComposablePartHelper(new TypeCatalog(typeof(T)).Parts.Single());
        }

        [Fact]
        public void ReadsContractAndMetadataOfTheComposedPart()
        {
            ComposablePartHelper helper = HelperFor<SamplePart>();

            Assert.Equal("EditorContract", helper.ContractName);
            Assert.Equal("General", helper.UserMetadataValue("Name"));
            Assert.True(helper.BoolUserMetadataValue("IsDefault"));
        }

        [Fact]
        public void MissingOrNonBooleanMetadataFails()
        {
            ComposablePartHelper helper = HelperFor<SamplePart>();

            Assert.Throws<KeyNotFoundException>(() => helper.UserMetadataValue("Missing"));
            Assert.Throws<System.FormatException>(() => helper.BoolUserMetadataValue("Name"));
        }
    }
}
