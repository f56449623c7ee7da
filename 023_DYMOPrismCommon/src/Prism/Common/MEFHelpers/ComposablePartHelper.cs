/*
 * Wraps a MEF part definition and reads the contract name and metadata of its first export only,
 * so a part with several exports exposes just that first one.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;



namespace Prism.Common.MEFHelpers
{
    /// <example>
    /// ComposablePartHelper part = new ComposablePartHelper(composablePartDefinition);
    /// </example>
    public class ComposablePartHelper
    {
        protected ComposablePartDefinition _part;

        public ComposablePartHelper(ComposablePartDefinition part)
        {
            _part = part;
        }

        public IDictionary<string, object> UserMetadata
        {
            // First() throws when the part has no exports.
            get { return _part.ExportDefinitions.First().Metadata; }
        }

        public object UserMetadataValue(string key)
        {
            return UserMetadata[key];
        }

        public bool BoolUserMetadataValue(string key)
        {
            // A key missing from the metadata throws KeyNotFoundException from the indexer.
            // Boolean.Parse accepts "True" or "false" in any case and throws FormatException on
            // other text, such as "1".
            return System.Boolean.Parse(UserMetadataValue(key).ToString());
        }

        public string ContractName
        {
            get { return _part.ExportDefinitions.First().ContractName; }
        }
    }
}
