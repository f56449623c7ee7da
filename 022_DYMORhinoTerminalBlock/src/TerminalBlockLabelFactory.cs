/*
 * Builds the label's object list from the editor state: one empty, auto-laid-out text field per
 * block and, when separators are on, a thin line at each block's leading edge plus a closing line
 * after the last block. Blocks run along X in portrait and along Y in landscape, each advanced by
 * the block size converted from twips to DIPs. Update sets the orientation, rebuilds the objects,
 * then hands the label to the base class. Change events are muted while the list is rebuilt and
 * turned back on for the final object added.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Labels;
using DYMO.WPFCommon.HelperClasses;
using System.Windows;
using System.Windows.Media;
using DieCutObjectInfoCollection = DYMO.DLS.Runtime.DieCutObjectInfoCollection;

#nullable disable

namespace DYMO.Rhino.TerminalBlock
{
    public class TerminalBlockLabelFactory : AutoLayoutLabelFactory<TerminalBlockEditorState>
    {
        /// <summary>
        /// Suffix for separator names; it is never reset, so line names keep counting up across
        /// rebuilds by the same factory.
        /// </summary>
        private int _separatorCount = 0;

        public int NumberOfBlocks => EditorState.NumberOfBlocks;
        public double BlockSize => EditorState.TerminalBlockSize;
        protected override double FontSize => 10.0;
        protected override FontInfo.Style FontStyle => FontInfo.Style.Regular;
        /// <summary>
        /// Equals GroupDistance in twips, since BlockSize is that value divided by the count.
        /// </summary>
        protected override double LabelLength => NumberOfBlocks * BlockSize;

        protected override void AddDefaultObjects(Label label)
        {
            LabelObjects = ((DieCutLabel)label).ObjectInfos;
            // Muted so that clearing and refilling the list does not raise a change per object;
            // only the last object added goes in with events on.
            label.FireAllChangeEvents = false;
            LabelObjects.Clear();
            label.IsOutlined = EditorState.OutlineLabel;

            var currentStartLocation = 0.0;
            var topMargin = TopMargin;
            // In both orientations, the cross-axis extent of every block and separator comes from
            // PrintableWidth.
            var printableHeight = PrintableWidth;

            for (int index = 0; index < NumberOfBlocks; index++)
            {
                var newTextObject = CreateBlockObject(index + 1);

                // Each block starts one point past its step start, clearing the 1-pt separator
                // there, and ends at the next step start. The last block is one point shorter, so
                // it stops where the closing separator begins, since that line is drawn from the
                // end minus one point.
                var padding = index < NumberOfBlocks - 1 ? Utils.PointsToDip(1) : Utils.PointsToDip(2);

                var objRect = EditorState.Orientation == PaperOrientation.Portrait ?
                    new Rect(currentStartLocation + Utils.PointsToDip(1), topMargin,
                        LengthConverters.TwipsToDips(BlockSize) - padding, printableHeight) :
                    new Rect(topMargin, currentStartLocation + Utils.PointsToDip(1), printableHeight,
                        LengthConverters.TwipsToDips(BlockSize) - padding);

                var newInfo = new DieCutLabel.ObjectInfo(newTextObject, objRect);
                if (EditorState.Separators) AddSeparator(currentStartLocation, topMargin, printableHeight);
                // Without separators, this block is the final object, so events are turned on
                // before it is added.
                if (index == NumberOfBlocks - 1 && !EditorState.Separators) label.FireAllChangeEvents = true;
                LabelObjects.Add(newInfo);

                currentStartLocation += LengthConverters.TwipsToDips(BlockSize);
            }

            label.FireAllChangeEvents = false;

            // add a last line
            if (EditorState.Separators)
            {
                label.FireAllChangeEvents = true;
                AddSeparator(currentStartLocation - Utils.PointsToDip(1), topMargin, printableHeight);
            }
            label.FireAllChangeEvents = true;
        }

        public override void Update(Label label)
        {
            label.PaperOrientation = EditorState.Orientation;
            AddDefaultObjects(label);
            base.Update(label);
        }

        private TextObject CreateBlockObject(int block)
        {
            const string textContent = "";
            var styledText = StyledText(textContent);
            var originalObject =
                new TextObject($"Block_{block}", styledText)
                {
                    IsAutoLayout = true,
                    UseFullFontHeight = false,
                    VerticalAlignment = EditorState.VerticalAlignment.DLSVerticalAlignment(),
                    HorizontalAlignment = EditorState.HorizontalAlignment.DLSHorizontalAlignment(),
                    FitMode = EditorState.FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None,
                    FontStyle = EditorState.FontStyle,
                    FontSizeInPoints = EditorState.FontSize,
                    FontName = RhinoFonts.LabelFontName,
                    Rotation = TextEditorHelper.getWidgetfromAngle(EditorState.TextRotation),
                    Verticalized = EditorState.TextVertical,
                    IsOutlined = EditorState.OutlineObject,
                    ForegroundColor = CurrentSKU.Colors.ForegroundColor
                };
            var backgroundColor = CurrentSKU.Colors.BackgroundColor;
            // Color is a struct, so this edits a copy: the SKU's colour keeps its alpha while the
            // field's background becomes fully transparent.
            backgroundColor.A = 0;
            originalObject.BackgroundColor = backgroundColor;
            return originalObject;
        }

        private void AddSeparator(double location, double topMargin, double printableHeight)
        {
            var shapeType = ShapeType.LandscapeLine;
            // One point wide at the given location and one point shorter than the cross extent;
            // landscape swaps the two axes.
            var rect = new Rect(location, topMargin,
                Utils.PointsToDip(1), printableHeight - Utils.PointsToDip(1));
            if (EditorState.Orientation == PaperOrientation.Landscape)
            {
                shapeType = ShapeType.PortraitLine;
                rect = new Rect(topMargin, location,
                    printableHeight - Utils.PointsToDip(1), Utils.PointsToDip(1));
            }

            var newInfo =
                new DieCutLabel.ObjectInfo(
                    new ShapeObject($"Line_{_separatorCount}", Colors.Transparent, ForegroundColor,
                        shapeType), rect);
            LabelObjects.Add(newInfo);
            _separatorCount++;
        }
    }
}
