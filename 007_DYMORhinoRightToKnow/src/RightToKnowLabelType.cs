/*
 * Registers the RightToKnow label type with MEF as an ILabelType: fixed-length labels in the
 * safety group, with their own job and template extensions. Its metadata name is also used as the
 * display name. ErrorMessage is null while this type has templates, and the localized NoTemplates
 * text otherwise. The template panels are built lazily. The first read of leftControl replaces the
 * stored adapter with one built from this type's templates and ConsumableService.RelatedDZSKU, and
 * rightControl binds to that same adapter.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.RightToKnow.Resources.LocalizationResources;
using DYMO.Rhino.RightToKnow.Templates;
using DYMO.WPFCommon.DataSerialization;

namespace DYMO.Rhino.RightToKnow
{
    [Export(typeof(ILabelType))]
    public class RightToKnowLabelType : BaseLabelType<RightToKnowEditorState>
    {
        private ITemplateAdapter _templateAdapter;
        private UserControl _leftControl;
        private UserControl _rightControl;

        public RightToKnowLabelType()
        {
            MetadataName = MetadataValues.RTK_LABELTYPE;
            DisplayName = MetadataValues.RTK_LABELTYPE;
            LabelLayout = ELabelLayoutType.RightToKnow;
            Editor = MetadataValues.RTK_EDITOR;
            FileExtension = ".RTKJob";
            TemplateExtension = ".RTKTemplate";
            LabelFactory = new FixedLengthLabelFactory();
            DefaultDataSerializationDirection = ESerializationDirection.Writing;
            TemplateType = ETemplateType.Layout;
            DataRecallType = DataRecallLauout.Multiple;
            GroupType = ELabelTypeGroup.Safety;
            EditorIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.RightToKnow;component/Resources/Images/right-to-know.png"));
        }

        public override string ErrorMessage
        {
            get { return TemplateService.AreTemplatesAvailable(this) ? null : RightToKnowLoc.NoTemplates; }
        }

        public override ITemplateAdapter TemplateAdapter
        {
            // The parameterless RTKTemplateAdapter leaves Templates null; leftControl swaps in a
            // populated adapter on its first read.
            get { return _templateAdapter ?? (_templateAdapter = new RTKTemplateAdapter()); }
        }

        public override UserControl leftControl
        {
            get
            {
                if (_leftControl == null)
                {
                    // False turns off the cassette compatibility filter, so every template in the
                    // pack is listed.
                    _templateAdapter = new RTKTemplateAdapter(TemplateService.GetTemplates(this), ConsumableService.RelatedDZSKU, false);
                    _leftControl = new FilterControl { DataContext = _templateAdapter };
                }
                return _leftControl;
            }
            set { _leftControl = value; }
        }

        public override UserControl rightControl
        {
            // Reading leftControl creates it if needed, so the display shares the filter control's
            // adapter.
            get { return _rightControl ?? (_rightControl = new DisplayTemplate(EditorIcon) { DataContext = leftControl.DataContext }); }
            set { _rightControl = value; }
        }
    }
}
