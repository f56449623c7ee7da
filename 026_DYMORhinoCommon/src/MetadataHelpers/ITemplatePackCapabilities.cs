/*
 * Describes a template pack by a single label type metadata name.
 */
namespace DYMO.Rhino.Common.MetadataHelpers
{
    public interface ITemplatePackCapabilities
    {
        string LabelTypeMetaDataName { get; }
    }
}
