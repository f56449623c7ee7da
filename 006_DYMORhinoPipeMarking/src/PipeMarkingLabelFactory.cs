/*
 * Builds and refreshes the continuous pipe-marking label from a PipeMarkingEditorState. Create
 * lets the base factory make the label, then has the current configuration object lay out a single
 * text object and sets the label's minimum length from that configuration. It then applies the
 * editor's text settings to every text object. Update repeats this work only when flow direction,
 * configuration, consumable or the state snapshot differ from the last pass, or when the
 * configuration asks for refresh on diameter. GenerateLabel swaps in a parameter source so Create
 * builds from a given state and consumable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Common;

using DYMO.Rhino.Common.Labels.LabelFactories;
using DYMO.Rhino.Common.Interfaces;
using DYMO.WPFCommon.HelperClasses;
using System.Linq;
using Label = DYMO.DLS.Runtime.Label;

namespace DYMO.Rhino.PipeMarking
{
    public class PipeMarkingLabelFactory : AutoLengthLabelFactory<PipeMarkingEditorState>, IAutoLayout
    {
        private TextObject _lastTextObject;

        /// <summary>
        /// Values seen at the last configuration pass, used by Update to decide whether to redo the
        /// layout.
        /// </summary>
        private EFlowDirection _prevFlowDirection;
        private EPipeConfiguration _prevPipeConfig;
        private IConsumable _prevSku = null;
        private PipeMarkingEditorState _prevEditorState = null;

        public override Label Create()
        {
            LabelInfo.SymetricLabel = EditorState.SymmetricLabel;
            Label label = base.Create();
            // Labels that are not continuous are returned as the base created them, with no
            // configuration applied.
            if (label is ContinuousLabel)
            {
                //First thing is to update the configuration
                EditorState.CurrentLabelConfiguration.UpdateLabel(label as ContinuousLabel, 
                    GetTextObject(label as ContinuousLabel),  EditorState.FlowDirection, EditorState.PipeDiameter, CurrentSKU);

                (label as ContinuousLabel).MinLengthOverride = LengthConverters.TwipsToDips(EditorState.CurrentLabelConfiguration.GetMinLength(CurrentSKU.LabelWidth, EditorState.PipeDiameter));

                // Runs after UpdateLabel, so the editor's font, alignment and rotation settings
                // win over anything the configuration set on the text objects.
                UpdateObjectByAutoLayout(label);

                // Only direction and configuration are recorded here; _prevSku and
                // _prevEditorState are left untouched, and before any Update they are null, so the
                // first Update always reruns the configuration.
                _prevFlowDirection = EditorState.FlowDirection;
                _prevPipeConfig = EditorState.LabelConfiguration;
            }

            return label;
        }

        protected override DYMO.Common.PaperOrientation Orientation
        {            
            get 
            {
                // Orientation follows the current configuration, so switching configuration can
                // switch the paper orientation.
                return EditorState.CurrentLabelConfiguration.PaperOrientation;  
            }
        }

        public override void Update(Label label)
        {
            // base.Update runs on every call. The configuration pass below runs only when a change
            // test holds. _prevSku is compared by reference, so a different consumable object for
            // the same consumable still counts as a change.
            base.Update(label);
            
            // Check calculate the min label length based on label width and off.
            if ((_prevFlowDirection != EditorState.FlowDirection) || 
                (_prevPipeConfig != EditorState.LabelConfiguration) ||
                !Object.ReferenceEquals(_prevSku, CurrentSKU) || 
                EditorState.CurrentLabelConfiguration.RequiresUpdateOnDiameter ||
                (_prevEditorState == null) ||
                !_prevEditorState.Equals(EditorState) )
            {
                // Orientation is set on the label directly here because the label already exists.
                label.PaperOrientation = EditorState.CurrentLabelConfiguration.PaperOrientation;
                EditorState.CurrentLabelConfiguration.UpdateLabel(label as ContinuousLabel, 
                    GetTextObject(label as ContinuousLabel), EditorState.FlowDirection, EditorState.PipeDiameter, CurrentSKU);
                (label as ContinuousLabel).MinLengthOverride = LengthConverters.TwipsToDips(EditorState.CurrentLabelConfiguration.GetMinLength(CurrentSKU.LabelWidth, EditorState.PipeDiameter));

                UpdateObjectByAutoLayout(label);

                _prevFlowDirection = EditorState.FlowDirection;
                _prevPipeConfig = EditorState.LabelConfiguration;
                _prevSku = CurrentSKU;
                // A clone is stored because keeping the live EditorState would make it compare
                // with itself, so later edits could never be detected.
                _prevEditorState = this.EditorState.Clone() as PipeMarkingEditorState;
            }
        }

        /// <summary>
        /// Builds a new StyledText from the given text and colour, using the label font name with
        /// the editor's current size and style.
        /// </summary>
        private StyledText getUpdatedStyle(string text, Color color, StyledText st)
        {
               
                TextStyle newstyle = new TextStyle(new FontInfo(RhinoFonts.LabelFontName,EditorState.FontSize, EditorState.FontStyle), color);
                StyledText returnst = new StyledText(text, newstyle);
                
                return returnst;
         }


        private void UpdateObjectByAutoLayout(Label label)
        {
            

            foreach (TextObject texobj in label.LabelObjects.Where(o => o is TextObject))
            {
                texobj.IsOutlined = EditorState.OutlineObject;
                texobj.FitMode = (EditorState.FontAutoSize) ? TextFitMode.ShrinkToFit : TextFitMode.AlwaysFit;
                texobj.Rotation = TextEditorHelper.getWidgetfromAngle(EditorState.TextRotation);
                texobj.DymoTextBlock.Verticalized = EditorState.TextVertical;
                texobj.FontSizeInPoints = EditorState.FontSize;
                texobj.IsOutlined = EditorState.OutlineObject;
                texobj.HorizontalAlignment = TextEditorHelper.getRunTimeHAlignmentFromAlignment(EditorState.HorizontalAlignment);
                texobj.VerticalAlignment = TextEditorHelper.getRunTimeVAlignmentFromAlignment(EditorState.VerticalAlignment);
                // The text is rebuilt from the object's Data string and current foreground colour,
                // so the editor font replaces the previous style.
                texobj.StyledText = getUpdatedStyle((texobj.Data).ToString(), texobj.ForegroundColor, texobj.StyledText);
                // Color is a struct, so setting the alpha on this copy leaves the consumable's
                // colour unchanged; the text background keeps its RGB but is fully transparent.
                Color colback = CurrentSKU.Colors.BackgroundColor;
                colback.A = 0;
                texobj.BackgroundColor = colback;
            }
        }



        /// <summary>
        /// Picks the text object the configuration writes into. Exactly one on the label: use it.
        /// Zero or several: reuse the last one returned. None ever returned: create an empty
        /// shrink-to-fit text object. It is not added to the label here; UpdateLabel receives it
        /// alongside the label.
        /// </summary>
        private TextObject GetTextObject(ContinuousLabel label)
        {
            var textobjs = label.LabelObjects.Where(p => p is TextObject);
            TextObject o = null;
            // For this editor make it simpler by using a single text object.
            if (textobjs.Count() == 1)
            {
                o = textobjs.First() as TextObject;
            }
            else if (_lastTextObject != null)
            {
                o = _lastTextObject;
            }
            else
            {                
                LabelObject text = LabelObjectHelpers.CreateLabelObject(DYMO.WPFCommon.Controls.ToolboxItemType.Text, "", "");
                text.ForegroundColor = ForegroundColor;
                (text as TextObject).StyledText = StyledText("");

                (text as TextObject).FitMode = TextFitMode.ShrinkToFit;
                (text as TextObject).UseFullFontHeight = false;

                o = text as TextObject;
                
            }
            // Cached so that later calls on a label without a single text object reuse the same
            // object.
            _lastTextObject = o;
            return o;
        }

        /// <summary>
        /// state must be a PipeMarkingEditorState, or the cast throws InvalidCastException.
        /// </summary>
        public virtual DYMO.DLS.Runtime.Label GenerateLabel(AutoLayoutEditorState state, IDZConsumable sku)
        {
            ILabelFactorySource<PipeMarkingEditorState> safe = SourceStrategy;
            SourceStrategy = new ParameterFactorySource<PipeMarkingEditorState>((PipeMarkingEditorState)state, sku);
            Label label = Create();
            // The saved source is restored so later Create and Update calls read the editor's own
            // state again.
            SourceStrategy = safe;
            return label;
        }
    }


}
