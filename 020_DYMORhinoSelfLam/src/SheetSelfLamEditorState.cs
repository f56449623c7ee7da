/*
 * Sheet variant of the SelfLam editor state. It passes "SheetEditor" as its editor name, the name
 * SheetToSelfLamConverter tests for, and sets portrait orientation.
 */
namespace DYMO.Rhino.SelfLam
{
    using DYMO.Common;
    using DYMO.Rhino.Common;
    using System;

    [Serializable]
    public class SheetSelfLamEditorState : SelfLamEditorState
    {
        public SheetSelfLamEditorState() : base("SheetEditor")
        {
            this.Orientation = PaperOrientation.Portrait;
        }

        /// <summary>
        /// Overrides Clone so a copy stays a SheetSelfLamEditorState and keeps its editor name.
        /// </summary>
        public override object Clone()
        {
            SheetSelfLamEditorState state = new SheetSelfLamEditorState();
            CopyPropertiesToOther(state);
            return state;
        }
    }
}
