/*
 * Builds and refreshes quick labels on continuous tape from the editor state. Create and Update
 * copy the state's symmetric flag into the continuous label info. They then push the state's font
 * size, outline, fit mode, rotation, vertical text, alignments, text style and a transparent
 * background onto every text object. GenerateLabel makes a label from a given state and consumable
 * by swapping in a parameter source for the duration of Create and then restoring the previous
 * one.
 */
#region Imports


using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.Common.Labels.LabelFactories;
using DYMO.Rhino.Common.Interfaces;
using System.Windows.Media;
using System;
using DYMO.WPFCommon.HelperClasses;
using System.Linq;

#endregion

namespace DYMO.Rhino.QuickLabel
{
	/// <summary>
	/// This is the factory to make quick labels
	/// </summary>
	public class QuickLabelFactory : AutoLengthLabelFactory<QuickLabelEditorState>, IAutoLayout
	{
		#region Private Methods

		/// <summary>
		/// Helper method to get the StyledText for creating a Label
		/// </summary>
		/// <param name="text"></param>
		/// <param name="color"></param>
        private DYMO.DLS.Runtime.StyledText getUpdatedStyle(string text, System.Windows.Media.Color color, DYMO.DLS.Runtime.StyledText st)
		{
            // The font keeps the existing text's size with the label font name and the state's
            // style; if reading that size throws InvalidOperationException, the state's FontSize
            // is used instead. Only the string is carried over from the old styled text.
            TextStyle style;
            try
            {
                style = new TextStyle(new FontInfo(RhinoFonts.LabelFontName, st.FontInfo.Size, EditorState.FontStyle), color);
            }
            catch (System.InvalidOperationException)
            {
                style = new TextStyle(new FontInfo(RhinoFonts.LabelFontName, EditorState.FontSize, EditorState.FontStyle), color);
            }

            var settlement = new StyledText(text, style);

			return settlement;
		}

		/// <summary>
		/// Applies the values of the editor state to the text objects of the label.
		/// </summary>
		private void UpdateObjectByAutoLayout(Label label)
		{
			Color tmp;
			foreach (var o in label.LabelObjects.Where(o => o is TextObject))
			{
				var txtObj = (TextObject)o;

				// With outlined, auto-sized text, the state's font size is pulled from the
				// formatting model's object size instead of being pushed to the text object;
				// otherwise the text object takes the state's size.
				if (EditorState.OutlineObject && EditorState.FontAutoSize && EditorState.FontSize != EditorState.textformattingModel.ObjectFontSize)
				{
					EditorState.FontSize = EditorState.textformattingModel.ObjectFontSize;
				}
				else if (txtObj.FontSizeInPoints != EditorState.FontSize)
				{
					txtObj.FontSizeInPoints = EditorState.FontSize;
				}

				if (txtObj.IsOutlined != EditorState.OutlineObject)
				{
					txtObj.IsOutlined = EditorState.OutlineObject;
				}

                var fitMode = EditorState.FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None;
                if (txtObj.FitMode != fitMode)
                {
                    txtObj.FitMode = fitMode;
                }

				// TextEditorHelper converts the state's angle to the runtime rotation both for the
				// comparison and the assignment.
				if (txtObj.Rotation != TextEditorHelper.getWidgetfromAngle(EditorState.TextRotation))
				{
					txtObj.Rotation = TextEditorHelper.getWidgetfromAngle(EditorState.TextRotation);
				}
				if (txtObj.DymoTextBlock.Verticalized != EditorState.TextVertical)
				{
					txtObj.DymoTextBlock.Verticalized = EditorState.TextVertical;
				}

				var halignment = TextEditorHelper.getRunTimeHAlignmentFromAlignment(EditorState.HorizontalAlignment);
				if (txtObj.HorizontalAlignment != halignment)
				{
					txtObj.HorizontalAlignment = halignment;
				}

				var valignment = txtObj.VerticalAlignment = TextEditorHelper.getRunTimeVAlignmentFromAlignment(EditorState.VerticalAlignment);
				if (txtObj.VerticalAlignment != valignment)
				{
					txtObj.VerticalAlignment = valignment;
				}

				// The style is rebuilt with the SKU's foreground colour and replaced only when it
				// differs by Equals from the current styled text.
				var st = getUpdatedStyle(txtObj.StyledText.String, CurrentSKU.Colors.ForegroundColor, txtObj.StyledText);
				if (!st.Equals(txtObj.StyledText))
				{
					txtObj.StyledText = st;
				}

				// Color is a value type, so setting alpha to 0 on this copy leaves the SKU colour
				// untouched and gives a fully transparent background with the same RGB.
				tmp = CurrentSKU.Colors.BackgroundColor;
				tmp.A = 0;
				if (txtObj.BackgroundColor != tmp)
				{
					txtObj.BackgroundColor = tmp;
				}
			}
		}

		#endregion

		#region Public Methods

		public override Label Create()
		{
			((ContinuousLabelInfo)LabelInfo).SymetricLabel = EditorState.SymmetricLabel ;
			var result = base.Create();
			UpdateObjectByAutoLayout(result);

			return result;
		}

		/// <summary>
		/// Unlike Create, the state is applied to the text objects before base.Update, so the base
		/// update runs on the adjusted objects.
		/// </summary>
		public override void Update(Label label)
		{
            ((ContinuousLabelInfo)LabelInfo).SymetricLabel = EditorState.SymmetricLabel;
			UpdateObjectByAutoLayout(label);
			base.Update(label);
		}

        public Label GenerateLabel(AutoLayoutEditorState state, IDZConsumable sku)
        {
            // The state must be a QuickLabelEditorState or the cast throws; restoring the previous
            // source afterwards lets later Create and Update calls read from the usual source
            // again.
            var prevSourceStrategy = SourceStrategy;
            SourceStrategy = new ParameterFactorySource<QuickLabelEditorState>((QuickLabelEditorState)state, sku);
            var result = Create();
            SourceStrategy = prevSourceStrategy;
            return result;
        }
		#endregion
	}
}
