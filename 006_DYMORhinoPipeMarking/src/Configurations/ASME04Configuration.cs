/*
 * Builds the ASME04 pipe label, a portrait strip of repeated arrows whose fixed length is the pipe
 * circumference less leader and trailer. The MEF-exported class overrides ANSIConfiguration to
 * report portrait paper, no text and a need to rebuild when the diameter changes. UpdateLabel
 * picks a left, right or two-headed arrow, sizes the root cell from the diameter, and fills it
 * with as many copies as fit. GetArrow and GetBothArrow map each label width to an arrow bitmap
 * and the pixel size it is decoded at.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    [Export(typeof(IPipeMarkingConfiguration))]
    public class ASME04Configuration : ANSIConfiguration
    {
        #region Fields

        #endregion

        #region Constructor

        #endregion

        #region Properties
        public override EPipeConfiguration Type
        {
            get
            {
                return EPipeConfiguration.ASME04;
            }
        }

        public override string ImageSource
        {
            get
            {
                return "pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/ASME04_Right.png";
            }
        }

        /// <summary>
        /// UpdateLabel applies this portrait orientation to the label before it builds anything.
        /// </summary>
        public override PaperOrientation PaperOrientation
        {
            get
            {
                return PaperOrientation.Portrait;
            }
        }

        /// <summary>
        /// No text cell is placed on this label.
        /// </summary>
        public override bool HasText
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// UpdateLabel derives the label length from pipeDiameter, so a new diameter needs a new
        /// layout.
        /// </summary>
        public override bool RequiresUpdateOnDiameter
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods
        public override void UpdateLabel(ContinuousLabel label, TextObject textObj, EFlowDirection flowDirection, double pipeDiameter, IConsumable currentSku)
        {
            var sku = currentSku as IDZConsumable;
            if (sku == null)
            {
                return;
            }
            label.PaperOrientation = this.PaperOrientation;

            // This image is only measured for its Height, which decides how many repeats fit. Both
            // measures with the two-headed arrow; other directions measure with the portrait
            // single arrow.
            var image = flowDirection == EFlowDirection.Both ? GetBothArrow(currentSku.LabelWidth) : GetArrow(PaperOrientation.Portrait, currentSku.LabelWidth);
            // Left-pointing cell: the landscape arrow rotated 180 degrees and stretched with
            // ScaleMode.Fill to its cell.
            var ntObj = new ImageObject("aasd", GetArrow(PaperOrientation.Landscape, currentSku.LabelWidth));
            ntObj.Rotation = WidgetRotation.Rotate180;
            var ngImage = ntObj;
            ngImage.ScaleMode = ScaleMode.Fill;
            SetImageColors(ngImage, sku);
            var ngCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.PercentOfParent, 1, ngImage);
            // Right-pointing counterpart, built the same way but with no rotation.
            var pvObj = new ImageObject("aasd", GetArrow(PaperOrientation.Landscape, currentSku.LabelWidth));
            pvObj.Rotation = WidgetRotation.Rotate0;
            var pgImage = pvObj;
            pgImage.ScaleMode = ScaleMode.Fill;
            SetImageColors(pgImage, sku);
            var pgCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.PercentOfParent, 1, pgImage);
            // Old children are removed first. The vertical orientation stacks the repeats along
            // the portrait length.
            label.RootCell.Subcells.Clear();
            label.RootCell.SubcellsOrientation = CellLayoutManager.Orientation.Vertical;
            double leader = (currentSku.InternalPaperInfo as ContinuousPaperInfo).Leader;
            double trailer = (currentSku.InternalPaperInfo as ContinuousPaperInfo).Trailer;
            // The length starts as π times the diameter converted from twips to DIPs, then loses
            // the leader and trailer of the continuous paper.
            double totalLength = LengthConverters.TwipsToDips(pipeDiameter) * Math.PI;
            totalLength -= (leader + trailer);
            // Integer truncation drops any partial arrow. For example, 294.16 DIPs left after
            // leader and trailer with an arrow Height of 32 gives 294.16 / 32 = 9.19, so 9 copies.
            // A length at or below zero gives none.
            int repeats = (int)(totalLength / image.Height);

            // The root is fixed to the computed length, not to the summed size of the repeats.
            label.RootCell.LengthMode = CellLayoutManager.LengthMode.FixedSize;
            label.RootCell.Length = totalLength;

            // AutoSize template holding one arrow cell for the chosen direction; it is cloned
            // below.
            var repeatingCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.AutoSize, 0, null);
            // Left uses the rotated cell and Right the unrotated one. Any other value, such as
            // Both, uses the two-headed arrow at its original scale instead of Fill.
            if (flowDirection == EFlowDirection.Left)
            {
                repeatingCell.Subcells.Add(ngCell);
            }
            else if (flowDirection == EFlowDirection.Right)
            {
                repeatingCell.Subcells.Add(pgCell);
            }
            else
            {
                var bothObject = new ImageObject("aasd", GetBothArrow(currentSku.LabelWidth));
                bothObject.Rotation = WidgetRotation.Rotate0;
                var gImage = bothObject;
                gImage.ScaleMode = ScaleMode.Original;
                SetImageColors(gImage, sku);
                var gCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                    CellLayoutManager.LengthMode.PercentOfParent, 1, gImage);
                repeatingCell.Subcells.Add(gCell);
            }

            // Each repeat adds its own clone, so no cell instance is shared inside the root.
            for (int i = 0; i < repeats; i++)
            {
                label.RootCell.Subcells.Add(repeatingCell.Clone() as CellLayoutManager.Cell);
            }
            
        }

        /// <summary>
        /// No minimum is imposed here; the length is set from the diameter in UpdateLabel.
        /// </summary>
        public override double GetMinLength(ELabelWidth labelWidth, double pipeDiameter)
        {
            return 0;
        }

        /// <summary>
        /// Overrides the inherited loader and does not use orientation. Each label width picks a
        /// fixed arrow file and decode size: ELabelWidth.Two gives Arrow24mm.png at 77 × 78, and
        /// any width not listed falls to Arrow53mm.png at 190 × 190.
        /// </summary>
        protected override BitmapSource GetArrow(PaperOrientation orientation, ELabelWidth labelWidth)
        {
            string fileName = string.Empty;
            // Only decodePixelHeight starts with a value. Every switch branch assigns both
            // variables, which C# definite assignment needs before they are read below.
            int decodePixelWidth, decodePixelHeight = 0;
            switch (labelWidth)
            {
                case ELabelWidth.OneHalf:
                    {
                        fileName = "Arrow6mm.png";
                        decodePixelWidth = 18;
                        decodePixelHeight = 18;
                        break;
                    }
                case ELabelWidth.ThreeQuarter:
                    {
                        fileName = "Arrow9mm.png";
                        decodePixelWidth = 29;
                        decodePixelHeight = 30;
                        break;
                    }
                case ELabelWidth.One:
                    {
                        fileName = "Arrow12mm.png";
                        decodePixelWidth = 32;
                        decodePixelHeight = 32;
                        break;
                    }
                case ELabelWidth.OneAndAHalf:
                    {
                        fileName = "Arrow19mm.png";
                        decodePixelWidth = 58;
                        decodePixelHeight = 58;
                        break;
                    }
                case ELabelWidth.Two:
                    {
                        fileName = "Arrow24mm.png";
                        decodePixelWidth = 77;
                        decodePixelHeight = 78;
                        break;
                    }
                case ELabelWidth.Printable98mm:
                    {
                        fileName = "Arrow41mm.png";
                        decodePixelWidth = 142;
                        decodePixelHeight = 142;
                        break;
                    }
                default:
                    {
                        fileName = "Arrow53mm.png";
                        decodePixelWidth = 190;
                        decodePixelHeight = 190;
                        break;
                    }
            }
            var bitmap = new BitmapImage();
            // BitmapImage settings only take effect between BeginInit and EndInit. The decode
            // sizes make WPF decode the image at that pixel size rather than its native one.
            bitmap.BeginInit();
            bitmap.DecodePixelWidth = decodePixelWidth;
            bitmap.DecodePixelHeight = decodePixelHeight;
            // The pack URI loads the file from the arrow images compiled into this assembly's
            // resources.
            bitmap.UriSource = new Uri(string.Format("pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/Arrows/{0}", fileName));
            bitmap.EndInit();

            return bitmap;
        }
        /// <summary>
        /// Uses the same width table and decode sizes as GetArrow but loads the two-headed
        /// ArrowBoth files. It serves the Both direction in UpdateLabel.
        /// </summary>
        private BitmapSource GetBothArrow(ELabelWidth labelWidth)
        {
            string fileName = string.Empty;
            int decodePixelWidth, decodePixelHeight = 0;
            switch (labelWidth)
            {
                case ELabelWidth.OneHalf:
                    {
                        fileName = "ArrowBoth6mm.png";
                        decodePixelWidth = 18;
                        decodePixelHeight = 18;
                        break;
                    }
                case ELabelWidth.ThreeQuarter:
                    {
                        fileName = "ArrowBoth9mm.png";
                        decodePixelWidth = 29;
                        decodePixelHeight = 30;
                        break;
                    }
                case ELabelWidth.One:
                    {
                        fileName = "ArrowBoth12mm.png";
                        decodePixelWidth = 32;
                        decodePixelHeight = 32;
                        break;
                    }
                case ELabelWidth.OneAndAHalf:
                    {
                        fileName = "ArrowBoth19mm.png";
                        decodePixelWidth = 58;
                        decodePixelHeight = 58;
                        break;
                    }
                case ELabelWidth.Two:
                    {
                        fileName = "ArrowBoth24mm.png";
                        decodePixelWidth = 77;
                        decodePixelHeight = 78;
                        break;
                    }
                case ELabelWidth.Printable98mm:
                    {
                        fileName = "ArrowBoth41mm.png";
                        decodePixelWidth = 142;
                        decodePixelHeight = 142;
                        break;
                    }
                default:
                    {
                        fileName = "ArrowBoth53mm.png";
                        decodePixelWidth = 190;
                        decodePixelHeight = 190;
                        break;
                    }
            }
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.DecodePixelWidth = decodePixelWidth;
            bitmap.DecodePixelHeight = decodePixelHeight;
            bitmap.UriSource = new Uri(string.Format("pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/Arrows/{0}", fileName));
            bitmap.EndInit();

            return bitmap;
        }
        #endregion
    }
}
