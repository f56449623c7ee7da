/*
 * Lays out a pipe-marking standard that prints three labels: the user's text label in the middle,
 * with one label of repeated flow arrows on each side. UpdateLabel rebuilds the middle label as a
 * single text cell and then calls UpdateMultiLabels. UpdateMultiLabels measures one arrow against
 * the tape's printable width and works out how many whole arrows fit in one pipe circumference
 * minus leader and trailer. It then fills two fixed-length labels with arrows pointing opposite
 * ways. The arrow labels are kept in fields and announced through PropertyChanged, so they stay
 * null until the first UpdateLabel call with an IDZConsumable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    [Export(typeof(IPipeMarkingConfiguration))]
    public class ASME03Configuration : ANSIConfiguration, INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced as a whole on each UpdateMultiLabels call and null before the first one.
        /// </summary>
        private Label _leftLabel;
        private Label _rightLabel;

        public override EPipeConfiguration Type => EPipeConfiguration.ASME03;

        public override string ImageSource => @"pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/ASME03_Right.png";

        public override bool IsMultiLabel => true;

        public override bool RequiresUpdateOnDiameter => true;

        public Label LeftLabel
        {
            get { return _leftLabel; }
        }

        public Label RightLabel
        {
            get { return _rightLabel; }
        }

        /// <summary>
        /// Always three entries, with the passed label in the middle; the outer two are null until
        /// UpdateLabel has built them.
        /// </summary>
        public override List<Label> AllLabelsInOrder(Label label)
        {
            // the current label is always in the middle
            return new List<Label>() { LeftLabel, label, RightLabel };
        }

        public override void UpdateLabel(ContinuousLabel label, TextObject textObj, EFlowDirection flowDirection, double pipeDiameter, IConsumable currentSku)
        {
            // Any other consumable returns here, leaving the text label and the previous arrow
            // labels untouched.
            if (!(currentSku is IDZConsumable))
            {
                return;
            }

            var sku = currentSku as IDZConsumable;

            label.PaperOrientation = PaperOrientation;

            // setup the current label - text only, no arrow
            var textCell = new CellLayoutManager.Cell(
                CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.PercentOfParent,
                1,
                textObj);

            label.RootCell.LengthMode = CellLayoutManager.LengthMode.FixedSize;
            label.RootCell.SubcellsOrientation = CellLayoutManager.Orientation.Horizontal;
            // Old subcells are dropped first so repeated calls do not stack text cells; the root
            // ends up holding only the text cell.
            label.RootCell.Subcells.Clear();
            label.RootCell.Subcells.Add(textCell);

            // now manually create the two multi labels - front based only on arrow head and back based only on arrow tail
            UpdateMultiLabels(pipeDiameter, flowDirection, sku);
        }

        private void UpdateMultiLabels(double pipeDiameter, EFlowDirection flowDirection, IDZConsumable currentSku)
        {
            var contInfo = currentSku.InternalPaperInfo as ContinuousPaperInfo;
            var leader = contInfo.Leader;
            var trailer = contInfo.Trailer;
            var printWidth = contInfo.PrintableWidth;

            var arrow = GetArrow(PaperOrientation.Portrait, currentSku.LabelWidth);
            // The arrow is scaled so its width fills the printable width while keeping its
            // proportions; for example, a 32 by 32 bitmap on a printable width of 64 gives 32 ×
            // (64 / 32) = 64.
            var arrowLength = arrow.PixelHeight * (printWidth / arrow.PixelWidth);

            var minLabelInfo = new ContinuousLabelInfo("", currentSku.InternalPaperInfo.Name, ECassettePlatform.Layout);
            // The diameter is converted from twips to DIPs and multiplied by π, so each arrow
            // label is exactly one circumference long.
            var totalCIFLength = LengthConverters.TwipsToDips(pipeDiameter) * Math.PI;

            var availableLength = totalCIFLength - leader - trailer; // for the arrow chain
            // The cast truncates, so only whole arrows are placed; for example, a circumference of
            // 301.6 minus 20 and 20 leaves 261.6, which holds 4 arrows of 64. When the arrow or
            // the margins do not fit, the count is zero or negative and both loops add nothing.
            var numberOfRepeats = (int)(availableLength / arrowLength);

            // arrow points same direction as text
            var frontLabel = new ContinuousLabel(
                PaperOrientation.Portrait,
                minLabelInfo,
                LabelLengthMode.Fixed,
                totalCIFLength)
            {
                MinLengthOverride = totalCIFLength
            };

            // Head arrows point along the flow: unrotated for right flow and turned 180 degrees
            // otherwise; the tail label uses the opposite rotation.
            var flipHead = flowDirection == EFlowDirection.Right ? WidgetRotation.Rotate0 : WidgetRotation.Rotate180;

            // Each of the numberOfRepeats arrows gets its own cell and image, all with the same
            // rotation.
            for (var i = 0; i < numberOfRepeats; i++)
            {
                frontLabel.RootCell.Subcells.Add(CreateArrowCell(flipHead, currentSku));
            }

            // arrow points opposite direction as text
            var tailLabel = new ContinuousLabel(
                PaperOrientation.Portrait,
                minLabelInfo,
                LabelLengthMode.Fixed,
                totalCIFLength)
            {
                MinLengthOverride = totalCIFLength
            };

            var flipTail = flowDirection == EFlowDirection.Right ? WidgetRotation.Rotate180 : WidgetRotation.Rotate0;

            for (var i = 0; i < numberOfRepeats; i++)
            {
                tailLabel.RootCell.Subcells.Add(CreateArrowCell(flipTail, currentSku));
            }

            // Both fields are assigned before either notification is raised, so a listener
            // reacting to LeftLabel already sees the new RightLabel.
            _leftLabel = frontLabel;
            _rightLabel = tailLabel;

            OnPropertyChanged("LeftLabel");
            OnPropertyChanged("RightLabel");
        }

        private CellLayoutManager.Cell CreateArrowCell(WidgetRotation rotation, IDZConsumable currentSku)
        {
            var image = new ImageObject("aasd", GetArrow(PaperOrientation.Landscape, currentSku.LabelWidth))
            {
                Rotation = rotation
            };
            image.ScaleMode = ScaleMode.AspectCrop;
            SetImageColors(image, currentSku);

            return new CellLayoutManager.Cell(
                CellLayoutManager.Orientation.Vertical,
                CellLayoutManager.LengthMode.FixedSize,
                0,
                image);
        }

        /// <summary>
        /// The bitmap depends only on the tape width, and any width not listed falls back to the 53
        /// mm arrow.
        /// </summary>
        protected override BitmapSource GetArrow(PaperOrientation orientation, ELabelWidth labelWidth)
        {
            var name = string.Empty;
            int imageWidth;
            var imageHeight = 0;

            switch (labelWidth)
            {
                case ELabelWidth.W6:
                    name = "Arrow6mm.png";
                    imageWidth = 18;
                    imageHeight = 18;
                    break;
                case ELabelWidth.ThreeEighths:
                    name = "Arrow9mm.png";
                    imageWidth = 29;
                    imageHeight = 30;
                    break;
                case ELabelWidth.OneHalf:
                    name = "Arrow12mm.png";
                    imageWidth = 32;
                    imageHeight = 32;
                    break;
                case ELabelWidth.ThreeQuarter:
                    name = "Arrow19mm.png";
                    imageWidth = 58;
                    imageHeight = 58;
                    break;
                case ELabelWidth.One:
                    name = "Arrow24mm.png";
                    imageWidth = 77;
                    imageHeight = 78;
                    break;
                case ELabelWidth.W41:
                    name = "Arrow41mm.png";
                    imageWidth = 142;
                    imageHeight = 142;
                    break;
                default:
                    name = "Arrow53mm.png";
                    imageWidth = 190;
                    imageHeight = 190;
                    break;
            }

            // Setting both decode sizes fixes PixelWidth and PixelHeight to the table's values,
            // and those values drive the arrow-length calculation in UpdateMultiLabels.
            var image = new BitmapImage();
            image.BeginInit();
            image.DecodePixelWidth = imageWidth;
            image.DecodePixelHeight = imageHeight;
            image.UriSource = new Uri(string.Format(@"pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/Arrows/{0}", name));
            image.EndInit();

            return image;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new
                PropertyChangedEventArgs(PropertyName));
            }
        }
        #endregion
    }
}
