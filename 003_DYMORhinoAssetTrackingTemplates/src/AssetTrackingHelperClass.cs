/*
 * Specializes the shared template style helper for AssetTemplate items and adds no members.
 */
namespace DYMO.Rhino.AssetTracking.Templates
{
    public class AssetTrackingHelperClass : DYMO.Rhino.Common.HelperClasses.TemplateStyleHelper<AssetTemplate>
    {
        public AssetTrackingHelperClass()
            : base()
        {
        }
    }
}
