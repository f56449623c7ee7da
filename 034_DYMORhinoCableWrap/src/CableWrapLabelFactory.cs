/*
 * Builds the cable-wrap label: four linked auto-layout text objects laid end to end along a label
 * whose length is the cable's circumference (diameter × π), with a 2.5-point gap between
 * neighbours. The diameter comes from the editor state in twips. ObjectLength divides the
 * circumference, less the three gaps, into four equal parts. AddDefaultObjects clears the die-cut
 * label's object list and builds each text object from the editor state's font, alignment and
 * colour settings. It links objects 2 to 4 to the first one and keeps the first object's rectangle
 * as the printable area.
 */
using System;
using System.Windows.Media;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.CableWrap
{
    public class CableWrapLabelFactory : AutoLayoutLabelFactory<CableWrapEditorState>
    {
        /// <summary>
        /// Four objects need three gaps, which is why ObjectLength subtracts the gap
        /// (NumberOfTextObjects - 1) times.
        /// </summary>
        private const int NumberOfTextObjects = 4;
        private const double GapBetweenTextObjectsPTs = 2.5;
        private System.Windows.Rect _printableArea;

        public CableWrapLabelFactory()
        {
            OrientationMethod = EOrientationMethod.AutoRotate;
        }

        protected double CableDiameter
        {
            get
            {
                return EditorState.GetCableDiameter(MeasureUnits.twips);
            }
        }

        /// <summary>
        /// This is the rectangle stored for the first text object in AddDefaultObjects, and a
        /// zero-size rect until that method has run.
        /// </summary>
        public override System.Windows.Rect PrintableArea { get { return _printableArea; } }

        protected double ObjectLength
        {
            get
            {
                // Example: a 1440-twip (1 inch) diameter gives a circumference of about 4523.9
                // twips. Three 2.5-point gaps of 50 twips each leave 4373.9 twips, so each object
                // is about 1093.5 twips long.
                return (LengthConverters.ToTWIPS((CableDiameter * Math.PI), MeasureUnits.twips)
                    - LengthConverters.DipsToTwips(Utils.PointsToDip(GapBetweenTextObjectsPTs)) * (NumberOfTextObjects - 1)) / NumberOfTextObjects;
            }
        }

        protected override double LabelLength
        {
            get
            {
                return LengthConverters.ToTWIPS((CableDiameter * Math.PI), MeasureUnits.twips);
            }
        }

        protected override double FontSize { get { return EditorState.FontSize; } }
        protected override FontInfo.Style FontStyle { get { return EditorState.FontStyle; } }

        protected override void AddDefaultObjects(Label label)
        {
            // The label is expected to be a DieCutLabel, because its ObjectInfos collection
            // becomes the list that is rebuilt here.
            LabelObjects = (label as DieCutLabel).ObjectInfos;
            label.FireAllChangeEvents = false; // This will prevent the LabelObjects Collection.(OnLabelObjectsAdded/ OnLabelObjectsChanged handler from executing. That is this will
            // will prevent an exception from being thrown coz we are adding more objects to label object info.

            LabelObjects.Clear();

            double x = 0.0;
            double y = TopMargin;
            double w = PrintableWidth;
            // ObjectLength is in twips, but h and the separation are in DIPs, so the running
            // offset x advances in DIPs.
            double h = LengthConverters.TwipsToDips(ObjectLength);

            double separation = Utils.PointsToDip(GapBetweenTextObjectsPTs);

            for (int i = 1; i < NumberOfTextObjects + 1; i++)
            {
                var styledText = StyledText(string.Empty);
                var textObject = new TextObject(string.Format("CableWrap_{0}", i), styledText);
                textObject.IsAutoLayout = true;
                textObject.UseFullFontHeight = false;

                // Set text object properties
                textObject.VerticalAlignment = EditorState.VerticalAlignment.DLSVerticalAlignment();
                textObject.HorizontalAlignment = EditorState.HorizontalAlignment.DLSHorizontalAlignment();
                textObject.FitMode = EditorState.FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None;
                textObject.FontStyle = EditorState.FontStyle;
                textObject.FontSizeInPoints = EditorState.FontSize;
                textObject.FontName = RhinoFonts.LabelFontName;
                textObject.Rotation = TextEditorHelper.getWidgetfromAngle(EditorState.TextRotation);
                textObject.Verticalized = EditorState.TextVertical;
                textObject.IsOutlined = EditorState.OutlineObject;

                textObject.ForegroundColor = CurrentSKU.Colors.ForegroundColor;
                
                Color color = CurrentSKU.Colors.BackgroundColor;
                // An alpha of 0 makes the background fully transparent while keeping the
                // cartridge's background hue.
                color.A = 0;

                textObject.BackgroundColor = color;

                // The running offset goes into the rect's Y and TopMargin into its X, so the
                // objects stack along Y. With h = 50 and a separation of 3.33 DIPs, they start at
                // Y = 0, 53.33, 106.67 and 160.
                var rect = new System.Windows.Rect(y, x, w, h);
                if (i != 1)
                {
                    // Objects 2 to 4 name the first object as their linked object.
                    textObject.LinkedObjectName = "CableWrap_1";
                }
                else
                {
                    _printableArea = rect; // Set the Label size to 1 text object dimensions only, this will take care of gap between text objects
                }
                
                var newRectObject = new DieCutLabel.ObjectInfo(textObject, rect);

                x += h;
                x += separation;

                // Events are turned back on just before the fourth object is added, so that final
                // Add is the only one made with events enabled.
                if (i == NumberOfTextObjects)
                {
                    label.FireAllChangeEvents = true;
                }

                LabelObjects.Add(newRectObject);
            }
        }
    }
}
