/*
 * Exports the arc flash label type through MEF and sets its editor name, job and template file
 * extensions, excluded SKUs and printer, and toolbox positions. The label factory follows the
 * current cassette: die-cut cassettes get a fixed-length factory and others an object layout
 * factory, and the choice is made again each time Create runs. The right-hand panel is built
 * lazily from a template view model. Its adapter is filled from the template service and the
 * related cassette with compatibility filtering turned off. Read before that, the TemplateAdapter
 * property instead creates an empty adapter.
 */
using DYMO.Common;
using DYMO.Rhino.ArcFlash.Templates;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.DataSerialization;
using DYMO.WPFCommon.MVVM;
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using DYMO.Rhino.ArcFlash.Resources.LocalizationResources;

namespace DYMO.Rhino.ArcFlash
{
    [Export(typeof(ILabelType))]
    public class ArcFlashLabelType : BaseLabelType<ArcFlashEditorState>
    {
        public ArcFlashLabelType()
        {
            MetadataName = "Arc Flash";
            DisplayName = ArcFlashLoc.ArcFlash;
            LabelLayout = ELabelLayoutType.RTK;
            Editor = "ArcFlashEditor";
            FileExtension = ".AFJob";
            TemplateExtension = ".AFTemplate";
            // This is only the starting factory; Create and SetCurrentLabelFactory replace it
            // according to whether the cassette is die-cut.
            LabelFactory = new FixedLengthLabelFactory();
            DefaultDataSerializationDirection = ESerializationDirection.Writing;
            TemplateType = ETemplateType.Template;

            DataRecallType = DataRecallLauout.Multiple;
            
            EditorIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.ArcFlash;component/Resources/Images/arc-flash.png"));

            GroupType = ELabelTypeGroup.ArcFlash;

            ExcludedSKUs.Add("RTKCaution");
            ExcludedSKUs.Add("RTKNotice");
            ToolBoxPosition.Add(44);
            ToolBoxPosition.Add(246);
            ExcludedPrinters.Add("DYMO XTL 300");
        }

        private ArcFlashTemplateViewModel vm;

        public override string ErrorMessage
        {
            get
            {
                // A null result means the template service reports templates available for this
                // label type.
                if (!TemplateService.AreTemplatesAvailable(this))
                {
                    return ArcFlashLoc.NoTemplates;
                }
                else
                {
                    return null;
                }
            }
        }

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
        public override DLS.Runtime.Label Create()
        {
            // The factory is refreshed before the base class builds the label, so a cassette
            // switched since the last call yields the matching kind of label.
            SetCurrentLabelFactory(CurrentSKU.IsDieCut);

            return base.Create();
        }

        #region Visuals

        ITemplateAdapter TemplateAdapterProperty;
        public override ITemplateAdapter TemplateAdapter
        {
            get
            {
                // This lazily creates an adapter with no template pack; setTemplateViewModel
                // overwrites this field with a filled adapter, so which one is returned depends on
                // whether the right panel was built first.
                if (TemplateAdapterProperty == null)
                {
                    TemplateAdapterProperty = new ArcFlashTemplateAdapter();
                }

                return TemplateAdapterProperty;
            }
        }


        UserControl leftControlProperty;
        public override UserControl leftControl
        {
            get
            {
                return leftControlProperty;
            }
            set
            {
                leftControlProperty = value;
            }
        }

        UserControl rightControlProperty;
        public override UserControl rightControl
        {
            get
            {
                if (rightControlProperty == null)
                {
                    // The view model, and with it the filled adapter, is created only the first
                    // time the right panel is read.
                    if (vm == null)
                    {
                        setTemplateViewModel();
                    }

                    rightControlProperty = new DisplayTemplate(EditorIcon);
                    rightControlProperty.DataContext = vm;
                }

                return rightControlProperty;
            }
            set
            {
                rightControlProperty = value;
            }
        }
        private void setTemplateViewModel()
        {
            // Compatibility checking is passed as false, so the panel's filter lets every template
            // through whatever the current cassette is.
            this.TemplateAdapterProperty = new ArcFlashTemplateAdapter(this.TemplateService.GetTemplates(this), this.ConsumableService.RelatedDZSKU, false);
            vm = new ArcFlashTemplateViewModel(TemplateAdapter, this.ConsumableService.RelatedDZSKU, null, this.ConsumableService.RelatedDZSKU.HighlightBrush, true);
        }
        #endregion

    }
}
