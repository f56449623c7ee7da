/*
 * Adapts a die-cut label's objects to a new printable area, and derives margins from a
 * consumable's paper. AutoResizeUpdate reads the old printable size and origin from the label's
 * current custom or standard paper info. It compares them with the new area, and when needed
 * rebuilds the object collection with scaled, shifted and clamped copies. GetModifiedBounds does
 * the clamping. Callers have to run AutoResizeUpdate before they give the label its new LabelInfo,
 * because the old size is read from that info.
 */
using System.Linq;
using System.Windows;
using DYMO.DLS.Runtime;
using Thickness = DYMO.DLS.Runtime.Thickness;

namespace DYMO.Rhino.Common.Labels.LabelFactories
{
    public static class LabelFactoryHelper
    {
        /// <summary>
        /// A nonzero yFactoradjust fixes xFactor at 1, so objects are scaled along the length axis
        /// only.
        /// </summary>
        public static void AutoResizeUpdate(DieCutLabel origLabel, Rect newPrintableArea, int yFactoradjust = 0)
        {
            double paperWidth;
            double paperHeight;
            Point origin;

            if (origLabel.LabelInfo.IsCustomPaper)
            {
                paperWidth = origLabel.LabelInfo.CustomPaperInfo.PrintableSize.Width;
                paperHeight = origLabel.LabelInfo.CustomPaperInfo.PrintableSize.Height;
                origin = origLabel.LabelInfo.CustomPaperInfo.PrintableOrigin;
            }
            else
            {
                paperWidth = origLabel.LabelInfo.PaperInfo.PrintableSize.Width;
                paperHeight = origLabel.LabelInfo.PaperInfo.PrintableSize.Height;
                origin = origLabel.LabelInfo.PaperInfo.PrintableOrigin;
            }

            // In landscape the new width is the printable-area width; in portrait the two axes are
            // swapped, so maxPrintableWidth is always the length axis.
            double maxPrintableWidth = origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Landscape ? newPrintableArea.Width : newPrintableArea.Height;
            double maxPrintableHeight = origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Landscape ? newPrintableArea.Height : newPrintableArea.Width;


            double maxObjRight = 0;
            double maxObjBottom = 0;
            if (origLabel.ObjectInfos.Count() > 0)
            {
                maxObjRight = origLabel.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>().Select(obj => obj.Bounds.Right).Max();
                maxObjBottom = origLabel.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>().Select(obj => obj.Bounds.Bottom).Max();
            }


            // Rebuilds when the new length is larger than the old one, when an object extends past
            // the new length (right edge in landscape, bottom in portrait), or when the cross axis
            // changed; a shorter length with no overflow and an unchanged cross axis leaves the
            // label alone.
            if (maxPrintableWidth > paperHeight || (origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Landscape && maxPrintableWidth < maxObjRight ||
                                                    (origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Portrait && maxPrintableWidth < maxObjBottom ||
                                                    maxPrintableHeight != paperWidth)))
            {
                // Change events are held off while the collection is cleared and refilled.
                origLabel.FireAllChangeEvents = false;

                DieCutObjectInfoCollection changes = new DieCutObjectInfoCollection();

                // Example in landscape: old paperHeight 1000 and new width 1500 give yFactor 1.5;
                // with an unchanged cross axis of 800, xFactor is 1. yFactor scales X and width,
                // and xFactor scales Y and height.
                double yFactor = origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Landscape ? (maxPrintableWidth / paperHeight) : maxPrintableHeight / paperWidth;
                double xFactor = origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Landscape ? (maxPrintableHeight / paperWidth) : maxPrintableWidth / paperHeight;

                xFactor = yFactoradjust == 0 ? xFactor : 1;

                foreach (var objInfo in origLabel.ObjectInfos)
                {
                    Point point;
                    if (origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Landscape)
                    {
                        // In landscape the origin's axes are swapped before subtracting, to match
                        // the swapped paper axes above.
                        point = new Point(objInfo.Bounds.X - origin.Y, objInfo.Bounds.Y - origin.X);
                    }
                    else
                    {
                        point = new Point(objInfo.Bounds.X - origin.X, objInfo.Bounds.Y - origin.Y);
                    }

                    double x = point.X * yFactor;
                    double y = point.Y * xFactor;
                    double width = objInfo.Bounds.Width * yFactor;
                    double height = objInfo.Bounds.Height * xFactor;

                    if (origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Landscape)
                    {
                        // When the paper dimension in this test is unchanged, the object's offset
                        // along that axis is kept unscaled. Its size still uses the factor.
                        if (paperWidth == maxPrintableHeight)
                        {
                            y = point.Y;
                        }
                    }
                    else if (origLabel.PaperOrientation == DYMO.Common.PaperOrientation.Portrait)
                    {
                        if (paperHeight == maxPrintableWidth)
                        {
                            x = point.X;
                        }
                    }

                    // Offsets are relative to the old origin, so they are moved onto the new
                    // area's origin before clamping.
                    Rect bounds = new Rect(newPrintableArea.X + x, newPrintableArea.Y + y, width, height);
                    bounds = GetModifiedBounds(bounds, newPrintableArea);

                    // Each new entry holds a clone of its label object along with the new bounds.
                    DieCutLabel.ObjectInfo newInfo = new DieCutLabel.ObjectInfo(objInfo.LabelObject.Clone() as LabelObject, bounds);

                    changes.Add(newInfo);
                }

                origLabel.ObjectInfoCollection.Clear();

                int count = 0;

                foreach (var objInfo in changes)
                {
                    // Events are turned back on just before the final add, so only that add raises
                    // change notifications. With no objects the loop is skipped, and the next
                    // statement after the loop re-enables events.
                    if (count == changes.Count - 1)
                    {
                        origLabel.FireAllChangeEvents = true;
                    }

                    origLabel.ObjectInfoCollection.Add(objInfo);
                    count++;
                }

                origLabel.FireAllChangeEvents = true;
            }
        }

        /// <summary>
        /// Shifts a rect into the area without resizing it. For example, area (0,0,100,50) and
        /// bounds (90,10,20,10) give Right 110, so X becomes 80. The right check runs after the
        /// left check, so an object wider than the area ends up aligned to the right edge.
        /// </summary>
        private static Rect GetModifiedBounds(Rect bounds, Rect printableArea)
        {
            if (printableArea.Contains(bounds))
            {
                return bounds;
            }

            Rect ret = bounds;

            if (bounds.Left < printableArea.Left)
            {
                ret = new Rect(printableArea.Left, bounds.Top, bounds.Width, bounds.Height);
            }
            if (bounds.Right > printableArea.Right)
            {
                ret = new Rect(printableArea.Right - bounds.Width, bounds.Top, bounds.Width, bounds.Height);
            }
            if (bounds.Top < printableArea.Top)
            {
                ret = new Rect(ret.Left, printableArea.Top, bounds.Width, bounds.Height);
            }
            if (bounds.Bottom > printableArea.Bottom)
            {
                ret = new Rect(ret.Left, printableArea.Bottom - bounds.Height, bounds.Width, bounds.Height);
            }

            return ret;
        }

        /// <summary>
        /// Returns zero margins for a null consumable or for paper that is neither continuous nor
        /// die-cut.
        /// </summary>
        public static Thickness GetCurrentMargin(IConsumable CurrentSKU)
        {
            Thickness ret = new Thickness(0);

            if (CurrentSKU != null)
            {
                IPaperInfo paper = CurrentSKU.InternalPaperInfo;
                if (paper is ContinuousPaperInfo cpi)
                {
                    // Top and bottom each take half of the unprintable width, rounded to 2
                    // decimals; for example, width 1000 with printable width 900 gives 50.
                    double topBottomMargin = System.Math.Round((cpi.Width - cpi.PrintableWidth) / 2.0, 2);
                    ret = new Thickness(cpi.Leader, topBottomMargin, cpi.Trailer, topBottomMargin);
                }
                else if (paper is DieCutPaperInfo)
                {
                    DieCutPaperInfo die = (DieCutPaperInfo)paper;
                    // Die-cut margins mirror the printable origin, so left equals right and top
                    // equals bottom.
                    ret = new Thickness(die.PrintableOrigin.X, die.PrintableOrigin.Y, die.PrintableOrigin.X, die.PrintableOrigin.Y);
                }
            }

            return ret;
        }
    }
}
