/*
 * Builds a vertical breaker label as a stack of text boxes, one per breaker, from top to bottom.
 * Each box is as tall as the breaker length times that breaker's pole count, and optional
 * one-point separator lines are drawn between the boxes. The label length follows from the same
 * arithmetic over the total pole count. Every read of BreakerList asks the editor state for a new
 * temporary list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Labels;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.Common.Interfaces;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.VerticalBreaker
{
    public class VerticalBreakerLabelFactory : AutoLayoutLabelFactory<VerticalBreakerEditorState>
    {
        /// <summary>
        /// Zero gap means breakers touch, so every gap term in the length and height formulas adds
        /// nothing.
        /// </summary>
        const int BreakerGap = 0;

        public VerticalBreakerLabelFactory()
        {
            OrientationMethod = EOrientationMethod.CustomCracked;
        }

        protected double BreakerLength
        {
            get { return EditorState.BreakerLength; }
        }

        protected double BreakerHeightInches
        {
            get { return EditorState.GetBreakerLength(MeasureUnits.Inches); }
        }

        protected BreakerList BreakerList
        {
            // A new temporary list is created on each access, so reading this inside a loop
            // rebuilds it every time.
            get { return EditorState.CreateTemporaryBreakerList(); }
        }

        protected double BreakerNumber
        {
            get
            {
                BreakerList list = BreakerList;

                // This counts poles rather than breakers. For example, four single-pole breakers
                // plus one three-pole breaker give 7.
                return list.Sum(breaker => breaker.NumberOfPoles);
            }
        }

        protected override double LabelLength
        {
            get
            {
                // With the one-inch default of 1440 TWIPS and 7 poles, the length is 1440 * 7 + 0
                // * 6 = 10080 TWIPS.
                double labelLength = BreakerLength * BreakerNumber + BreakerGap * (BreakerNumber - 1);

                return labelLength;
            }
        }

        protected override double FontSize
        {
            get { return EditorState.FontSize; }
        }

        protected override FontInfo.Style FontStyle
        {
            get { return EditorState.FontStyle; }
        }

        /// <summary>
        /// Does nothing unless separators are enabled. The line is one point thick, starts at the
        /// given x (passed as topMargin), and is one point narrower than the printable width.
        /// SeparatorCount keeps each line's name unique.
        /// </summary>
        private void AddSeparator(double Y, double topMargin, double printableWidth)
        {
            if (EditorState.Separators)
            {
                ShapeObject separartor = new ShapeObject(String.Format("Line_{0}", SeparatorCount), Colors.Transparent,
                    ForegroundColor, ShapeType.Line);

                Rect separatorRect = new Rect(topMargin, Y, printableWidth - Utils.PointsToDip(1),
                                              Utils.PointsToDip(1));

                DieCutLabel.ObjectInfo separatorLabelinfo = new DieCutLabel.ObjectInfo(separartor, separatorRect);

                LabelObjects.Add(separatorLabelinfo);

                SeparatorCount++;
            }
        }

        /// <summary>
        /// Clears and rebuilds all label objects with change events suppressed until the last
        /// breaker is reached. For each breaker it adds a separator at that breaker's top, then its
        /// text box. A closing separator follows the last breaker.
        /// </summary>
        protected override void AddDefaultObjects(Label label)
        {
            SeparatorCount = 0;

            LabelObjects = (label as DieCutLabel).ObjectInfos;

            label.FireAllChangeEvents = false;

            LabelObjects.Clear();

            double yCoordinate = 0;
            double xCoordinate = TopMargin;
            double printableWidth = PrintableWidth;

            BreakerList breakerList = BreakerList;
            // WPF uses 96 DIPs per inch, so a one-inch pole is 96 DIPs tall.
            double defaultBreakerHeight = LengthConverters.ToDIPS(BreakerHeightInches, MeasureUnits.Inches);

            for (int i = 0; i < breakerList.Count; i++)
            {
                BreakerDescriptor breaker = breakerList[i];

                // A two-pole breaker at one inch per pole gets 96 * 2 = 192 DIPs.
                double currentBreakerHeight = defaultBreakerHeight * breaker.NumberOfPoles + BreakerGap * (breaker.NumberOfPoles - 1);

                StyledText styledText = StyledText("");

                TextObject cElement = new TextObject(String.Format("Breaker_{0}", breaker.BreakerNumber), styledText)
                {
                    IsAutoLayout = true,
                    UseFullFontHeight = false,
                    VerticalAlignment = EditorState.VerticalAlignment.DLSVerticalAlignment(),
                    HorizontalAlignment = EditorState.HorizontalAlignment.DLSHorizontalAlignment(),
                    FitMode = (EditorState.FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None),
                    FontStyle = EditorState.FontStyle,
                    FontSizeInPoints = EditorState.FontSize,
                    FontName = RhinoFonts.LabelFontName,
                    Rotation = EditorState.TextRotation.getWidgetfromAngle(),
                    Verticalized = EditorState.TextVertical,
                    ForegroundColor = CurrentSKU.Colors.ForegroundColor,
                    IsOutlined = EditorState.OutlineObject
                };

                Color backgroundColor = CurrentSKU.Colors.BackgroundColor;
                // Setting alpha to zero makes the background fully transparent while keeping the
                // SKU's colour channels.
                backgroundColor.A = (Byte)0;

                cElement.BackgroundColor = backgroundColor;

                // The box starts one point below its top edge. Inner boxes lose one point of
                // height, and the last box loses two so it ends above the closing separator.
                double adjustFactor = i < (breakerList.Count - 1) ? Utils.PointsToDip(1) : Utils.PointsToDip(2);
                Rect cWindow = new Rect(xCoordinate, yCoordinate + Utils.PointsToDip(1), printableWidth, currentBreakerHeight - adjustFactor);
                DieCutLabel.ObjectInfo cElementInfo = new DieCutLabel.ObjectInfo(cElement, cWindow);

                AddSeparator(yCoordinate, xCoordinate, printableWidth);

                yCoordinate += currentBreakerHeight + BreakerGap;

                // Without separators, events are switched back on before the final text box is
                // added.
                if (!EditorState.Separators && BreakerList.Count == i + 1)
                {
                    label.FireAllChangeEvents = true;
                }

                LabelObjects.Add(cElementInfo);

                // On the last breaker, events are re-enabled. The closing separator is then placed
                // one point above the stack's bottom so it stays inside the label.
                if (BreakerList.Count == i + 1)
                {
                    label.FireAllChangeEvents = true;

                    AddSeparator(yCoordinate - Utils.PointsToDip(1), xCoordinate, printableWidth);
                }            

                label.IsOutlined = EditorState.OutlineLabel;
            }
        }

        private int SeparatorCount { get; set; }
    }
}
