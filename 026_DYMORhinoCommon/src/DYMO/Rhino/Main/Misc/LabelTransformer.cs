/*
 * Rebuilds a label for a different consumable and carries its objects over, scaled to the new
 * printable area. TransformLabel first reads the size, printable size and printable origin of the
 * source label's paper. It then builds a blank label: a fixed-shape one for die-cut stock, or a
 * variable-length one for continuous tape whose length keeps the source's height-to-width ratio.
 * It picks one of four placement routines from the old and new paper orientations. Each routine
 * clones the source objects and adds them with bounds rescaled from the old printable area to the
 * new one.
 */
using System.Collections.Generic;
using System.Windows;
using DYMO.Common;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Main.Misc;

public static class LabelTransformer
{
    /// <summary>
    /// Builds a variable-length label for continuous tape, with height given in dips. The outline
    /// starts at minus the leader and spans height plus leader plus trailer, so it also covers the
    /// tape before and after the printable part. For example, height 100, leader 10 and trailer 20
    /// draw from -10 over a span of 130, before twip conversion.
    /// </summary>
    private static DieCutLabel CreateContLabel(IConsumable consumable, double height, PaperOrientation orientation)
    {
        var ciPI = (ContinuousPaperInfo)consumable.InternalPaperInfo;
        var width = LengthConverters.DipsToTwips(ciPI.Width);
        var origLeader = ciPI.Leader;
        var origTrailer = ciPI.Trailer;

        var drawCommands = new List<IDrawCommand>
	    {
            new RoundRectangleDrawCommand(0, LengthConverters.DipsToTwips(-origLeader), width, LengthConverters.DipsToTwips(height + origLeader + origTrailer), 0, 0)
        };

        // Centres the printable width across the tape: Width 100 and PrintableWidth 90 give an x
        // offset of 5 on each side.
        var xOffset = (ciPI.Width - ciPI.PrintableWidth) / 2;
        var printableSize = new Size(ciPI.PrintableWidth, height);
        var dcpi = new DieCutPaperInfo("VariableLengthLabel", new Size(LengthConverters.TwipsToDips(width), height), printableSize, new Point(xOffset, 0), ciPI.Offset, false);
        var dcli = new DieCutLabelInfo(consumable.DisplayName, dcpi, drawCommands);

        return new DieCutLabel(orientation, dcli, new DieCutObjectInfoCollection());
    }

    /// <summary>
    /// Builds a die-cut label outlined by a rounded rectangle the size of the consumable's
    /// dimensions, using the paper named in the consumable's paper info.
    /// </summary>
    private static DieCutLabel CreateDieCutLabel(IConsumable consumable, PaperOrientation orientation)
    {
        var drawCommands = new List<IDrawCommand>
            {
                new RoundRectangleDrawCommand(0, 0, consumable.Dimensions.Width, consumable.Dimensions.Height, 85, 85)
            };

        var dcli = new DieCutLabelInfo("", consumable.InternalPaperInfo.Name, drawCommands);

        return new DieCutLabel(orientation, dcli);
    }

    public static DieCutLabel TransformLabel(DieCutLabel label, IConsumable consumable)
    {
        GetOriginalValues(label, out var origPrintableWidth, out var origPrintableHeight,
            out var origWidth, out var origHeight, out var origPrintableOrigin, out var origPaperInfo);

        DieCutLabel newlabel;
        // Die-cut stock keeps its own fixed size; only continuous tape gets a computed length.
        if (consumable.IsDieCut)
        {
            var cutPaperInfo = (DieCutPaperInfo)consumable.InternalPaperInfo;

            var orientation = label.PaperOrientation;

            // When the target paper is wider than tall, the source orientation is flipped. This
            // later sends the objects through one of the cross-orientation routines.
            if (cutPaperInfo.Size.Width > cutPaperInfo.Size.Height)
            {
                orientation = label.PaperOrientation == PaperOrientation.Landscape
                    ? PaperOrientation.Portrait
                    : PaperOrientation.Landscape;
            }

            newlabel = CreateDieCutLabel(consumable, orientation);

            TransformObjects(newlabel, label, cutPaperInfo, origPrintableOrigin, origPrintableWidth, origPrintableHeight);
        }
        else
        {
            // Keeps the source's aspect ratio on the new tape. A source 4000 wide and 2000 high on
            // tape width 1200 gives a length of 600, which is then treated as twips and converted
            // to dips.
            var height = consumable.TapeWidth * (origHeight / origWidth);

            newlabel = CreateContLabel(consumable, LengthConverters.TwipsToDips(height), label.PaperOrientation);

            // The continuous label's own custom paper info supplies the new printable area,
            // because that paper info was just built from the tape.
            TransformObjects(newlabel, label, newlabel.LabelInfo.CustomPaperInfo, origPrintableOrigin, origPrintableWidth,
                origPrintableHeight);
        }

        return newlabel;
    }

    /// <summary>
    /// Reads the source's paper. A label with custom paper uses that paper. Otherwise the paper of
    /// the same name comes from the first printer's die-cut table, or from the second printer's
    /// table when the first lookup gives null.
    /// </summary>
    private static void GetOriginalValues(DieCutLabel label, out double origPrintableWidth, out double origPrintableHeight,
        out double origWidth, out double origHeight, out Point origPrintableOrigin,
        out DieCutPaperInfo origPaperInfo)
    {
        if (label.LabelInfo.IsCustomPaper)
        {
            origPaperInfo = label.LabelInfo.CustomPaperInfo;
        }
        else
        {
            origPaperInfo =
                VirtualPapers.Instance.DieCutPapers["DYMO XTL 500", label.LabelInfo.PaperName] ??
                VirtualPapers.Instance.DieCutPapers["DYMO LabelWriter 4XL", label.LabelInfo.PaperName];
        }

        origPrintableWidth = origPaperInfo.PrintableSize.Width;
        origPrintableHeight = origPaperInfo.PrintableSize.Height;
        origWidth = origPaperInfo.Size.Width;
        origHeight = origPaperInfo.Size.Height;
        origPrintableOrigin = origPaperInfo.PrintableOrigin;
    }

    private static void TransformObjects(DieCutLabel newLabel, DieCutLabel origLabel, DieCutPaperInfo dcpi,
                                         Point origPrintableOrigin, double origPrintableWidth, double origPrintableHeight)
    {
        // At most one branch runs per orientation pair; a pair that matches none of them leaves
        // the new label without objects.
        if (newLabel.PaperOrientation == PaperOrientation.Landscape && origLabel.PaperOrientation == PaperOrientation.Landscape)
        {
            TransformObjectsLandscape(newLabel, origLabel, dcpi, origPrintableOrigin, origPrintableWidth, origPrintableHeight);
        }
        else if (newLabel.PaperOrientation == PaperOrientation.Portrait && origLabel.PaperOrientation == PaperOrientation.Portrait)
        {
            TransformObjectsPortrait(newLabel, origLabel, dcpi, origPrintableOrigin, origPrintableWidth, origPrintableHeight);
        }
        else if (newLabel.PaperOrientation == PaperOrientation.Landscape && origLabel.PaperOrientation == PaperOrientation.Portrait)
        {
            TransformObjectsLandscapeFromPortrait(newLabel, origLabel, dcpi, origPrintableOrigin, origPrintableWidth, origPrintableHeight);
        }
        else if (newLabel.PaperOrientation == PaperOrientation.Portrait && origLabel.PaperOrientation == PaperOrientation.Landscape)
        {
            TransformObjectsPortraitFromLandscape(newLabel, origLabel, dcpi, origPrintableOrigin, origPrintableWidth,
                                                  origPrintableHeight);
        }
    }

    /// <summary>
    /// Both labels are landscape. The object's X is measured from the printable origin's Y and
    /// scaled by the printable height ratio. Its Y is measured from the origin's X and scaled by
    /// the width ratio, so paper width and height pair with the object's Y and X. Example: old
    /// printable height 1000, new 2000, bounds X 300 and origin Y 100 give 200, scaled to 400 and
    /// placed at the new origin's Y plus 400.
    /// </summary>
    private static void TransformObjectsLandscape(DieCutLabel newLabel, DieCutLabel origLabel, DieCutPaperInfo dcpi, Point origPrintableOrigin, double origPrintableWidth, double origPrintableHeight)
    {
        var newPrintableWidth = dcpi.PrintableSize.Width;
        var newPrintableHeight = dcpi.PrintableSize.Height;

        foreach (var objinf in origLabel.ObjectInfos)
        {
            var startPoint = new Point(objinf.Bounds.X - origPrintableOrigin.Y,
                                       objinf.Bounds.Y - origPrintableOrigin.X);

            var scalingXorigin = startPoint.X * (newPrintableHeight / origPrintableHeight);
            var scalingWidth = objinf.Bounds.Width * (newPrintableHeight / origPrintableHeight);
            var scalingYorigin = startPoint.Y * (newPrintableWidth / origPrintableWidth);
            var scalingHeight = objinf.Bounds.Height * (newPrintableWidth / origPrintableWidth);

            // Each object is added as a clone rather than as the source label's own instance.
            var item = new DieCutLabel.ObjectInfo((objinf.LabelObject.Clone() as LabelObject),
                                                new Rect(dcpi.PrintableOrigin.Y + scalingXorigin,
                                                         dcpi.PrintableOrigin.X + scalingYorigin,
                                                         scalingWidth,
                                                         scalingHeight));
            newLabel.ObjectInfoCollection.Add(item);
        }
    }

    /// <summary>
    /// Both labels are portrait, so the axes line up: X uses the width ratio and Y the height
    /// ratio. Example: old printable width 800, new 400, bounds X 250 and origin X 50 give 200,
    /// halved to 100 and placed at the new origin's X plus 100.
    /// </summary>
    private static void TransformObjectsPortrait(DieCutLabel newLabel, DieCutLabel origLabel, DieCutPaperInfo dcpi, Point origPrintableOrigin, double origPrintableWidth, double origPrintableHeight)
    {
        var newPrintableWidth = dcpi.PrintableSize.Width;
        var newPrintableHeight = dcpi.PrintableSize.Height;

        foreach (var objinf in origLabel.ObjectInfos)
        {
            var startPoint = new Point(objinf.Bounds.X - origPrintableOrigin.X,
                                       objinf.Bounds.Y - origPrintableOrigin.Y);

            var scalingXorigin = startPoint.X * (newPrintableWidth/origPrintableWidth);
            var scalingWidth = objinf.Bounds.Width * (newPrintableWidth / origPrintableWidth);
            var scalingYorigin = startPoint.Y * (newPrintableHeight / origPrintableHeight);
            var scalingHeight = objinf.Bounds.Height * (newPrintableHeight / origPrintableHeight);

            var item = new DieCutLabel.ObjectInfo((objinf.LabelObject.Clone() as LabelObject),
                                                new Rect(dcpi.PrintableOrigin.X + scalingXorigin,
                                                         dcpi.PrintableOrigin.Y + scalingYorigin,
                                                         scalingWidth,
                                                         scalingHeight));
            newLabel.ObjectInfoCollection.Add(item);
        }
    }

    /// <summary>
    /// Portrait source to landscape target. Offsets are taken in the source's unswapped axes. X is
    /// scaled by new printable height over old printable width, and Y by new width over old height.
    /// The results are then added to the new origin with its X and Y swapped.
    /// </summary>
    private static void TransformObjectsLandscapeFromPortrait(DieCutLabel newLabel, DieCutLabel origLabel, DieCutPaperInfo dcpi,
                                                              Point origPrintableOrigin, double origPrintableWidth, double origPrintableHeight)
    {
        var newPrintableWidth = dcpi.PrintableSize.Width;
        var newPrintableHeight = dcpi.PrintableSize.Height;

        foreach (var objinf in origLabel.ObjectInfos)
        {
            var startPoint = new Point(objinf.Bounds.X - origPrintableOrigin.X,
                                       objinf.Bounds.Y - origPrintableOrigin.Y);

            var scalingXorigin = startPoint.X * (newPrintableHeight / origPrintableWidth);
            var scalingWidth = objinf.Bounds.Width * (newPrintableHeight / origPrintableWidth);
            var scalingYorigin = startPoint.Y * (newPrintableWidth / origPrintableHeight);
            var scalingHeight = objinf.Bounds.Height * (newPrintableWidth / origPrintableHeight);

            var item = new DieCutLabel.ObjectInfo((objinf.LabelObject.Clone() as LabelObject),
                                                new Rect(dcpi.PrintableOrigin.Y + scalingXorigin,
                                                         dcpi.PrintableOrigin.X + scalingYorigin,
                                                         scalingWidth,
                                                         scalingHeight));
            newLabel.ObjectInfoCollection.Add(item);
        }
    }


    /// <summary>
    /// Landscape source to portrait target, the reverse of the routine above. Offsets are taken
    /// against the source origin with X and Y swapped. X is scaled by new printable width over old
    /// height, and Y by new height over old width. The results are placed against the new origin
    /// unswapped.
    /// </summary>
    private static void TransformObjectsPortraitFromLandscape(DieCutLabel newLabel, DieCutLabel origLabelL, DieCutPaperInfo dcpi,
                                                              Point origPrintableOriginLPT, double origPrintableWidthLPT, double origPrintableHeightLPT)
    {
        var newPrintableWidth = dcpi.PrintableSize.Width;
        var newPrintableHeight = dcpi.PrintableSize.Height;

        foreach (var objinf in origLabelL.ObjectInfos)
        {
            var startPoint = new Point(objinf.Bounds.X - origPrintableOriginLPT.Y,
                                       objinf.Bounds.Y - origPrintableOriginLPT.X);

            var scalingXorigin = startPoint.X * (newPrintableWidth / origPrintableHeightLPT);
            var scalingWidth = objinf.Bounds.Width * (newPrintableWidth / origPrintableHeightLPT);
            var scalingYorigin = startPoint.Y * (newPrintableHeight / origPrintableWidthLPT);
            var scalingHeight = objinf.Bounds.Height * (newPrintableHeight / origPrintableWidthLPT);

            var item = new DieCutLabel.ObjectInfo((objinf.LabelObject.Clone() as LabelObject),
                                                new Rect(dcpi.PrintableOrigin.X + scalingXorigin,
                                                         dcpi.PrintableOrigin.Y + scalingYorigin,
                                                         scalingWidth,
                                                         scalingHeight));
            newLabel.ObjectInfoCollection.Add(item);
        }
    }
}
