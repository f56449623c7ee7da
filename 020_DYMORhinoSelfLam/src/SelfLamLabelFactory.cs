/*
 * Factory for SelfLam die-cut labels. When auto-resize is on and the label has paper info, Update
 * rescales and moves every object so it fits the new printable area. It then takes this factory's
 * label and paper info and recolours text objects with the SKU's foreground colour. The
 * constructor sets the orientation method so height and width are swapped.
 */
namespace DYMO.Rhino.SelfLam
{
    using DYMO.Common;
    using DYMO.DLS.Runtime;
    using DYMO.Rhino.Common.Interfaces;
    using DYMO.Rhino.Common.Labels;
    using System.Linq;
    using System.Windows;

    public class SelfLamLabelFactory : FixedLengthLabelFactory
    {
        public SelfLamLabelFactory() : base()
        {
            base.OrientationMethod = EOrientationMethod.SwapHeightWidth;
        }

        public override void Update(Label label)
        {
            // Without auto-resize only the label info is replaced and the objects are left as they
            // are.
            if (!this.EditorState.IsAutoResize)
            {
                (label as DieCutLabel).LabelInfo = this.LabelInfo as DieCutLabelInfo;
                return;
            }

            DieCutLabel die = label as DieCutLabel;
            // With no paper info, the label is left entirely unchanged.
            if (die.LabelInfo.PaperInfo != null)
            {
                double oldWidth = die.LabelInfo.PaperInfo.PrintableSize.Width;
                double oldHeight = die.LabelInfo.PaperInfo.PrintableSize.Height;
                Point oldOrigin = die.LabelInfo.PaperInfo.PrintableOrigin;

                double newHeight = this.PrintableArea.Height;
                double newWidth = this.PrintableArea.Width;

                double maxRight = 0;
                double maxBottom = 0;
                if (die.ObjectInfos.Count() > 0)
                {
                    maxRight = die.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>().Select(obj => obj.Bounds.Right).Max();
                    maxBottom = die.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>().Select(obj => obj.Bounds.Bottom).Max();
                }

                // Objects are rebuilt when the height grew, when the width changed, or when
                // objects reach past the new height. That overflow is measured on the right edge
                // in landscape and on the bottom edge in portrait.
                if (((newHeight > oldHeight)) || (die.PaperOrientation == PaperOrientation.Landscape && newHeight < maxRight) || (die.PaperOrientation == PaperOrientation.Portrait && newHeight < maxBottom) || newWidth != oldWidth)
                {
                    // Change events are switched off during the rebuild, so clearing and adding
                    // items does not raise a notification for each step.
                    die.FireAllChangeEvents = false;

                    DieCutObjectInfoCollection newCollection = new DieCutObjectInfoCollection();
                    // In landscape the axes swap, so X scales by height and Y by width. Example in
                    // portrait: width 100→50 and height 200→200 give scaleX 0.5 and scaleY 1. An
                    // object 20 units right of the old origin then lands 10 units right of
                    // PrintableArea.X, at half its width.
                    double scaleX = die.PaperOrientation == PaperOrientation.Landscape ? newHeight / oldHeight : newWidth / oldWidth;
                    double scaleY = die.PaperOrientation == PaperOrientation.Landscape ? newWidth / oldWidth : newHeight / oldHeight;

                    foreach (DieCutLabel.ObjectInfo objInfo in die.ObjectInfos)
                    {
                        Point p = new Point(objInfo.Bounds.X - oldOrigin.X, objInfo.Bounds.Y - oldOrigin.Y);
                        double newX = p.X * scaleX;
                        double newY = p.Y * scaleY;

                        double newW = objInfo.Bounds.Width * scaleX;
                        double newH = objInfo.Bounds.Height * scaleY;
                        // Each label object is cloned into a new ObjectInfo with the new bounds;
                        // the position is made relative to the new printable origin.
                        DieCutLabel.ObjectInfo newInfo = new DieCutLabel.ObjectInfo(objInfo.LabelObject.Clone() as LabelObject, new Rect(this.PrintableArea.X + newX, this.PrintableArea.Y + newY, newW, newH));
                        newCollection.Add(newInfo);
                    }

                    die.ObjectInfoCollection.Clear();

                    int index = 0;

                    foreach (var objInfo in newCollection)
                    {
                        // Events are turned back on just before the last object is added, so one
                        // change notification covers the whole rebuild.
                        if (index == newCollection.Count - 1)
                        {
                            die.FireAllChangeEvents = true;
                        }

                        die.ObjectInfoCollection.Add(objInfo);
                        index++;
                    }

                    // Also covers an empty collection, where the loop never turns events back on.
                    die.FireAllChangeEvents = true;
                }

                die.LabelInfo = this.LabelInfo as DieCutLabelInfo;
                die.LabelInfo.PaperInfo = this.PaperInfo as DieCutPaperInfo;

                foreach (LabelObject labelObject in label.LabelObjects)
                {
                    // Text objects get a style override that keeps their font but uses the current
                    // SKU's foreground colour.
                    if (labelObject is TextObject)
                    {
                        (labelObject as TextObject).DefaultTextStyleOverride = new TextStyle((labelObject as TextObject).DefaultTextStyle.FontInfo, this.CurrentSKU.Colors.ForegroundColor);
                    }
                }
            }
        }

    }
}
