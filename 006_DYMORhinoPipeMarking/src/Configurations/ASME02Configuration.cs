/*
 * Builds the ASME02 pipe label: one horizontal row with an arrow image at each end and the text
 * between them. The class is exported through MEF as an IPipeMarkingConfiguration and reports its
 * type and preview image. Paper orientation, arrow loading and image coloring come from
 * ANSIConfiguration. UpdateLabel replaces the root cell's children on every call.
 */
using System.ComponentModel.Composition;
using DYMO.Common;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    [Export(typeof(IPipeMarkingConfiguration))]
    public class ASME02Configuration : ANSIConfiguration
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
                return EPipeConfiguration.ASME02;
            }
        }

        public override string ImageSource
        {
            get
            {
                return "pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/ASME02_Right.png";
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Leaves the label unchanged unless the consumable is an IDZConsumable, because the cast
        /// value is what the image coloring calls receive.
        /// </summary>
        public override void UpdateLabel(ContinuousLabel label, TextObject textObj, EFlowDirection flowDirection, double pipeDiameter, IConsumable currentSku)
        {
            var sku = currentSku as IDZConsumable;
            if (sku == null)
            {
                return;
            }
            label.PaperOrientation = this.PaperOrientation;

            // The text cell's length is a percentage of its parent (1 meaning all of it), so it
            // takes the room that the two fixed arrow cells leave.
            var textCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                CellLayoutManager.LengthMode.PercentOfParent, 1, textObj);
            var internalPaperInfo = currentSku.InternalPaperInfo as ContinuousPaperInfo;
            double printableWidth = internalPaperInfo.PrintableWidth;
            // For Right, this arrow and the right arrow both get Rotate0. For Left, both get
            // Rotate180. For Both, this arrow gets Rotate180 and the right one gets Rotate0, so
            // the two point opposite ways.
            WidgetRotation rotation = flowDirection == EFlowDirection.Right ? WidgetRotation.Rotate0 : WidgetRotation.Rotate180;
            var leftObj = new ImageObject("aasd", GetArrow(PaperOrientation.Landscape, currentSku.LabelWidth));
            leftObj.Rotation = rotation;
            var leftImage = leftObj;
            SetImageColors(leftImage, sku);
            // Each arrow cell is fixed at 1.5 times the printable width of the continuous paper.
            // For example, a printable width of 40 gives 1.5 × 40 = 60.
            var leftCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                            CellLayoutManager.LengthMode.FixedSize, printableWidth * 1.5 , leftImage);
            WidgetRotation rightRotation = flowDirection == EFlowDirection.Left ? WidgetRotation.Rotate180 : WidgetRotation.Rotate0;
            var rightObj = new ImageObject("aasd", GetArrow(PaperOrientation.Landscape, currentSku.LabelWidth));
            rightObj.Rotation = rightRotation;
            var rigthImage = rightObj;
            SetImageColors(rigthImage, sku);
            var rightCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                            CellLayoutManager.LengthMode.FixedSize, printableWidth * 1.5 , rigthImage);

            label.RootCell.LengthMode = CellLayoutManager.LengthMode.AutoSize;
            label.RootCell.SubcellsOrientation = CellLayoutManager.Orientation.Horizontal;
            // Clearing first stops repeated calls from piling up cells. The cells go in as left
            // arrow, text, right arrow, and AutoSize lets the root length follow that content.
            label.RootCell.Subcells.Clear();
            label.RootCell.Subcells.Add(leftCell);
            label.RootCell.Subcells.Add(textCell);
            label.RootCell.Subcells.Add(rightCell);
            
        }
        #endregion
    }
}
