/*
 * Describes the general label type, exported as an ILabelType, whose name, layouts, editor key,
 * file extension, icon and grouping are all fixed in the constructor. The label factory depends on
 * whether the current SKU is die-cut. That choice is redone before each Create and Update because
 * the loaded consumable can change between calls, and the editor model also re-selects it when a
 * consumable change starts or auto-resize toggles.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.General.Resources.LocalizationResources;
using LocalizationResources = DYMO.Rhino.General.Resources.LocalizationResources;
using DYMO.WPFCommon.DataSerialization;
using System;
using System.Windows.Media.Imaging;
using System.ComponentModel.Composition;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino.General
{
    [Export(typeof(ILabelType))]
    public class GeneralLabelType : BaseLabelType<GeneralEditorState>
    {
        public GeneralLabelType()
        {
            MetadataName = "General";

            DisplayName = LocalizationResources.GeneralEditorResources.LabelType;

            LabelLayout = ELabelLayoutType.OR | ELabelLayoutType.LO | ELabelLayoutType.LL;

            Editor = "GeneralEditor";

            FileExtension = ".GenJob";

            // Picks an initial factory from whatever SKU is loaded when the type is constructed.
            SetCurrentLabelFactory(CurrentSKU.IsDieCut);

            DefaultDataSerializationDirection = ESerializationDirection.Read;

            DataRecallType = DataRecallLauout.Layout;

            EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.General;component/Resources/Images/general.png"));

            GroupType = ELabelTypeGroup.Common;

            TemplateType = ETemplateType.Address;

            ToolBoxPosition.Add(44);

            ToolBoxPosition.Add(246);
        }

        #region Label Type Interface Overrides

        /// <summary>
        /// Die-cut stock gets a fixed-length factory; continuous stock gets an object-layout
        /// factory.
        /// </summary>
        public void SetCurrentLabelFactory(bool IsDieCut)
        {
            if (IsDieCut)
            {
                LabelFactory = new FixedLengthLabelFactory();
            }
            else
            {
                LabelFactory = new ObjectLayoutLabelFactory();
            }
        }
       

        /// <summary>
        /// Re-selecting here makes base.Create use a factory matching the SKU loaded at call time
        /// rather than at construction.
        /// </summary>
        public override Label Create()
        {
            SetCurrentLabelFactory(CurrentSKU.IsDieCut);
            return base.Create();
        }

        /// <summary>
        /// Same re-selection as Create, so updating an existing label also follows the current
        /// stock type.
        /// </summary>
        public override void Update(Label label)
        {
            SetCurrentLabelFactory(CurrentSKU.IsDieCut);
            base.Update(label);
        }

        #endregion
    }
}
