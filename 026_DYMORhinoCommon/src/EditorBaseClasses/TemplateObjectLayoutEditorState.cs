/*
 * Extends the object layout editor state with a template ID and an outline flag. Both are kept in
 * the base class's named property store and registered with their defaults in
 * InitializeProperties. It also tells the base class not to clear mappings when the orientation
 * changes.
 */
using DYMO.Common;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
    public class TemplateObjectLayoutEditorState : ObjectLayoutEditorState
    {
        /// <summary>
        /// Matches the key used by ShowOutline.
        /// </summary>
        public const string SHOW_OUTLINE = "ShowOutline";

        public string TemplateID
        {
            get { return GetValue<string>("TemplateID"); }
            set { SetValue("TemplateID", value); }
        }

        public bool ShowOutline
        {
            get { return GetValue<bool>("ShowOutline"); }
            set { SetValue("ShowOutline", value); }
        }

        public override bool ClearMappingsOnOrientationChange
        {
            get { return false; }
        }

        public TemplateObjectLayoutEditorState(string editorName) : base(editorName) { }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();

            AddProperty("TemplateID", string.Empty);
            AddProperty<bool>("ShowOutline");
        }

    }
}
