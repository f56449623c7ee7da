/*
 * Registers the heat shrink label type for MEF discovery as an ILabelType and sets its fixed
 * metadata, file extension, serialization direction and toolbox settings. Which factory builds
 * labels depends on whether the current SKU is die cut. That choice is made in the constructor,
 * again in every Create call, and from outside through SetCurrentLabelFactory, which the editor
 * model calls when a consumable change starts.
 */
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.HeatShrink.Resources.LocalizationResources;
using DYMO.WPFCommon.DataSerialization;
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
namespace DYMO.Rhino.HeatShrink
{
    [Export(typeof(ILabelType))]
    public class HeatShrinkLabelType : BaseLabelType<HeatShrinkEditorState>
    {
        public HeatShrinkLabelType()
        {
            MetadataName = "Heat Shrink";
            DisplayName = HeatShrinkEditorResources.LabelType;
            // Both die-cut layouts are combined as flags, so this type matches a cassette that has
            // either one.
            LabelLayout = ELabelLayoutType.DIE_CUT_ON_TAPE | ELabelLayoutType.DIE_CUT_ON_ROLL;
            Editor = "HeatShrinkEditor";
            FileExtension = ".HSTJob";
            SetCurrentLabelFactory(CurrentSKU.IsDieCut);
            //by default we allow to import only binary types
            DefaultDataSerializationDirection = ESerializationDirection.BIDIRECTIONAL_BINARY;
            TemplateType = ETemplateType.CableWrapping;
            ToolBoxItemList = (ToolBoxItems)15;
            EditorIcon = new BitmapImage(new System.Uri("pack://application:,,,/DYMO.Rhino.HeatShrink;component/Resources/Images/heat-shrink-tube.png"));
            GroupType = ELabelTypeGroup.ORGANIZATION;
            ToolBoxPosition.Add(55);
            ToolBoxPosition.Add(175);

            // when heatshrink new label is different with recall data
            DataRecallType = DataRecallLauout.NO_RECALL;
        }

        /// <summary>
        /// Die-cut stock gets the fixed-length factory and any other stock gets the heat shrink
        /// layout factory, whose length never drops below the model's minimum. The last call wins.
        /// </summary>
        public void SetCurrentLabelFactory(bool IsDieCut)
        {
            if (IsDieCut)
                LabelFactory = new FixedLengthLabelFactory();
            else
                LabelFactory = new HeatShrinkObjectLayoutFactory();
        }

        /// <summary>
        /// The factory is picked again from the current SKU just before the base builds the label,
        /// so a SKU change made after construction is still respected.
        /// </summary>
        public override DYMO.DLS.Runtime.Label Create()
        {
            SetCurrentLabelFactory(CurrentSKU.IsDieCut);
            return base.Create();
        }
    }
}
