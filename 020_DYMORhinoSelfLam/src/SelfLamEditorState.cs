/*
 * Editor state for the SelfLam editors. It adds a StartCell property, stored through the base
 * GetValue/SetValue store under StartCellName and registered in InitializeProperties with a
 * default of (1, 0). The editor name passed to the base is the string the job converters compare
 * against. Clone is virtual, so a subclass can return its own type.
 */
namespace DYMO.Rhino.SelfLam
{
    using DYMO.Common;
    using DYMO.DLS.Runtime;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using DYMO.Rhino.Common.Interfaces;
    using System.Collections.Generic;
    using System;

    [Serializable]
    public class SelfLamEditorState : ObjectLayoutEditorState, ICloneable
    {
        public static string StartCellName = "StartCell";

        /// <summary>
        /// The parameterless form names the editor "SelfLamEditor", which is what
        /// SelfLamToSheetConverter tests for, and sets portrait orientation.
        /// </summary>
        public SelfLamEditorState()
            : base("SelfLamEditor")
        {
            this.IsAutoResize = true;
            this.Orientation = PaperOrientation.Portrait;
        }

        /// <summary>
        /// Lets subclasses supply their own editor name; only auto-resize is set here.
        /// </summary>
        public SelfLamEditorState(string editorName)
            : base(editorName)
        {
            this.IsAutoResize = true;
        }

        /// <summary>
        /// Chains to the parameterless constructor and then copies every property from source on
        /// top, so values from source replace those defaults.
        /// </summary>
        public SelfLamEditorState(EditorState source)
            : this()
        {
            this.IsAutoResize = true;
            source.CopyPropertiesToOther(this);
        }

        public KeyValuePair<int, int> StartCell
        {
            get
            {
                return this.GetValue<KeyValuePair<int, int>>(StartCellName);
            }

            set
            {
                this.SetValue(StartCellName, value);
            }
        }

        /// <summary>
        /// Creates a new state and copies this state's properties into it.
        /// </summary>
        public virtual object Clone()
        {
            SelfLamEditorState state = new SelfLamEditorState();
            CopyPropertiesToOther(state);
            return state;
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            this.AddProperty<KeyValuePair<int, int>>(StartCellName, new KeyValuePair<int, int>(1, 0), false);
        }
    }
}
