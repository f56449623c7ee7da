/*
 * Editor state of the right-to-know (safety) editor: the template-based object layout state under the
 * editor's name, with a fixed label length and a symmetric label, as the other template editors.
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
