/*
 * Serializable editor state for materials management labels, named MaterialsManagementEditor, with
 * auto-resize off and symmetric labels on by default. The copy constructor and Clone first apply
 * these defaults and then copy every property of the source over them.
 */
using System;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino.MaterialsManagement
{
    [Serializable]
    public class MaterialsManagementEditorState : TemplateObjectLayoutEditorState, ICloneable
    {
        public MaterialsManagementEditorState() : base("MaterialsManagementEditor")
        {
            IsAutoResize = false;
            SetSymmetricLabel(true);
        }

        public MaterialsManagementEditorState(EditorState source)
            : this()
        {
            source.CopyPropertiesToOther(this);
        }

        public object Clone()
        {
            MaterialsManagementEditorState result = new MaterialsManagementEditorState();
            CopyPropertiesToOther(result);
            return result;
        }
    }
}
