/*
 * Defines the callback for a changed template selection. The new template may be null.
 */
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.AssetTracking.Templates
{
    public delegate void SelectedAssetTemplateChangedHandler(AssetTemplate newTemplate);
}
