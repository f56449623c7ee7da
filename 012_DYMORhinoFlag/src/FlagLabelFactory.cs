/*
 * Builds the printed label for a flag layout and keeps it current. PrintableArea limits printing
 * to one flag past the cable gap; AddDefaultObjects puts a dashed centre line at index 0 and has
 * FlagObjectCopiers mirror the first object; Update rescales every object when the flag length or
 * tape width changes and recolours outlines and text to the current SKU. _previousCenterGap
 * carries the cable gap between calls so Update can compare the stored paper against the new size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Flag
{
	/// <summary>
	/// Provides the common functionality for generating the print preview in the label cassete.
	/// </summary>
	public class FlagLabelFactory : ObjectLayoutLabelFactory
	{
		protected FlagEditorState FlagEditorState
		{
			get
			{
				return EditorState as FlagEditorState;
			}
		}

		protected double LeftFlagLengthDIPS
		{
			get
			{
				return FlagEditorState.LeftFlagLengthDIPS;
			}
		}

		protected double CableCircumferenceDIPS
		{
			get
			{
				return FlagEditorState.CableCircumferenceDIPS;
			}
		}

		protected double NoMarginsFlagLengthDIPS
		{
			get
			{
				return FlagEditorState.NoMarginsFlagLengthDIPS;
			}
		}

		public override Rect PrintableArea
		{
			get
			{
				Rect _printableArea = base.PrintableArea;

				double tempValue = this.FlagEditorState.NoMarginsFlagLengthDIPS;
				if (tempValue < 0)
				{
					tempValue = 0;
				}
				// Example: a margin-free flag of 100 DIPS and a cable gap of 110 DIPS give an area
				// starting at 210 and 100 wide.
				_printableArea.X = tempValue + FlagEditorState.CenterCableGapLengthDIPS;
				_printableArea.Width = tempValue;

				return _printableArea;
			}
		}

		protected override void AddDefaultObjects(Label label)
		{
			base.AddDefaultObjects(label);

			_previousCenterGap = 0;
			DieCutLabel dieCutLabel = (DieCutLabel)label;
			// Read before the centre line is inserted, so this is the first object the base added.
			DieCutLabel.ObjectInfo objInfo = dieCutLabel.ObjectInfos.First();

			ShapeObject centerLine = new ShapeObject("CenterLine", Colors.Transparent,
				CurrentSKU.Colors.ForegroundColor, ShapeType.Line);
			centerLine.DashPenPattern = ShapeStrokeDashPattern.Dash;

			Rect centerLineBounds = new Rect();
			centerLineBounds.Y = this.PrintableArea.Y;
			centerLineBounds.Height = this.PrintableArea.Height;
			centerLineBounds.Width = 2;
			// Centred on the cable: the left flag length plus half the circumference. Index 0 is
			// the slot the arrange strategy leaves out when it splits the halves.
			centerLineBounds.X = LeftFlagLengthDIPS +
				CableCircumferenceDIPS / 2;
			((DieCutObjectInfoCollection)dieCutLabel.ObjectInfos).Insert(0, new DieCutLabel.ObjectInfo(centerLine, centerLineBounds));

			//Let the FlagObjectCopiers handle the mirroring of the objects
			FlagObjectCopiers.
				CreateMirroredObject(dieCutLabel, objInfo, FlagEditorState, PrintableArea);

			// Stored so the first Update compares against the gap the objects were laid out with.
			_previousCenterGap = FlagEditorState.CenterCableGapLengthDIPS;
		}
		private double _previousCenterGap;

		public override void Update(Label label)
		{
			DieCutLabel dieCutLabel = (DieCutLabel)label;

			// Zero means no gap is recorded yet or the last call bailed out, so the current gap is
			// taken.
			if (_previousCenterGap == 0)
			{
				_previousCenterGap = FlagEditorState.CenterCableGapLengthDIPS;
			}

			// If the gap exceeds either the current or the stored printable height, nothing is
			// changed and the stored gap is cleared, so the next call starts afresh.
			if (PrintableSize.Height - FlagEditorState.CenterCableGapLengthDIPS < 0 ||
				dieCutLabel.LabelInfo.CustomPaperInfo.PrintableSize.Height - _previousCenterGap < 0)
			{
				_previousCenterGap = 0;
				return;
			}

			double paperPrintableWidth = dieCutLabel.LabelInfo.CustomPaperInfo.PrintableSize.Width;
			// Half of the stored paper's length after removing the old gap: one flag of the layout
			// the objects were placed on.
			double paperPrintableHeight = (dieCutLabel.LabelInfo.CustomPaperInfo.PrintableSize.Height - _previousCenterGap) / 2.0;

			Point paperPrintableOrigin = dieCutLabel.LabelInfo.CustomPaperInfo.PrintableOrigin;
			double currentPrintableHeight = (PrintableSize.Height - FlagEditorState.CenterCableGapLengthDIPS) / 2.0;

			double currentPrintableWidth = this.PrintableSize.Width;

			double labelMaxAbsoluteX = 0;
			if (dieCutLabel.ObjectInfos.Count() > 0)
			{
				labelMaxAbsoluteX =
					(from obj in dieCutLabel.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>() select obj.Bounds.Right).
					   Max();

				double labelMaxAbsoluteY =
					(from obj in dieCutLabel.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>() select obj.Bounds.Bottom).
					   Max();
			}

			// Rescales when the flag grew, when it is shorter than the rightmost object edge, or
			// when the tape width changed.
			if (currentPrintableHeight > paperPrintableHeight || currentPrintableHeight < labelMaxAbsoluteX ||
			   currentPrintableWidth != paperPrintableWidth)
			{
				{
					// Change events stay off while the collection is rebuilt from clones and are
					// switched back on afterwards.
					dieCutLabel.FireAllChangeEvents = false;
					DieCutObjectInfoCollection DieCutObjectInfoCollection = new DieCutObjectInfoCollection();

					// Object X runs along the printable height and Y along the width, so X uses
					// the height factor and the origin's components are swapped. Example: an old
					// flag of 200 and a new one of 150 give 0.75, moving an object 40 from the
					// origin to 30.
					double heightStretchFactor = currentPrintableHeight / paperPrintableHeight;
					double widthStretchFactor = currentPrintableWidth / paperPrintableWidth;

					foreach (DieCutLabel.ObjectInfo labelObjectInfo in dieCutLabel.ObjectInfos)
					{
						Point objectLocation = new Point(labelObjectInfo.Bounds.X - paperPrintableOrigin.Y, labelObjectInfo.Bounds.Y - paperPrintableOrigin.X);

						double x = objectLocation.X * heightStretchFactor;
						double y = objectLocation.Y * widthStretchFactor;

						Rect newObjLocation = new Rect(PrintOrigin.Y + x, PrintOrigin.X + y, labelObjectInfo.Bounds.Width * heightStretchFactor, labelObjectInfo.Bounds.Height * widthStretchFactor);

						{
							DieCutLabel.ObjectInfo objInfo =
								new DieCutLabel.ObjectInfo
								(labelObjectInfo.LabelObject.Clone() as LabelObject,
								newObjLocation);

							DieCutObjectInfoCollection.Add(objInfo);
						}
					}

					dieCutLabel.ObjectInfoCollection.Clear();

					foreach (DieCutLabel.ObjectInfo o in DieCutObjectInfoCollection)
					{
						dieCutLabel.ObjectInfoCollection.Add(o);
					}
					dieCutLabel.FireAllChangeEvents = true;
				}
			}

			((DieCutLabel)label).LabelInfo = LabelInfo as DieCutLabelInfo;

			foreach (LabelObject labelObject in label.LabelObjects)
			{
				// Any outline whose RGB matches neither SKU colour is reset to the foreground.
				if (!HasSameRgb(labelObject.OutlineColor, CurrentSKU.Colors.ForegroundColor) &&
					!HasSameRgb(labelObject.OutlineColor, CurrentSKU.Colors.BackgroundColor))
				{
					labelObject.OutlineColor = CurrentSKU.Colors.ForegroundColor;
				}

				if (labelObject is TextObject)
				{
					((TextObject)labelObject).DefaultTextStyleOverride = new TextStyle(
						((TextObject)labelObject).DefaultTextStyle.FontInfo,
						CurrentSKU.Colors.ForegroundColor);
				}
			}

			// Recorded for the next Update's paper comparison.
			_previousCenterGap = FlagEditorState.CenterCableGapLengthDIPS;
		}

		private static bool HasSameRgb(Color first, Color second)
		{
			// Alpha is left out, so a transparent colour matches an opaque one with the same RGB.
			return first.R == second.R && first.G == second.G && first.B == second.B;
		}
	}
}
