/*
 * Builds the endless patch-panel label from the editor state: AddDefaultObjects clears the label's
 * objects and walks the ports left to right, placing one auto-layout text field per port. Spacing
 * comes from EditorState.GetCenterToCenterDistance and GetGroupGap, converted with ToDIPS. A group
 * gap is inserted before the first port of each new group. Optional one-point separator lines go
 * between ports and at group ends, and a transparent marker follows each group. LabelLength
 * predicts the total length from the same port and group counts, so both must read the same editor
 * state.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Labels;
using DYMO.WPFCommon.HelperClasses;
using System.Windows;
using System.Windows.Media;

namespace DYMO.Rhino.PatchPanel
{
    public class PatchPanelLabelFactory : AutoLayoutLabelFactory<PatchPanelEditorState>
    {
       public PatchPanelLabelFactory()
        {
            // Starts separator numbering at 1, so the first line drawn is named Line_1.
            SeparatorCount = 1;
        }


       /// <summary>
       /// Layout positions use this value converted by ToDIPS, while LabelLength uses the
       /// CenterToCenterDistance property below.
       /// </summary>
       protected double C2CInches
       {
           get { return EditorState.GetCenterToCenterDistance(MeasureUnits.Inches); }
       }

       protected double GGInches
       {
           get { return EditorState.GetGroupGap(MeasureUnits.Inches); }
       }

       protected double CenterToCenterDistance
       {
           get { return EditorState.CenterToCenterDistance; }
       }

       protected double GroupGap
       {
           get { return EditorState.GroupGap; }
       }

       protected int NumberOfPorts
       {
           get { return EditorState.NumberOfPorts; }
       }

       protected int NumberOfGroups
       {
           get { return EditorState.NumberOfGroups; }
       }

       protected int NumberOfPortsPerGroup
       {
           get { return EditorState.NumberOfPortsPerGroup; }
       }

       /// <summary>
       /// Only AddSeparator advances this counter, and AddDefaultObjects never resets it, so line
       /// names keep rising across rebuilds made by the same factory.
       /// </summary>
       private int SeparatorCount { get; set; }

       /// <summary>
       /// Does nothing unless EditorState.Separators is set; each line is one point wide and one
       /// point shorter than the printable height.
       /// </summary>
       private void AddSeparator(double X, double topMargin, double printableHeight)
        {
            if (EditorState.Separators)
            {

                var obj = new ShapeObject(string.Format("Line_{0}", SeparatorCount++), ForegroundColor, ForegroundColor, ShapeType.Rectangle);
                Rect r = new Rect(X, topMargin, Utils.PointsToDip(1), printableHeight - Utils.PointsToDip(1));
                var objInfo = new DieCutLabel.ObjectInfo(obj, r);

                LabelObjects.Add(objInfo);
            }
        }

       /// <summary>
       /// Always added, even with separators off: a transparent rectangle one unit wide and zero
       /// high, with the same name for every group.
       /// </summary>
       private void AddHiddenDelimeter(double X, double topMargin, double printableHeight)
       {
           var obj = new ShapeObject("LabelGapLine", Colors.Transparent, Colors.Transparent, ShapeType.Rectangle);
           Rect r = new Rect(X, topMargin, 1, 0);
           var objInfo = new DieCutLabel.ObjectInfo(obj, r);

           LabelObjects.Add(objInfo);
       }

       private TextObject CreatePortObject(int port)
       {
           var styledText = StyledText(string.Empty);

           var res = new TextObject(string.Format("Port_{0}", port), styledText)
           {
               IsAutoLayout = true,
               UseFullFontHeight = false,
               VerticalAlignment = EditorState.VerticalAlignment.DLSVerticalAlignment(),
               HorizontalAlignment = EditorState.HorizontalAlignment.DLSHorizontalAlignment(),
               FitMode = EditorState.FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None,
               FontStyle = EditorState.FontStyle,
               FontSizeInPoints = EditorState.FontSize,
               FontName = RhinoFonts.LabelFontName,
               Rotation = EditorState.TextRotation.getWidgetfromAngle(),
               Verticalized = EditorState.TextVertical,
               IsOutlined = EditorState.OutlineObject,
               ForegroundColor = CurrentSKU.Colors.ForegroundColor,
           };
           // Keeps the SKU background's colour channels but sets alpha to zero, so the port field
           // itself paints no background.
           var color = CurrentSKU.Colors.BackgroundColor;
           color.A = 0;
           res.BackgroundColor = color;
          
           return res;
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
        /// Each port takes one center-to-center step, and only the gaps between groups count. For
        /// example, 24 ports at 0.6 in 4 groups with gap 0.2 give 24 × 0.6 + 3 × 0.2 = 15.0.
        /// </summary>
        protected override double LabelLength
        {
            get { return CenterToCenterDistance * NumberOfPorts + (NumberOfGroups - 1) * GroupGap; }
        }

        /// <summary>
        /// The label must be a DieCutLabel; otherwise the as-cast gives null and reading
        /// ObjectInfos throws. Clearing first makes each call rebuild the layout from scratch
        /// rather than append to it.
        /// </summary>
        protected override void AddDefaultObjects(Label label)
        {
            LabelObjects = (label as DieCutLabel).ObjectInfos;
            LabelObjects.Clear();

            var margin = PrintableArea;
            double x = margin.X;
            double y = margin.Y;
            // The tape's printable width serves as the height of every port cell and separator.
            double printHeight = PrintableWidth;

          
            // Ports are numbered from 1, so text objects are named Port_1 to Port_N.
            // NumberOfPortsPerGroup must be nonzero, or the modulo checks throw.
            for (int i = 1; i < NumberOfPorts + 1;i++ )
            {
                // With 2 ports per group, i = 3 gives (3 − 1) % 2 == 0, so the group gap is added
                // before port 3 but never before port 1.
                if ((i > 1) && ((i-1) % NumberOfPortsPerGroup == 0))
                {
                    x += GGInches.ToDIPS();
                }

                AddSeparator(x, y, printHeight);
                TextObject portObject = CreatePortObject(i);
                // The cell starts one point right of x so that it does not cover the separator
                // drawn at x, and it is narrowed by the same point.
                Rect r = new Rect(x + Utils.PointsToDip(1), y, C2CInches.ToDIPS() - Utils.PointsToDip(1), printHeight);
                var objInfo = new DieCutLabel.ObjectInfo(portObject, r);

          

                LabelObjects.Add(objInfo);
                x += C2CInches.ToDIPS();
                // After the last port of a group, the closing separator is pulled back one point
                // to end inside the group, and the hidden marker sits one point past it.
                if ((i % NumberOfPortsPerGroup == 0))
                {
                    AddSeparator(x - Utils.PointsToDip(1), y, printHeight);
                    AddHiddenDelimeter(x + Utils.PointsToDip(1), y, printHeight);

                }

              
            }
            label.IsOutlined = EditorState.OutlineLabel;

           
        }
    }
}
