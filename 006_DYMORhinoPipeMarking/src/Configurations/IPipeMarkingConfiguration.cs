/*
 * Declares the contract each pipe-marking layout implements. The editor view model calls it to
 * build recommendation messages from the pipe diameter, the label width and the measure units.
 */
using System;
using System.Collections.Generic;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.PipeMarking.Resources.LocalizationResources;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    public interface IPipeMarkingConfiguration
    {
        string ImageSource { get; }
        string Name { get; }
        bool IsMultiLabel { get; }
        bool HasText { get; }
        bool RequiresUpdateOnDiameter { get; }
        EPipeConfiguration Type { get; }
        PaperOrientation PaperOrientation { get; }

        List<Label> AllLabelsInOrder(Label label);
        
        void UpdateLabel(ContinuousLabel label, TextObject textObject, EFlowDirection flowDirection, double pipeDiameter, IConsumable currentSku);

        double GetMinLength(ELabelWidth width, double pipeDiameter);

        /// <summary>
        /// The view model treats a null or empty result as no recommendation and hides the
        /// tape-width balloon.
        /// </summary>
        string GetRecommendedTapeSize(double pipeDiameter, ELabelWidth labelWidth, MeasureUnits units);

        /// <summary>
        /// A null or empty result leaves the previously shown font-size message unchanged.
        /// </summary>
        string GetRecommendedFontSize(double pipeDiameter, ELabelWidth labelWidth, MeasureUnits units, double fontSize);
    }
}
