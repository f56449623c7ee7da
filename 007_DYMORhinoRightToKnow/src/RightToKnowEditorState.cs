/*
 * Editor state for RightToKnow labels under the name RightToKnowEditor, defaulting to no
 * auto-resize and a symmetric label. The copy constructor and Clone apply those defaults first,
 * then overwrite them with the copied properties.
 */
using System;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino.RightToKnow
{
    [Serializable]
    public class RightToKnowEditorState : TemplateObjectLayoutEditorState, ICloneable
    {
        public RightToKnowEditorState() : base("RightToKnowEditor")
        {
            IsAutoResize = false;
            SetSymmetricLabel(true);
        }

        public RightToKnowEditorState(EditorState source)
            : this()
        {
            source.CopyPropertiesToOther(this);
        }

        public object Clone()
        {
            RightToKnowEditorState result = new RightToKnowEditorState();
            CopyPropertiesToOther(result);
            return result;
        }
    }
}
