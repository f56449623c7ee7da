/*
 * Splits a die-cut patch panel label into one smaller label per group, using objects whose name
 * starts with LabelGapLine as group boundaries. Split and GetGapDistance both sort the label's
 * objects by X and find the gap objects through GetGaps. Split builds new labels with a shortened
 * paper and an outline, while GetGapDistance measures the space between groups. Margins and tape
 * width come from the SKU service on each read.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces.Services;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DYMO.Rhino.PatchPanel
{
    public static class PatchPanelLabelSplitter
    {
        private static DYMO.DLS.Runtime.Thickness Margin
        {
            get { return ServiceLocator.Current.GetInstance<ISKUService>().CurrentMargin; }
        }
        private static double CassetteWidth
        {
            get { return ServiceLocator.Current.GetInstance<ISKUService>().RelatedDZSKU.TapeWidthPixels; }
        }
        private static double PrintableWidth
        {
            get
            {
                // Tape width less the top and bottom margins.
                return CassetteWidth - Margin.Bottom - Margin.Top;
            }
        }


        public static IEnumerable<Label> Split(DieCutLabel label)
        {
            List<Label> list = new List<Label>();

            // Images are left out, so indices from GetGaps refer to this filtered, X-ordered list.
            var infos = label.ObjectInfos
                    .Cast<DieCutLabel.ObjectInfo>()
                    .Where(info => !(info.LabelObject is ImageObject))
                    .OrderBy(p => p.Bounds.X)
                    .ToList();

            var gaps = GetGaps(infos);
            // Without gap lines an empty list is returned.
            if (gaps.Count() != 0)
            {
                double pw = PrintableWidth;

                Size paperSize = label.LabelInfo.CustomPaperInfo.Size;
                string paperName = label.LabelInfo.CustomPaperInfo.Name;
                Rect firstGapBounds = infos[gaps.First()].Bounds;
                // Each piece's length runs from the paper start to the first gap line, plus the
                // trailing space after the last object. Example: first gap at 1000, paper length
                // 5000, last object at 4800 gives 1200.
                paperSize.Height = firstGapBounds.X + (label.LabelInfo.CustomPaperInfo.Size.Height - infos.Last().Bounds.X);
                Size printableSize = new Size(label.LabelInfo.CustomPaperInfo.PrintableSize.Width, paperSize.Height);

                List<IDrawCommand> dcs = new List<IDrawCommand>();
                double height = paperSize.Height + Margin.Left + Margin.Right;

                // A single outline rectangle covers the piece plus the left and right margins,
                // converted from DIPs to TWIPS; this one list is shared by every piece.
                dcs.Add(new RoundRectangleDrawCommand(0.0, -Margin.Left.DipsToTwips(), (1.0 * paperSize.Width).DipsToTwips(), height.DipsToTwips(), 0.0, 0.0));

                int startIndex = 0;

                foreach (var groupGapIndex in gaps)
                {
                    DieCutPaperInfo cpi = new DieCutPaperInfo(paperName, paperSize, printableSize, label.LabelInfo.CustomPaperInfo.PrintableOrigin, label.LabelInfo.CustomPaperInfo.Offset, false);
                    DieCutLabelInfo dcli = new DieCutLabelInfo(label.LabelInfo.Id, cpi, dcs);
                    DieCutLabel newlabel = new DieCutLabel(label.PaperOrientation, dcli, new DieCutObjectInfoCollection(), true);

                    newlabel.IsOutlined = label.IsOutlined;

                    // Objects from the previous gap through this gap line, inclusive, are cloned.
                    // Each takes the bounds of the object at the same position in the first group,
                    // so every piece is laid out like the first. Example: with gaps at 2 and 5,
                    // objects 3 to 5 get the bounds of objects 0 to 2.
                    for (int i = startIndex; i < (groupGapIndex + 1); i++)
                    {
                        newlabel.Add(new DieCutLabel.ObjectInfo(infos[i].LabelObject.Clone() as LabelObject, infos[i - startIndex].Bounds));
                    }

                    startIndex = groupGapIndex + 1;
                    list.Add(newlabel);
                }
            }

            return list;
        }

        /// <summary>
        /// Get Gap distance betwenn groups
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public static double GetGapDistance(DieCutLabel label)
        {
            double ret = 0;

            // Unlike Split, images are not filtered out here, so the gap indices refer to this
            // list.
            var infos = label.ObjectInfos
                    .OrderBy(p => p.Bounds.X)
                    .ToList();

            var gaps = GetGaps(infos);
            if (gaps.Count() != 0)
            {
                var resumeBounds = infos[gaps.First() + 1].Bounds;
                // Distance from the first gap line to the next object, less the trailing space
                // after the last object and the leading space before the first, each adjusted by
                // 1. Example: next object at 1600, gap at 1000, paper 5000, last at 4800, first at
                // 100 gives 600 - 201 - 100 + 1 = 300.
                ret = resumeBounds.X - infos[gaps.First()].Bounds.X - (label.LabelInfo.CustomPaperInfo.Size.Height - infos.Last().Bounds.X + 1) - infos.First().Bounds.X + 1;
            }

            return ret;
        }


        private static IEnumerable<int> GetGaps(List<DieCutLabel.ObjectInfo> objects)
        {
            IEnumerable<int> gapsIndices = null;
            // The query is deferred, so each enumeration by a caller reruns the filter and the
            // IndexOf lookups.
            gapsIndices = objects
                    .Cast<DieCutLabel.ObjectInfo>()
                    .Where(gapObject => gapObject.LabelObject.Name.StartsWith("LabelGapLine"))
                    .Select(gapObject => objects.IndexOf(gapObject));
            return gapsIndices;
        }

    }
}
