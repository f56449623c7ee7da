/*
 * Holds the general editor's settings as named properties on the object-layout state base, adding
 * a boolean outline flag kept under its own key. New instances start with a symmetric label, and
 * copies are made by copying properties from another state.
 */
using DYMO.Rhino.Common.EditorBaseClasses;
using System;
using Microsoft.Practices.Prism;

namespace DYMO.Rhino.General
{
    [Serializable]
    public class GeneralEditorState : ObjectLayoutEditorState, ICloneable 
    {
        public static string SHOW_OUTLINE = "ShowOutline";
        public GeneralEditorState()
            : base("GeneralEditor")
        {
            SetSymmetricLabel(true);
        }

        /// <summary>
        /// Chains to the default constructor first so the defaults exist before the source's
        /// properties overwrite them.
        /// </summary>
        public GeneralEditorState(EditorState source)
            :this()
        {
            source.CopyPropertiesToOther(this);
        }       

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            AddProperty<bool>(SHOW_OUTLINE);
        }

        public bool ShowOutline
        {
            get
            {
                return GetValue<bool>(SHOW_OUTLINE);
            }
            set
            {
                SetValue(SHOW_OUTLINE, value);
            }
        }

        /// <summary>
        /// Builds a fresh state with defaults and then overlays every copied property from this
        /// one.
        /// </summary>
        public object Clone()
        {
            var state = new GeneralEditorState();
            this.CopyPropertiesToOther(state);
            return state;
        }
    }
}
