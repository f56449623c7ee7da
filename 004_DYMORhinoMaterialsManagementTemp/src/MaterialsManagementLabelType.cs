/*
 * Registers the materials management label type with MEF as an ILabelType and sets its fixed
 * values: metadata and editor names, job and template extensions, the object layout label factory,
 * the asset tracking layout and the icon. The two template panels are built lazily and share one
 * data context. Reading rightControl first reads leftControl. The first read of leftControl
 * replaces the stored template adapter with one built from this type's templates and
 * ConsumableService.RelatedDZSKU, then wraps it in a filter control. Until that first read,
 * TemplateAdapter hands out an adapter made by the parameterless constructor.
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
using DYMO.Rhino.MaterialsManagement.Resources.LocalizationResources;
using DYMO.Rhino.MaterialsManagement.Templates;
using DYMO.WPFCommon.DataSerialization;

namespace DYMO.Rhino.MaterialsManagement
{
    [Export(typeof(ILabelType))]
    public class MaterialsManagementLabelType : BaseLabelType<MaterialsManagementEditorState>
    {
        private ITemplateAdapter _templateAdapter;
        private UserControl _leftControl;
        private UserControl _rightControl;

        public MaterialsManagementLabelType()
        {
            MetadataName = MetadataValues.MATERIALS_MANAGEMENT_LABELTYPE;
            DisplayName = MaterialsManagementLoc.MaterialsManagement;
            LabelLayout = ELabelLayoutType.AssetTracking;
            Editor = MetadataValues.MATERIALS_MANAGEMENT_EDITOR;
            FileExtension = ".MMJob";
            TemplateExtension = ".MMTemplate";
            LabelFactory = new ObjectLayoutLabelFactory();
            DefaultDataSerializationDirection = ESerializationDirection.Writing;
            TemplateType = ETemplateType.Layout;
            DataRecallType = DataRecallLauout.Multiple;
            GroupType = ELabelTypeGroup.Management;
            // The pack URI loads the icon from a resource inside this assembly, and the same icon
            // is passed on to the right-hand template display.
            EditorIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.MaterialsManagement;component/Resources/Images/materials-management.png"));
        }

        public override ITemplateAdapter TemplateAdapter
        {
            get { return _templateAdapter ?? (_templateAdapter = new MaterialsManagementTemplateAdapter()); }
        }

        public override UserControl leftControl
        {
            get
            {
                if (_leftControl == null)
                {
                    // This overwrites whatever TemplateAdapter may already have created, so after
                    // the first read the property returns this populated adapter.
                    _templateAdapter = new MaterialsManagementTemplateAdapter(TemplateService.GetTemplates(this), ConsumableService.RelatedDZSKU, false);
                    _leftControl = new FilterControl { DataContext = _templateAdapter };
                }
                return _leftControl;
            }
            set { _leftControl = value; }
        }

        public override UserControl rightControl
        {
            // Reading leftControl here creates it if needed, so both panels bind to the same
            // adapter object when the display is created.
            get { return _rightControl ?? (_rightControl = new DisplayTemplate(EditorIcon) { DataContext = leftControl.DataContext }); }
            set { _rightControl = value; }
        }
    }
}
