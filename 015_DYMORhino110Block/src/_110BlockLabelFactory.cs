/*
 * Builds the objects of a two-row block label from the editor state. NumberOfBlocks text
 * placeholders are split at NumberOfBlocks / 2 into a top and a bottom row. When Separators is on,
 * vertical lines go between neighbouring blocks and a horizontal line goes between the rows.
 * AddDefaultObjects drives the layout: for each block it asks CalculateBlockSize for the width,
 * CreateSeparator for the running line position and CalculateObjectPosition for the running text
 * position, and each helper takes and returns its own running coordinate. Before the loop,
 * UpdateRotation rewrites the editor's text rotation so the block objects pick up the adjusted
 * angle. Inverted layouts use equal widths and number the blocks in reverse.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Labels;
using DYMO.WPFCommon.HelperClasses;
using System;
using System.Windows;


namespace DYMO.Rhino._110Block
{
    public class _110BlockLabelFactory : AutoLayoutLabelFactory<_110BlockEditorState>
    {
        /// <summary>
        /// Amount taken off the first block of each row for non-inverted types; like the block
        /// sizes, it is converted as inches.
        /// </summary>
        private const int blockSizeDifference = 6;

        #region Identification
        /// <summary>
        /// Used to name separators; it is incremented after each separator is added so each line
        /// gets its own Line_ name.
        /// </summary>
        private int SeparatorCount { get; set; } = 1;
        #endregion

        #region Constructor
        public _110BlockLabelFactory()
        {
        }
        #endregion
       

        #region Overrides

        private TextObject CreateBlockObject(int block, double xAngle)
        {
            // The text is empty; the name set below is what identifies the block.
            StyledText styledText = StyledText("");
            // At 180 degrees the names run backwards: with 12 blocks, block 1 is named Block_12
            // and block 12 is named Block_1.
            var textObject = xAngle == 180.0 ? new TextObject($"Block_{NumberOfBlocks - (block - 1)}", styledText):new TextObject($"Block_{block}", styledText);

            textObject.Rotation = TextEditorHelper.getWidgetfromAngle(EditorState.TextRotation);
            textObject.UseFullFontHeight = false;
            textObject.IsAutoLayout = true;
            textObject.VerticalAlignment = EnumExtensionAlignment.DLSVerticalAlignment(EditorState.VerticalAlignment);
            textObject.HorizontalAlignment = EnumExtensionAlignment.DLSHorizontalAlignment(EditorState.HorizontalAlignment);
            textObject.FitMode = EditorState.FontAutoSize ? TextFitMode.AlwaysFit : TextFitMode.ShrinkToFit;
            textObject.FontStyle = EditorState.FontStyle;
            textObject.FontSizeInPoints = EditorState.FontSize;
            textObject.FontName = RhinoFonts.LabelFontName;
            textObject.Verticalized = EditorState.TextVertical;
            textObject.IsOutlined = EditorState.OutlineObject;
            textObject.ForegroundColor = CurrentSKU.Colors.ForegroundColor;
            var backgroundColor = CurrentSKU.Colors.BackgroundColor;
            // Alpha zero makes the block background fully transparent while keeping the SKU's
            // colour channels.
            backgroundColor.A = 0x00;
            textObject.BackgroundColor = backgroundColor;
            return textObject;
        }
        private void AddSeparator(double x,
                                     double topMargin,
                                     double printableHeight)
        {

            // Both separator helpers return without adding anything when separators are off, so
            // callers invoke them unconditionally.
            if (!EditorState.Separators)
                return;

            ShapeObject separatorObject = new ShapeObject(
                "Line_" + SeparatorCount,
                System.Windows.Media.Colors.Transparent,
                ForegroundColor,
                ShapeType.Line);
            Rect position = new Rect(
                x,
                topMargin,
                Utils.PointsToDip(1),
                printableHeight);
            DieCutLabel.ObjectInfo TabDivider = new DieCutLabel.ObjectInfo(separatorObject, position);
            LabelObjects.Add(TabDivider);
            SeparatorCount++;
        }

        private void AddHorizontalSeparator(double x,
                                     double topMargin,
                                     double printableWidth)
        {
            if (!EditorState.Separators)
                return;
            ShapeObject separatorObject = new ShapeObject(
                "Line_" + SeparatorCount,
                System.Windows.Media.Colors.Transparent,
                ForegroundColor,
                ShapeType.HorizontalLine);
            // Drawn from x across the given width less 1 point, and 1 point tall.
            Rect position = new Rect(
                x,
                topMargin,
                printableWidth - Utils.PointsToDip(1),
                Utils.PointsToDip(1));
            DieCutLabel.ObjectInfo TabDivider = new DieCutLabel.ObjectInfo(separatorObject, position);
            LabelObjects.Add(TabDivider);
            SeparatorCount++;
        }

        private double CalculateBlockSize(int blockId)
        {
            // Non-inverted types make the first block of each row 6 smaller. For Common with 12
            // blocks, blocks 1 and 7 get 32.5 - 6 = 26.5 and the rest get 32.5; Inverted keeps
            // every block at BlockSize.
            return (blockId == 1 || blockId == (EditorState.NumberOfBlocks / 2) + 1) &&
                EditorState.BlockType != EBlockType.Inverted ?
                EditorState.BlockSize - blockSizeDifference : EditorState.BlockSize;
        }

        private double CreateSeparator(int blockId,
                                        double blockSize,
                                        double X,
                                        double topMargin,
                                        double printableWidth)
        {
            // Inverted: X advances one block before the line is placed, so in the first row each
            // line marks a block's left edge. At the second row's first block X jumps to one block
            // width, so from there each line marks the block's right edge. The last block adds no
            // line.
            if (EditorState.BlockType == EBlockType.Inverted)
            {
                if (blockId > 1)
                {
                    X = X + LengthConverters.ToDIPS(blockSize, MeasureUnits.Inches);
                }
                if (blockId.Equals((NumberOfBlocks / 2) + 1))
                {
                    X = LengthConverters.ToDIPS(blockSize, MeasureUnits.Inches);
                }
                if (blockId > 1 && !blockId.Equals(NumberOfBlocks))
                {
                    AddSeparator(X, topMargin, printableWidth / 2);
                }
                return X;
            }

            // Non-inverted: a row's first block places no line and sets X to the end of that
            // shortened block. Every other block places its line at X, its left edge, and then
            // moves X past itself.
            if (blockId == 1 || blockId.Equals((NumberOfBlocks / 2) + 1))
            {
                X = LengthConverters.ToDIPS(CalculateBlockSize(blockId), MeasureUnits.Inches);
            }
            else
            {
                AddSeparator(X, topMargin, printableWidth / 2);
                X = X + LengthConverters.ToDIPS(blockSize, MeasureUnits.Inches);
            }

            return X;
        }

        private double CalculateObjectPosition(int blockId,
                                               double blockSize,
                                               double xObj,
                                               double topMargin,
                                               double printableWidth)
        {
            // Inverted: uses the same stepping as the separators, except that block 1 keeps the
            // incoming value and the second row restarts at 0.
            if (EditorState.BlockType == EBlockType.Inverted)
            {
                if (blockId > 1)
                {
                    xObj = xObj + LengthConverters.ToDIPS(blockSize, MeasureUnits.Inches);
                }
                if (blockId.Equals((NumberOfBlocks / 2) + 1))
                {
                    xObj = 0.0;
                }
                return xObj;
            }

            // A row's first block starts at 0; every other block moves past the previous block's
            // width. With Common, block 2 starts at 26.5 and block 3 at 26.5 + 32.5 = 59, both
            // converted to DIPs.
            if (blockId == 1 || blockId.Equals((NumberOfBlocks / 2) + 1))
                xObj = 0.0;
            else xObj = xObj + LengthConverters.ToDIPS(CalculateBlockSize(blockId - 1), MeasureUnits.Inches);

            return xObj;
        }

        protected override double FontSize
        {
            get { return EditorState.FontSize; }
        }

        protected override FontInfo.Style FontStyle
        {
            get { return EditorState.FontStyle; }
        }

        protected double BlockLength
        {
            get { return EditorState.BlockLength; }
        }

        protected double angleValue
        {
            get { return EditorState.angleValue; }
        }

        protected int NumberOfBlocks
        {
            get { return EditorState.NumberOfBlocks; }
        }

        protected override double LabelLength 
        {
            // Label length in twips, taken from BlockLength treated as inches.
            get { return LengthConverters.ToTWIPS(BlockLength, MeasureUnits.Inches); }
        }

        /// <summary>
        /// Sets the text rotation from the block angle, the current widget rotation and
        /// oldAngleValue. With no recorded angle, an inverted label keeps Vertical and turns
        /// Horizontal into Rotate180; with a recorded angle the two results swap. For an upright
        /// label whose recorded angle is 180, Vertical becomes Rotate180 and Horizontal becomes
        /// Vertical; otherwise Vertical stays and Horizontal becomes Rotate180. Other rotations are
        /// left alone. Every branch sets TextRotation and the formatting model's FontRotation
        /// together.
        /// </summary>
        private void UpdateRotation(double xAngle, WidgetRotation rValue)
        {
            if (xAngle == 180.0 && rValue == WidgetRotation.Vertical)
            {
                if (!EditorState.oldAngleValue.HasValue)
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Vertical);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Vertical;
                }
                else
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Rotate180);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Rotate180;
                }
            }
            else if (xAngle == 180.0 && (int)rValue == (int)TextOrientation.Horizontal)
            {

                if(!EditorState.oldAngleValue.HasValue)
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Rotate180);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Rotate180;
                }
                else
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Vertical);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Vertical;
                }
            }
            else if (xAngle == 0.0 && rValue == WidgetRotation.Vertical)
            {
                if(EditorState.oldAngleValue.HasValue && EditorState.oldAngleValue == 180.0)
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Rotate180);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Rotate180;
                }
                else
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Vertical);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Vertical;
                }
            }
            else if (xAngle == 0.0 && (int)rValue == (int)TextOrientation.Horizontal)
            {
                if(EditorState.oldAngleValue.HasValue && EditorState.oldAngleValue == 180.0)
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Vertical);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Vertical;
                }
                else
                {
                    EditorState.TextRotation = TextEditorHelper.getAngleFromWidge(WidgetRotation.Rotate180);
                    EditorState.textformattingModel.FontRotation = WidgetRotation.Rotate180;
                }
            }
        }
        protected override void AddDefaultObjects(Label label)
        {
            // Works directly on the label's own object list, so clearing and adding here changes
            // the label itself.
            LabelObjects = ((DieCutLabel)label).ObjectInfos;
            // Change events stay off while the objects are rebuilt and are turned back on after
            // the loop.
            label.FireAllChangeEvents = false;
            LabelObjects.Clear();

            // x carries the running separator position, X stays at the start for the horizontal
            // line, and xOject carries the running text position.
            double x = PrintableArea.X;
            double X = PrintableArea.X;
            double topMargin = PrintableArea.Y;
            double angleValue = this.angleValue;
            double printableWidth = PrintableWidth;

            TextObject blockTextObject;
            double xOject = PrintableArea.X;
            // Must run before the loop because CreateBlockObject reads EditorState.TextRotation.
            UpdateRotation(angleValue, EditorState.TextRotation.getWidgetfromAngle());
           
            for (int blockId = 1; blockId <= NumberOfBlocks; blockId++)
            {
                // First block of the second row (block 7 with 12 blocks); this row starts half the
                // printable width below TopMargin.
                if (blockId.Equals((NumberOfBlocks / 2) + 1))
                {
                    topMargin = TopMargin + (printableWidth / 2);
                }

                double blockSize = CalculateBlockSize(blockId);
                x = CreateSeparator(blockId, blockSize, x, topMargin, printableWidth);
                xOject = CalculateObjectPosition(blockId, blockSize, xOject, topMargin, printableWidth);

                blockTextObject = CreateBlockObject(blockId, angleValue);
                // Each text box is the block's width wide, starts 1 point below the row top, and
                // is 1 point shorter than half the printable width.
                Rect position = new Rect(
                    xOject,
                    topMargin + Utils.PointsToDip(1),
                    LengthConverters.ToDIPS(blockSize, MeasureUnits.Inches),
                    printableWidth / 2 - Utils.PointsToDip(1));

                LabelObjects.Add(new DieCutLabel.ObjectInfo(blockTextObject, position));
            }
            label.FireAllChangeEvents = true;
            // topMargin now holds the second row's top, so this line lies between the rows and
            // spans BlockLength.
            AddHorizontalSeparator(X, topMargin, LengthConverters.ToDIPS(BlockLength, MeasureUnits.Inches));
            label.IsOutlined = EditorState.OutlineLabel;
        }
        #endregion
    }
}
