/*
 * Editor state for the arc flash editor: it defaults to no auto-resize and a symmetric label, and
 * copies its properties from another state when built from one or cloned.
 */
using System;
using DYMO.Rhino.Common.EditorBaseClasses;
namespace DYMO.Rhino.ArcFlash
{
    [Serializable]
    public class ArcFlashEditorState : TemplateObjectLayoutEditorState, ICloneable
    {
        #region Constructors and clone

        public ArcFlashEditorState() : base("ArcFlashEditor")
        {
            IsAutoResize = false;
            SetSymmetricLabel(true);
        }

        public ArcFlashEditorState(EditorState source)
            : this()
        {
            // This runs after this() has set the defaults, so the values copied from the source
            // replace them.
            source.CopyPropertiesToOther(this);
        }


        public object Clone()
        {
            ArcFlashEditorState result = new ArcFlashEditorState();

            // passes all usual clone code to the same function that the copy constructor uses

            CopyPropertiesToOther(result);

            return result;
        }

        #endregion

    }
}
