/*
 * Builds the distribution-panel label body from the editor state. AddDefaultObjects lays out one
 * numbered text object per connector, side by side, each one center-to-center spacing wide.
 * Optional one-point vertical separator lines go before each port and after the last one. The
 * label length is the spacing times the connector count, which matches the state's group distance.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Labels;
using Utils = DYMO.DLS.Runtime.Utils;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common;
using System.Windows.Media;
using System.Windows;
using DYMO.Common;

namespace DYMO.Rhino.DistributionPanel
{
    public class DistPanelLabelFactory : AutoLayoutLabelFactory<DistPanelEditorState>
    {
        public DistPanelLabelFactory()
        {
            this.SeparatorCount = 1;
        }
        protected double C2CInches => this.EditorState.GetCenterToCenterDistance(MeasureUnits.Inches);
        protected double CenterToCenterDistance => this.EditorState.CenterToCenterDistance;
        protected int NumberOfConnectors => this.EditorState.NumberOfConnectors;

        protected override double FontSize => this.EditorState.FontSize;
        protected override FontInfo.Style FontStyle => this.EditorState.FontStyle;

        protected override double LabelLength => this.CenterToCenterDistance * this.NumberOfConnectors;
        /// <summary>
        /// Numbers the separator names Line_1, Line_2 and so on. It starts at 1 and is not reset
        /// when the label is rebuilt, so later builds continue the sequence.
        /// </summary>
        private int SeparatorCount { get; set; }

        private void AddSeparator(double X, double topMargin, double printableHeight)
        {
            // Adds nothing when separators are turned off, which also leaves the name counter
            // unchanged.
            if (this.EditorState.Separators)
            {
                // The line is one point wide and one point shorter than the printable height,
                // starting at the top margin.
                var so = new ShapeObject(string.Format("Line_{0}", this.SeparatorCount), Colors.Transparent, ForegroundColor, ShapeType.Line);
                var Bounds = new Rect(X, topMargin,
                                        Utils.PointsToDip(1),
                                        printableHeight - Utils.PointsToDip(1));
                var so_oi = new DieCutLabel.ObjectInfo(so, Bounds);
                this.LabelObjects.Add(so_oi);
                this.SeparatorCount++;
            }
        }

        private TextObject CreatePortObject(int connector)
        {
            var text = this.StyledText(connector.ToString());

            // Each port shows its own number, and the fit mode follows the font auto-size setting.
            // The background keeps the SKU color's RGB but with alpha 0, so nothing is painted
            // behind the text.
            var to = new TextObject(string.Format("Connector_{0}", connector), text)
            {
                IsAutoLayout = true,
                UseFullFontHeight = false,
                VerticalAlignment = EnumExtensionAlignment.DLSVerticalAlignment(this.EditorState.VerticalAlignment),
                HorizontalAlignment = EnumExtensionAlignment.DLSHorizontalAlignment(this.EditorState.HorizontalAlignment),
                FitMode = this.EditorState.FontAutoSize ? TextFitMode.AlwaysFit : TextFitMode.None,
                FontStyle = this.EditorState.FontStyle,
                FontSizeInPoints = this.EditorState.FontSize,
                FontName = RhinoFonts.LabelFontName,
                Rotation = WPFCommon.HelperClasses.TextEditorHelper.getWidgetfromAngle(this.EditorState.TextRotation),
                Verticalized = this.EditorState.TextVertical,
                IsOutlined = this.EditorState.OutlineObject,
                ForegroundColor = this.CurrentSKU.Colors.ForegroundColor,
                BackgroundColor = Color.FromArgb(0x00, this.CurrentSKU.Colors.BackgroundColor.R, this.CurrentSKU.Colors.BackgroundColor.G, this.CurrentSKU.Colors.BackgroundColor.B)
            };

            return to;
        }
        protected override void AddDefaultObjects(Label label)
        {
            // The label must be a DieCutLabel, because objects are added straight into its
            // ObjectInfos list. The list is cleared first, so a rebuild starts empty.
            LabelObjects = (label as DieCutLabel).ObjectInfos;

            // Change events are held off while objects are added. They are re-enabled just before
            // the last port is added and again at the end.
            label.FireAllChangeEvents = false;

            LabelObjects.Clear();

            double PositionX = 0;

            double topMargin = this.TopMargin;

            var printableHeight = this.PrintableWidth;

            // Runs for connectors 1 through NumberOfConnectors. With spacing d in DIPs and 3
            // connectors, separators sit at 0, d and 2d. Each text box starts one point right of
            // its separator and is d minus one point wide, and PositionX ends at 3d.
            for (int connector = 1; connector < this.NumberOfConnectors + 1; connector++)
            {
                AddSeparator(PositionX, topMargin, printableHeight);

                var to = CreatePortObject(connector);

                var to_bounds = new Rect(PositionX + Utils.PointsToDip(1), topMargin,
                                        LengthConverters.ToDIPS(this.C2CInches, MeasureUnits.Inches)
                                         - Utils.PointsToDip(1),
                                        printableHeight);

                var to_oi = new DieCutLabel.ObjectInfo(to, to_bounds);

                if (connector == this.NumberOfConnectors)
                {
                    label.FireAllChangeEvents = true;
                }
                this.LabelObjects.Add(to_oi);


                PositionX += (LengthConverters.ToDIPS(this.C2CInches, MeasureUnits.Inches));
            }

            // Shifted left one point, so the one-point closing line ends at the label's right
            // edge.
            AddSeparator((PositionX - Utils.PointsToDip(1)), topMargin, printableHeight);

            label.IsOutlined = EditorState.OutlineLabel;
            label.FireAllChangeEvents = true;
        }

    }
}
