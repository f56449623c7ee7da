/*
 * Drives an auto-layout label editor. The label is rebuilt from the editor state, auto-mapped, and
 * then filled with data from the current row. Editor-state settings such as outline, alignment,
 * fit mode, rotation, vertical text, font and colour are pushed onto every text object of a label.
 * When the mapped data is imported, font settings read back from the label's text objects update
 * the editor state, so state and label stay in step in both directions. The mapping helper is
 * created here and unsubscribed when the model unsubscribes.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CrossPlatform.Services;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.HelperClasses;
using JetBrains.Annotations;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
	public class AutoLayoutEditorModel<T> : BaseLabelEditorModel<T> where T : AutoLayoutEditorState, new()
	{
		/// <summary>
		/// Used by AutoMap on each layout rebuild; its events are released in UnSubscribeToEvents.
		/// </summary>
		readonly AutoMappingHelper _autoMappingHelper = new AutoMappingHelper(true);


		protected override void PreLabelInitialization()
		{
			base.PreLabelInitialization();
		}

		protected override void SubscribeToEvents()
		{
			base.SubscribeToEvents();
		}

		protected override void UnSubscribeToEvents()
		{
			base.UnSubscribeToEvents();
            _autoMappingHelper.UnSubscribeToEvents();
		}

		protected override void HandleCassetteChanged(IConsumable cassette)
		{
			// Returns early for a missing cassette, or one for which ValueInCommon finds nothing
			// shared with the current label type's layout. Only a matching cassette reaches the
			// base handler and the rebuild.
			if (cassette == null || !LabelTypeService.CurrentLabelType.LabelLayout.ValueInCommon(cassette.LabelLayoutType))
			{
				return;
			}

			base.HandleCassetteChanged(cassette);
			if (cassette != null)
			{
				// Layout should rebuild when cassette changes since the widgets can't be off the tape.
				UpdateLabelLayout();
			}
		}

		protected override void MapData()
		{
			// DataMappingService.MapData() only maps the data source. This is an already existing function to new classes,
			// in this case AutoLayoutEditorModel.MapData()
			DataMappingService.MapData(CurrentLabel, DataService.CurrentRow);
			// Second pass through the row overload, which maps again and then copies font settings
			// from imported data into the editor state.
			MapData(DataService.CurrentRow);
		}
        /// <summary>
        /// sets the label with a given row
        /// </summary>
        /// <param name="row">row to set label with</param>
		protected virtual void MapData(DataRow row)
		{
			if (CurrentLabel != null)
			{
				DataMappingService.MapData(CurrentLabel, row);
				if (DataMappingService.IsImportedData)
				{
                    // Auto size stays on only if no text object uses FitMode None. For example,
                    // one ShrinkToFit object and one None object give false.
                    EditorState.FontAutoSize = CurrentLabel.LabelObjects.Where(o => o is TextObject && ((TextObject)o).FitMode == TextFitMode.None).Count() <= 0;
					if (!EditorState.FontAutoSize)
					{
						// Reached only when at least one fixed-size object exists, so Min has
						// input. The smallest point size wins, e.g. 10 and 14 give 10.
						var textObjectsFontSize = CurrentLabel.LabelObjects.Where(o => o is TextObject && ((TextObject)o).FitMode == TextFitMode.None).Min(o => ((TextObject)o).FontSizeInPoints);
						if (EditorState.FontSize != textObjectsFontSize)
						{
							EditorState.FontSize = textObjectsFontSize;
                            // The formatting model is built from FontSize, so it is dropped here
                            // and rebuilt with the new size.
                            EditorState.refreshFormattingModel();
						}
					}
				}
			}
		}

		protected virtual void AutoMap()
		{
            try
            {
                // Data-mapping handling is suspended while the helper rewrites the mapping, and
                // the finally block resumes it even if AutoMap throws.
                SuspendDataMappingHandling();
                _autoMappingHelper.AutoMap();
            }
            finally
            {
                ResumeDataMappingHandling();
            }
		}

		// Update Label with what is currently in EditorState
		protected override void UpdateLabelLayout()
		{
			if (LabelService.CurrentLabel == null)
			{
				return;
			}

			// Order matters: the label is rebuilt first, then auto-mapped against that new
			// structure, and only then filled with the current row.
			LabelService.UpdateLabel();
			AutoMap();
			MapData();
		}

        /// <summary>
        /// Same rebuild as UpdateLabelLayout, but it keeps the existing mapping by skipping
        /// AutoMap.
        /// </summary>
        protected virtual void UpdateLabelLayoutNoAutoMap()
        {
            if (LabelService.CurrentLabel == null)
            {
                return;
            }

            LabelService.UpdateLabel();
            MapData();
        }

		protected virtual void UpdateAutoLayoutLabel()
		{
			if (LabelService.CurrentLabel == null)
			{
				return;
			}

			UpdateByAutoLayout(LabelService.CurrentLabel);
		}

		/// <summary>
		/// Styles every label in the collection and then the current label; nothing happens if
		/// either is null.
		/// </summary>
		protected virtual void UpdateAutoLayoutLabel(ObservableCollection<Label> Labels)
		{
			if ((LabelService.CurrentLabel == null) || (Labels == null))
			{
				return;
			}

			foreach (var label in Labels)
			{
				UpdateByAutoLayout(label);
			}

			UpdateByAutoLayout(LabelService.CurrentLabel);
		}

		private void UpdateByAutoLayout(Label label)
		{
			// Copies editor state onto the label and each of its text objects without rebuilding
			// the layout.
			label.IsOutlined = EditorState.OutlineLabel;

			var layoutObjects = label.LabelObjects.Where(o => o is TextObject);
			foreach (TextObject obj in layoutObjects)
			{
				obj.IsOutlined = EditorState.OutlineObject;
				obj.HorizontalAlignment = TextEditorHelper.getRunTimeHAlignmentFromAlignment(EditorState.HorizontalAlignment);
				obj.VerticalAlignment = TextEditorHelper.getRunTimeVAlignmentFromAlignment(EditorState.VerticalAlignment);
				
                obj.FitMode = EditorState.FontAutoSize ? DLS.Runtime.TextFitMode.ShrinkToFit : DLS.Runtime.TextFitMode.None;
				
				obj.Rotation = TextEditorHelper.getWidgetfromAngle(EditorState.TextRotation);
				obj.ForegroundColor = ConsumableService.CurrentSKU.Colors.ForegroundColor;
                string TextValue = obj.TextData.Text;
                // Only a change from vertical to horizontal edits the text, by removing CRLF
                // pairs: "A\r\nB" becomes "AB". Any other change keeps the text as is.
                if (obj.Verticalized != EditorState.TextVertical)
                {
                    if (obj.Verticalized && !EditorState.TextVertical)
                    {
                        if(obj.TextData.Text.Contains("\r\n"))
                        {
                            TextValue = obj.TextData.Text.Replace("\r\n", "");
                        }
                    }
                    
                    //set Verticalized property
                    obj.Verticalized = EditorState.TextVertical;
                }

                // The colour blends the SKU foreground with its background by ForeColorHueScale,
                // and the font comes from FontInfo, so auto size uses its fixed size of 12.
                obj.StyledText = new StyledText(TextValue, new TextStyle(EditorState.FontInfo, Tools.BlendWithColor(ConsumableService.CurrentSKU.Colors.ForegroundColor, ConsumableService.CurrentSKU.Colors.BackgroundColor, EditorState.ForeColorHueScale), EditorState.ForeColorHueScale), null);
            }
		}
	}
}
