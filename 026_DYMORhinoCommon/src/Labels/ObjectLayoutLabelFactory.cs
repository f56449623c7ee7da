/*
 * Builds variable-length die-cut labels for object-layout editors, taking their length from the
 * editor state. LabelLength takes the larger of the state's length and the floored total length
 * minus leader and trailer. The total length is never below MIN_DISTANCE. The inherited Create
 * adds one centred, shrink-to-fit text object using the editor's default font. Update returns
 * early on some paper/consumable combinations and otherwise refreshes or rescales the label.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Labels.LabelFactories;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TextAlignment = DYMO.DLS.Runtime.TextAlignment;

namespace DYMO.Rhino.Common.Labels
{
    public class ObjectLayoutLabelFactory : VariableLengthLabelFactory<ObjectLayoutEditorState>
    {
        protected bool SymmetricLabel
        {
            get
            {
                // A null editor state counts as not symmetric.
                return EditorState != null && EditorState.SymmetricLabel;
            }
        }

        protected override double LabelLength
        {
            // Example: state length 500, floored total 800 and leader plus trailer 200 give
            // max(500, 600) = 600.
            get { return Math.Max(EditorState.LabelLength, LabelLengthWithMargins - EditorState.CurrentLeaderTrailerValue()); }
        }

        protected override double LabelLengthWithMargins
        {
            get
            {
                return Math.Max(EditorState.LabelLengthWithMargins, ObjectLayoutEditorState.MIN_DISTANCE);
            }
        }

        protected override void AddDefaultObjects(Label label)
        {
            DieCutObjectInfoCollection labelContents = (DieCutObjectInfoCollection)((DieCutLabel)label).ObjectInfos;

            LabelObject newLabelObject = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.TextualObject, "", "");

            if (newLabelObject is TextObject textObject)
            {
                textObject.UseFullFontHeight = false;
                // The font comes from the shared editor default text formatting, and the colour
                // from the consumable.
                textObject.DefaultTextStyleOverride = new TextStyle(LabelEditFrameMediator.Instance.DefaultTextFormattingModel.fontInfor, CurrentSKU.Colors.ForegroundColor);
                textObject.ForegroundColor = CurrentSKU.Colors.ForegroundColor;

                Color backgroundColor = CurrentSKU.Colors.BackgroundColor;
                backgroundColor.A = 0;
                textObject.BackgroundColor = backgroundColor;

                textObject.VerticalAlignment = TextVerticalAlignment.Middle;
                textObject.HorizontalAlignment = TextAlignment.Center;
                textObject.FitMode = TextFitMode.ShrinkToFit;
            }

            labelContents.Add(new DieCutLabel.ObjectInfo(newLabelObject, PrintableArea));
        }

        public override void Update(Label label)
        {
            DieCutLabel dieCutLabel = (DieCutLabel)label;

            // Returns early when a label without custom paper meets a consumable that is not
            // die-cut, or a custom-paper label meets a die-cut consumable. Only the two mixed
            // cases go on.
            if (dieCutLabel.LabelInfo.CustomPaperInfo == null && !CurrentSKU.IsDieCut || dieCutLabel.LabelInfo.CustomPaperInfo != null && CurrentSKU.IsDieCut)
            {
                return;
            }

            // Without auto-resize, the base Update refreshes the label info and text colours and
            // leaves object bounds alone.
            if (!EditorState.IsAutoResize)
            {
                base.Update(label);
                return;
            }

            if (dieCutLabel.LabelInfo.CustomPaperInfo == null)
            {
                // This appends a new default text object to the existing ones; it does not replace
                // them.
                AddDefaultObjects(dieCutLabel);
            }
            else
            {
                // The editor name "ContinuousSelfLamEditor" passes 1, which keeps AutoResizeUpdate
                // from scaling the cross axis.
                int yAdjustForDieCut = EditorState.EditorName == "ContinuousSelfLamEditor" ? 1 : 0;
                LabelFactoryHelper.AutoResizeUpdate(dieCutLabel, PrintableArea, yAdjustForDieCut);
                ((DieCutLabel)label).LabelInfo = LabelInfo as DieCutLabelInfo;

                foreach (LabelObject labelObject in label.LabelObjects)
                {
                    if (labelObject is TextObject t)
                    {
                        t.DefaultTextStyleOverride = new TextStyle(t.DefaultTextStyle.FontInfo, CurrentSKU.Colors.ForegroundColor);
                    }
                }
            }
        }

        /// <summary>
        /// Intentionally empty, so the margin source and factory source stay as initialised.
        /// </summary>
        public override void SetLabelFactory(EditorState eState, IConsumable sku)
        {
        }
    }
}
