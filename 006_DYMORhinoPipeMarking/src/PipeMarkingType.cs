/*
 * Registers the pipe-marking label type as an ILabelType export. Its constructor sets the
 * metadata, editor name, job file extension, icon and a single PipeMarkingLabelFactory instance.
 * AllLabels lets the current configuration split a label into several when that configuration is
 * multi-label.
 */
using System;
using System.Windows.Media.Imaging;
using System.ComponentModel.Composition;
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.PipeMarking.Resources.LocalizationResources;

using System.Collections.Generic;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.PipeMarking
{
    [Export(typeof(ILabelType))]
    public class PipeMarkingType : BaseLabelType<PipeMarkingEditorState>
    {
        public PipeMarkingType() : base()
        {
            MetadataName = "Pipe Marking";
            DisplayName = PipMarkingLoc.LabelType;
            LabelLayout = ELabelLayoutType.CUSTOM;
            Editor = "PipeMarkingEditor";
            FileExtension = ".PMJob";
            ToolBoxItemList = ToolBoxItems.None;

            IsAutoLayout = true;
            TemplateType = ETemplateType.None;
            // One factory per type instance, so the factory's previous-value fields persist across
            // updates.
            LabelFactory = new PipeMarkingLabelFactory();
            SupportsDataGrid = false;
            EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/pipe-marking.png"));
            GroupType = ELabelTypeGroup.EngineeringCustom;
            DataRecallType = DataRecallLauout.Auto;
            SupportsAutomapping = false;
            SupportsMultiLabel = true;
            
            // This printer is listed as excluded for the pipe-marking label type.
            ExcludedPrinters.Add("DYMO XTL 300");
        }

        public override List<Label> AllLabels(Label label)
        {
            // Non-multi-label configurations keep the base behaviour; otherwise the configuration
            // returns the labels in order.
            if (EditorState.CurrentLabelConfiguration.IsMultiLabel == false)
            {                         
                return base.AllLabels(label);
            }         
           
            return EditorState.CurrentLabelConfiguration.AllLabelsInOrder(label);
        }
    }
}
