/*
 * Builds the ASME01 pipe label layout on top of the ANSI sizing rules, and exports it through MEF
 * as an IPipeMarkingConfiguration. UpdateLabel rebuilds the label's root cell as one horizontal
 * row: an optional arrow area, the text cell, then another optional arrow area, with the flow
 * direction deciding which arrows appear. Arrow images take their colors from the current supply.
 */
using DYMO.Rhino.PipeMarking.Resources.LocalizationResources;
using DYMO.DLS.Runtime;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.Rhino.Common;
using System.ComponentModel.Composition;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    [Export(typeof(IPipeMarkingConfiguration))]
    public class ASME01Configuration : ANSIConfiguration
    {
        public override EPipeConfiguration Type
        {
            get
            {
                return EPipeConfiguration.ASME01;
            }
        }

        public override string ImageSource
        {
            get
            {
                return "pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/ASME01_Right.png";
            }
        }

        public override void UpdateLabel(ContinuousLabel label, TextObject textObj, EFlowDirection flowDirection, double pipeDiameter, IConsumable currentSku)
        {
            // Only an IDZConsumable supplies the colors that SetImageColors reads, so any other
            // supply leaves the label untouched.
            if (!(currentSku is IDZConsumable))
            {
                return;
            }

            IDZConsumable dymoSku = currentSku as IDZConsumable;

            label.PaperOrientation = PaperOrientation;

            // This auto-sized cell, named leftArrowCell, holds the text object and sits between
            // the two arrow areas.
            CellLayoutManager.Cell leftArrowCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal, CellLayoutManager.LengthMode.AutoSize, 1, textObj);
            ContinuousPaperInfo ci = currentSku.InternalPaperInfo as ContinuousPaperInfo;
            double areaWidth = ci.PrintableWidth;            
            // The left arrow reuses the landscape arrow bitmap, rotated 180 degrees so that it
            // points the opposite way.
            ImageObject leftArrow = new ImageObject("aasd", GetArrow(DYMO.Common.PaperOrientation.Landscape, currentSku.LabelWidth))
            {
                Rotation = DYMO.Common.WidgetRotation.Rotate180,
                
            };
            SetImageColors(leftArrow, dymoSku);
            // Each arrow area is fixed at 1.5 times the printable width, so a printable width of
            // 1000 gives arrow cells of 1500 in the same units.
            CellLayoutManager.Cell leftArrowAreaCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal, CellLayoutManager.LengthMode.FixedSize, areaWidth * 1.5, leftArrow);

            ImageObject rightArrow = new ImageObject("aasd", GetArrow(DYMO.Common.PaperOrientation.Landscape, currentSku.LabelWidth))
            {
                Rotation = DYMO.Common.WidgetRotation.Rotate0,
            };
            SetImageColors(rightArrow, dymoSku);
            CellLayoutManager.Cell rightArrowAreaCell = new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal, CellLayoutManager.LengthMode.FixedSize, areaWidth * 1.5, rightArrow);

            label.RootCell.LengthMode = DYMO.DLS.Runtime.CellLayoutManager.LengthMode.AutoSize;
            label.RootCell.SubcellsOrientation = DYMO.DLS.Runtime.CellLayoutManager.Orientation.Horizontal;
            // Clearing first stops repeated calls from piling up cells. The order of the Add calls
            // sets the left-to-right order, and any direction other than Left, Right or Both
            // leaves only the text cell.
            label.RootCell.Subcells.Clear();
            if (flowDirection == EFlowDirection.Left || flowDirection == EFlowDirection.Both)
            {
                label.RootCell.Subcells.Add(leftArrowAreaCell);
            }

            label.RootCell.Subcells.Add(leftArrowCell);

            if (flowDirection == EFlowDirection.Right || flowDirection == EFlowDirection.Both)
            {
                label.RootCell.Subcells.Add(rightArrowAreaCell);
            }
        }
    }
}
