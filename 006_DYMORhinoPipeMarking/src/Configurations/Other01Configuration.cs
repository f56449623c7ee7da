/*
 * Builds the Other01 pipe label: text framed by two horizontal rules, bounded by vertical lines,
 * with outline arrows placed according to flow direction. All line thicknesses derive from the
 * cassette width. UpdateLabel builds every cell first, then clears the root and adds the cells in
 * the order chosen for Right, Left or any other direction. Outline arrows and image coloring come
 * from the AdditionalConfiguration base, and GetLineWidth converts a label width to a line
 * thickness in DIPs.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using DYMO.Common;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    [Export(typeof(IPipeMarkingConfiguration))]
    public class Other01Configuration : AdditionalConfiguration
    {
        #region Properties

        public override EPipeConfiguration Type
        {
            get
            {
                return EPipeConfiguration.Other01;
            }
        }

        public override string ImageSource
        {
            get
            {
                return "pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/Other01_Right.png";
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns without changing the label unless the consumable is an IDZConsumable; the cast
        /// value supplies the cassette width, label width and image coloring.
        /// </summary>
        public override void UpdateLabel(ContinuousLabel label, TextObject textObj, EFlowDirection flowDirection, double pipeDiameter, IConsumable currentSku)
        {
            var sku = currentSku as IDZConsumable;
            if (sku == null)
            {
                return;
            }
            label.PaperOrientation = this.PaperOrientation;

            // The thickness is the cassette width converted out of twips in metric units, times
            // 0.025 and 72. For example, a converted width of 12 gives 12 × 0.025 × 72 = 21.6. The
            // same value sets each line cell's length and its drawn line width.
            double lineWidth = LengthConverters.FromTWIPS(sku.CassetteWidth, MeasureUnits.Metric) * 0.025 * 72;

            var rightCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.FixedSize, lineWidth, new ShapeObject("shape0", Colors.Transparent, currentSku.Colors.ForegroundColor, ShapeType.VerticalLine)
                                                                                            {
                                                                                                LineWidth = lineWidth,
                                                                                                LineAlignment = ImageAlignment.Left
                                                                                            });

            // Vertical container that fills its parent and stacks a horizontal rule, the text, and
            // a second rule, in that order.
            var flowCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Vertical,
                CellLayoutManager.LengthMode.PercentOfParent, 1, null);
            var lineCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Vertical,
                CellLayoutManager.LengthMode.FixedSize, lineWidth, new ShapeObject("shape1", Colors.Transparent, currentSku.Colors.ForegroundColor, ShapeType.HorizontalLine)
                {
                    LineWidth = lineWidth,
                    LineAlignment = ImageAlignment.Left
                });
            flowCell.Subcells.Add(lineCell);
            var textCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Vertical,
                CellLayoutManager.LengthMode.PercentOfParent, 1, textObj);
            flowCell.Subcells.Add(textCell);
            var topCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Vertical,
                CellLayoutManager.LengthMode.FixedSize, lineWidth, new ShapeObject("shape1", Colors.Transparent, currentSku.Colors.ForegroundColor, ShapeType.HorizontalLine)
                {
                    LineWidth = lineWidth,
                    LineAlignment = ImageAlignment.Bottom
                });
            flowCell.Subcells.Add(topCell);

            // Second vertical line with the same thickness as the first, aligned to the bottom.
            var leftCell =  new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.FixedSize, lineWidth, new ShapeObject("shape0", Colors.Transparent, currentSku.Colors.ForegroundColor, ShapeType.VerticalLine)
                                                                                            {
                                                                                                LineWidth = lineWidth,
                                                                                                LineAlignment = ImageAlignment.Bottom
                                                                                            });

            // This outline arrow is rotated 180 degrees and the one built next is unrotated. Both
            // sit in AutoSize cells, so each cell takes the arrow's own size.
            var arrowObj = new ImageObject("flow", GetOutlineArrow(sku.LabelWidth));
            arrowObj.Rotation = WidgetRotation.Rotate180;
            var arrowImage = arrowObj;
            SetImageColors(arrowImage, sku);
            var bottomCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.AutoSize, 0, arrowImage);

            var topObj = new ImageObject("flow", GetOutlineArrow(sku.LabelWidth));
            topObj.Rotation = WidgetRotation.Rotate0;
            var topImage = topObj;
            SetImageColors(topImage, sku);
            var leftCellTop = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.AutoSize, 0, topImage);

            label.RootCell.LengthMode = CellLayoutManager.LengthMode.AutoSize;
            label.RootCell.SubcellsOrientation = CellLayoutManager.Orientation.Horizontal;
            // Clearing first means a second call replaces the layout instead of adding to it.
            label.RootCell.Subcells.Clear();
            // Right gives vertical line, framed text, vertical line, then the unrotated arrow.
            // Left gives the rotated arrow, vertical line, framed text, vertical line. Any other
            // value, such as Both, puts the rotated arrow first and the unrotated arrow last
            // around the same three cells.
            if (flowDirection == EFlowDirection.Right)
            {
                label.RootCell.Subcells.Add(rightCell);
                label.RootCell.Subcells.Add(flowCell);
                label.RootCell.Subcells.Add(leftCell);
                label.RootCell.Subcells.Add(leftCellTop);
            }
            else if (flowDirection == EFlowDirection.Left)
            {
                label.RootCell.Subcells.Add(bottomCell);
                label.RootCell.Subcells.Add(rightCell);
                label.RootCell.Subcells.Add(flowCell);
                label.RootCell.Subcells.Add(leftCell);
            }
            else
            {
                label.RootCell.Subcells.Add(bottomCell);
                label.RootCell.Subcells.Add(rightCell);
                label.RootCell.Subcells.Add(flowCell);
                label.RootCell.Subcells.Add(leftCell);
                label.RootCell.Subcells.Add(leftCellTop);
            }
        }

        /// <summary>
        /// Picks a point multiplier from the label width and converts it to DIPs with 96 / 72. For
        /// example, Two gives 2 × 96 / 72 ≈ 2.67. Any width whose enum value is at or below One
        /// gets 1, and a value that matches no branch returns 0.
        /// </summary>
        private double GetLineWidth(ELabelWidth labelWidth)
        {
            double multiplier = 0;
            if (labelWidth <= ELabelWidth.One)
            {
                multiplier = 1;
            }
            else if (labelWidth == ELabelWidth.OneAndAHalf)
            {
                multiplier = 1.5;
            }
            else if (labelWidth == ELabelWidth.Two)
            {
                multiplier = 2;
            }
            else if (labelWidth == ELabelWidth.Printable98mm)
            {
                multiplier = 3;
            }
            else if (labelWidth == ELabelWidth.Printable194mm)
            {
                multiplier = 4;
            }
            return multiplier * 96 / 72;
        }
        #endregion
    }
}
