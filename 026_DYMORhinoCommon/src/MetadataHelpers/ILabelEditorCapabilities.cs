/*
 * Describes an editor by a type name string and its label layout.
 */
using DYMO.Common;

namespace DYMO.Rhino.Common.MetadataHelpers
{
    public interface ILabelEditorCapabilities
    {
        string EditorType { get; }

        ELabelLayoutType LabelLayout { get; }
    }
}
