/*
 * Serializable editor state for asset tracking labels, named AssetTrackingEditor, that starts with
 * auto-resize off and symmetric labels on. Both the copy constructor and Clone start from these
 * defaults and then copy the source's properties over them.
 */
using System;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino.AssetTracking
{
    [Serializable]
    public class AssetTrackingEditorState : TemplateObjectLayoutEditorState, ICloneable
    {
        public AssetTrackingEditorState() : base("AssetTrackingEditor")
        {
            IsAutoResize = false;
            SetSymmetricLabel(true);
        }

        public AssetTrackingEditorState(EditorState source)
            : this()
        {
            source.CopyPropertiesToOther(this);
        }

        public object Clone()
        {
            AssetTrackingEditorState result = new AssetTrackingEditorState();
            CopyPropertiesToOther(result);
            return result;
        }
    }
}
