/*
 * Keeps the label length with margins at or above HeatShrinkEditorModel.MIN_DISTANCE, which is
 * 1.25 inches. For example, a 1440-twip state length is raised to 1800.
 */
using DYMO.Common;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.HeatShrink.Models;
using System;

namespace DYMO.Rhino.HeatShrink
{
    public class HeatShrinkObjectLayoutFactory : ObjectLayoutLabelFactory
    {
        protected override double LabelLengthWithMargins
        {
            get
            {
                return Math.Max(EditorState.LabelLengthWithMargins, HeatShrinkEditorModel.MIN_DISTANCE);
            }
        }
    }
}
