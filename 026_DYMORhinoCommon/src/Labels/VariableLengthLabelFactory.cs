/*
 * Base for labels on continuous tape whose length comes from the subclass. It wraps that length in
 * die-cut paper and label info, so the result is always a DieCutLabel. Margins come from
 * SourceMarginStrategy: Left is the leader, Right the trailer, and Top the print origin.
 * PaperInfo, LabelInfo and PrintableArea build new objects from the current consumable and length
 * each time they are read.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using System.Collections.Generic;
using System.Windows;

namespace DYMO.Rhino.Common.Labels
{
    public abstract class VariableLengthLabelFactory<T> : BaseLabelFactory<T> where T : EditorState
    {
        /// <summary>
        /// Subclasses may replace this default margin source, for example with one built for a
        /// specific consumable.
        /// </summary>
        protected ICurrentMarginSource SourceMarginStrategy { get; set; } = new ServiceMarginSource();
        protected abstract double LabelLength { get; }
        protected abstract double LabelLengthWithMargins { get; }

        protected double Leader { get { return SourceMarginStrategy.CurrentMargin.Left; } }
        protected double TopMargin { get { return SourceMarginStrategy.CurrentMargin.Top; } }
        protected double BottomMargin { get { return SourceMarginStrategy.CurrentMargin.Bottom; } }
        protected double Trailer { get { return SourceMarginStrategy.CurrentMargin.Right; } }

        /// <summary>
        /// Null unless the consumable's paper is continuous; PrintableWidth and Offset read it, so
        /// they need continuous paper.
        /// </summary>
        protected ContinuousPaperInfo ContinuousPaperInfo => CurrentSKU.InternalPaperInfo as ContinuousPaperInfo;

        /// <summary>
        /// LabelLength is in twips, and the paper sizes here are in dips.
        /// </summary>
        protected virtual double PrintableLength { get { return LengthConverters.TwipsToDips(LabelLength); } }
        protected virtual double PrintableWidth { get { return ContinuousPaperInfo.PrintableWidth; } }
        protected virtual Size PrintableSize
        {
            get
            {
                return new Size(PrintableWidth, PrintableLength);
            }
        }

        protected virtual Size LabelSize
        {
            get
            {
                // TapeWidth is in twips, and is converted so that both sides of the size are in
                // dips.
                double width = LengthConverters.TwipsToDips(CurrentSKU.TapeWidth);
                double length = LengthConverters.TwipsToDips(LabelLength);

                return new Size(width, length);
            }
        }
        /// <summary>
        /// The top margin becomes the print origin's X, and the origin's Y is 0.
        /// </summary>
        protected virtual Point PrintOrigin { get { return new Point(TopMargin, 0); } }
        protected virtual Point Offset { get { return ContinuousPaperInfo.Offset; } }

        protected virtual List<IDrawCommand> DrawCommands
        {
            get
            {
                // The rectangle starts at minus the leader (in twips) and spans
                // LabelLengthWithMargins, so it covers the leader and trailer as well as the
                // printable length.
                List<IDrawCommand> returnList = new List<IDrawCommand>() { new RoundRectangleDrawCommand(0, -LengthConverters.DipsToTwips(Leader), CurrentSKU.Dimensions.Width, LabelLengthWithMargins, 0, 0) };
                return returnList;
            }
        }

        protected override IPaperInfo PaperInfo
        {
            get
            {
                // The paper name falls back to the consumable's display name unless its label info
                // is continuous.
                string paperName = CurrentSKU.DisplayName;
                if (CurrentSKU.LabelInfo is ContinuousLabelInfo info)
                {
                    paperName = info.PaperName;
                }

                return new DieCutPaperInfo(paperName, LabelSize, PrintableSize, PrintOrigin, Offset, false);
            }
        }

        protected override LabelInfo LabelInfo
        {
            get
            {
                // PaperInfo is read twice here, once for the constructor and once for the
                // initializer, and each read builds a new paper object.
                return new DieCutLabelInfo(CurrentSKU.LabelID, (DieCutPaperInfo)PaperInfo, DrawCommands) { PaperInfo = (DieCutPaperInfo)PaperInfo };
            }
        }

        public override Rect PrintableArea
        {
            get
            {
                return ((DieCutPaperInfo)PaperInfo).GetPrintableArea(Orientation);
            }
        }

        public override Label Create()
        {
            // AddDefaultObjects is supplied by the subclass and fills the empty collection.
            DieCutLabel label = new DieCutLabel(Orientation, LabelInfo as DieCutLabelInfo, new DieCutObjectInfoCollection());

            AddDefaultObjects(label);

            return label;
        }

        /// <summary>
        /// The label info is rebuilt from the current length and margins, and text objects keep
        /// their font but take the consumable's foreground colour; object bounds are not changed.
        /// </summary>
        public override void Update(Label label)
        {
            (label as DieCutLabel).LabelInfo = LabelInfo as DieCutLabelInfo;

            foreach (LabelObject labelObject in label.LabelObjects)
            {
                if (labelObject is TextObject t)
                {
                    t.DefaultTextStyleOverride = new TextStyle(t.DefaultTextStyle.FontInfo, CurrentSKU.Colors.ForegroundColor);
                }
            }
        }
    }
}
