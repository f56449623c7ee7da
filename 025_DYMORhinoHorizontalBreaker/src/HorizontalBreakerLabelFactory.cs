/*
 * Builds the printable objects of a horizontal breaker label: one empty auto-layout text box per
 * breaker, placed left to right along the label length, with optional one-point vertical separator
 * lines. Each box is the configured breaker width times that breaker's pole count wide, and the
 * label length is the breaker length times the summed pole count. AddDefaultObjects clears and
 * refills the label's object collection while change events are muted until the final breaker.
 */
namespace DYMO.Rhino.HorizontalBreaker
{
    using DYMO.Common;
    using DYMO.DLS.Runtime;
    using DYMO.Rhino.Common;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using DYMO.Rhino.Common.Labels;
    using DYMO.Rhino.Common.Misc;
    using DYMO.WPFCommon.Controls;
    using DYMO.WPFCommon.HelperClasses;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    
    // Horizontal Breaker labels layout
    // -------------------------------------------
    // : Top margin, + bottom margin
    // <>: Breaker items, fixed margin between each breaker items
    // |xxxxxxxxxxxxxxxxxxxxxx...xxxxxxxxxxxxxxxxxxxxxx|
    // :               <X>  ...   <X>               :
    // :               <X>  ...   <X>               :
    // |xxxxxxxxxxxxxxxxxxxxxx...xxxxxxxxxxxxxxxxxxxxxx|
    // -------------------------------------------
    public class HorizontalBreakerLabelFactory : AutoLayoutLabelFactory<HorizontalBreakerEditorState>
    {
        private const int BreakerGap = 0;

        // Properties
        protected double BreakerLength => this.EditorState.BreakerLength;

        protected double BreakerWidthInches => this.EditorState.GetBreakerLength(MeasureUnits.Inches);

        /// <summary>
        /// Read anew through CreateTemporaryBreakerList on every access; AddDefaultObjects takes
        /// one copy into a local before its loop.
        /// </summary>
        protected BreakerList BreakerList => this.EditorState.CreateTemporaryBreakerList();

        /// <summary>
        /// Sums pole counts, not breakers, and may be fractional: breakers with 1, 2 and 0.5 poles
        /// give 3.5.
        /// </summary>
        protected double BreakerNumber => this.BreakerList.Sum(breaker => breaker.NumberOfPoles);

        protected override double LabelLength
        {
            get
            {
                // With BreakerGap at 0 the gap term drops out, so five single-pole breakers of
                // length 990 give 4950.
                var labelLength =
                    (this.BreakerLength * this.BreakerNumber)
                    + (BreakerGap * (this.BreakerNumber - 1));
                return labelLength;
            }
        }

        protected override double FontSize => this.EditorState.FontSize;

        protected override FontInfo.Style FontStyle => this.EditorState.FontStyle;

        /// <summary>
        /// Counts the separators added during one rebuild, so each line gets a distinct name
        /// (Line_0, Line_1, ...); it is reset at the start of AddDefaultObjects.
        /// </summary>
        private int SeparatorCount { get; set; }


        private void AddSeparator(double X, double topMargin, double printableWidth)
        {
            if (this.EditorState.Separators)
            {
                var shapeObject = new ShapeObject(
                    $"Line_{this.SeparatorCount}",
                    Colors.Transparent,
                    this.ForegroundColor,
                    ShapeType.Line);

                // Callers pass the top margin as X and the horizontal offset as topMargin. The
                // rect therefore sits at left = offset, top = margin, one point wide and one point
                // shorter than the printable width.
                var labelRect = new Rect(
                    topMargin,
                    X,
                    Utils.PointsToDip(1),
                    printableWidth - Utils.PointsToDip(1));

                var objectInfo = new DieCutLabel.ObjectInfo(shapeObject, labelRect);

                this.LabelObjects.Add(objectInfo);

                this.SeparatorCount += 1;
            }
        }

        protected override void AddDefaultObjects(Label label)
        {
            label.FireAllChangeEvents = false;
            this.SeparatorCount = 0;
            // Clearing the collection keeps a rebuild from stacking new objects on the old ones; a
            // label that is not a DieCutLabel gives null from the as cast and fails on
            // ObjectInfos.
            this.LabelObjects = (DieCutObjectInfoCollection)((label as DieCutLabel).ObjectInfos);
            this.LabelObjects.Clear();

            var startX = 0.0;
            var topMargin = this.TopMargin;
            var dimension = this.PrintableWidth;

            // Despite the name, the result is in DIPs: a 1 inch breaker becomes 96 DIPs, so a
            // 2-pole breaker of that width spans 192.
            var breakerWidthInches = DYMO.Common.LengthConverters.ToDIPS(this.BreakerWidthInches, DYMO.Common.MeasureUnits.Inches);

            var breakerList = this.BreakerList;
            for (int index = 0; index < breakerList.Count; index++)
            {
                var breaker = breakerList[index];
                
                var breakerLength = (breakerWidthInches * breaker.NumberOfPoles) + (BreakerGap * (breaker.NumberOfPoles - 1));

                // Create styled text to display.
                var styledText = this.StyledText("");

                // Create object and configure it.
                var breakerObject = new TextObject($"Breaker_{breaker.BreakerNumber}", styledText);

                breakerObject.IsAutoLayout = true;
                breakerObject.UseFullFontHeight = false;
                breakerObject.VerticalAlignment = this.EditorState.VerticalAlignment.DLSVerticalAlignment();
                breakerObject.HorizontalAlignment = this.EditorState.HorizontalAlignment.DLSHorizontalAlignment();
                breakerObject.FitMode = this.EditorState.FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None;
                breakerObject.FontStyle = this.EditorState.FontStyle;
                breakerObject.FontSizeInPoints = this.EditorState.FontSize;
                breakerObject.FontName = RhinoFonts.LabelFontName;
                breakerObject.Rotation = TextEditorHelper.getWidgetfromAngle(this.EditorState.TextRotation);
                breakerObject.Verticalized = this.EditorState.TextVertical;
                breakerObject.ForegroundColor = this.CurrentSKU.Colors.ForegroundColor;
                breakerObject.IsOutlined = this.EditorState.OutlineObject;

                var breakerObjectBackgroundColor = this.CurrentSKU.Colors.BackgroundColor;
                breakerObjectBackgroundColor.A = 0;
                breakerObject.BackgroundColor = breakerObjectBackgroundColor;

                // Starting one point right of startX and one point narrower keeps the box clear of
                // the separator drawn at startX.
                var objectRect = new Rect(
                    startX + Utils.PointsToDip(1),
                    topMargin,
                    breakerLength - Utils.PointsToDip(1),
                    dimension);

                var objectInfo = new DieCutLabel.ObjectInfo(breakerObject, objectRect);

                this.AddSeparator(topMargin, startX, dimension);

                startX += breakerLength + BreakerGap;

                if (!this.EditorState.Separators && this.BreakerList.Count == (index + 1))
                {
                    label.FireAllChangeEvents = true;
                }

                this.LabelObjects.Add(objectInfo);

                // On the last breaker, events are switched back on before the final text object
                // and the closing separator are added, so these additions raise change events.
                if (this.BreakerList.Count == (index + 1))
                {
                    label.FireAllChangeEvents = true;

                    // include an extra separator
                    // this way when trying to print multiple items; when separator is not part of the label there is
                    // a gap between the labels
                    this.AddSeparator(topMargin, startX - Utils.PointsToDip(1), dimension);
                }

                // Set only inside the loop, so an empty breaker list leaves the label's outline
                // setting untouched.
                label.IsOutlined = this.EditorState.OutlineLabel;
            }

            // Restores events also when the breaker list is empty and the loop never runs.
            label.FireAllChangeEvents = true;
        }
    }
}
