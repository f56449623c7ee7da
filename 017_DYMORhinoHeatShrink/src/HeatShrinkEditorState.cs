using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using System;

namespace DYMO.Rhino.HeatShrink
{
    /// <summary>
    /// Describes the current state of Heat Shrink Editor Designer
    /// </summary>
    [Serializable]
    public class HeatShrinkEditorState : ObjectLayoutEditorState, ICloneable
    {
        /// <summary>
        /// Heat shrink editor specific state
        /// </summary>
        public static string SHOW_OUTLINE = "ShowOutline";

        public HeatShrinkEditorState()
            : base("HeatShrinkEditor")
        {
            SetSymmetricLabel(true);
            IsAutoResize = true;

            //set the initial orientation
            if (CurrentSKU.LabelLayoutType.ValueInCommon(ELabelLayoutType.DIE_CUT_ON_TAPE))
                Orientation = PaperOrientation.Landscape;
            else
                Orientation = PaperOrientation.Portrait;

        }

        public HeatShrinkEditorState(EditorState source)
            : this()
        {
            //copy all the properties from the source
            source.CopyPropertiesToOther(this);
        }
        /// <summary>
        /// Initializes the properties collection
        /// </summary>
        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            //add hst specific stuff
            AddProperty<bool>(SHOW_OUTLINE);
        }

        #region HST Editor spefic propertes

        /// <summary>
        /// Indicates whether to show the outline around all objects
        /// </summary>
        public bool ShowOutline
        {
            get { return GetValue<bool>(SHOW_OUTLINE); }
            set { SetValue(SHOW_OUTLINE, value); }
        }
        #endregion
        #region ICloneable Members

        public object Clone()
        {
            //create a new state
            var newState = new HeatShrinkEditorState();
            CopyPropertiesToOther(newState);
            return newState;
        }

        #endregion
    }
}
