/*
 * Exposes a Label for previewing an item, as implemented by DieCutWrapper.
 */
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.AssetTracking.Templates
{
    public interface ILabelPreview
    {
        Label PreviewLabel { get; }
    }
}
