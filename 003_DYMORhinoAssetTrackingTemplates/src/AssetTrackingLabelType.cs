/*
 * Describes the asset tracking label type; the constructor fixes its names, layout, editor, job
 * and template file extensions, label factory and icon. The template picker's two panes are built
 * lazily on first read and share one view model: the left filter pane binds to its TemplateData
 * and the right display pane binds to the view model itself. Until either pane is requested,
 * TemplateAdapter hands out an adapter built without a template pack.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.Rhino.AssetTracking.Templates;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.DataSerialization;

namespace DYMO.Rhino.AssetTracking
{
    [Export(typeof(ILabelType))]
    public class AssetTrackingLabelType : BaseLabelType<AssetTrackingEditorState>
    {
        private AssetTemplateViewModel _vm;
        private ITemplateAdapter _templateAdapter;
        private UserControl _leftControl;
        private UserControl _rightControl;

        public AssetTrackingLabelType()
        {
            MetadataName = MetadataValues.ASSET_TRACKING_LABELTYPE;
            DisplayName = MetadataValues.ASSET_TRACKING_LABELTYPE;
            LabelLayout = ELabelLayoutType.AssetTracking;
            Editor = MetadataValues.ASSET_TRACKING_EDITOR;
            FileExtension = ".ATJob";
            TemplateExtension = ".ATTemplate";
            LabelFactory = new ObjectLayoutLabelFactory();
            DefaultDataSerializationDirection = ESerializationDirection.Writing;
            TemplateType = ETemplateType.Layout;
            DataRecallType = DataRecallLauout.Multiple;
            GroupType = ELabelTypeGroup.Management;
            EditorIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.AssetTracking;component/Resources/Images/asset-tracking.png"));
        }

        public override ITemplateAdapter TemplateAdapter
        {
            // Before SetTemplateViewModel has run, this creates a parameterless adapter; once it
            // runs, the pack adapter replaces _templateAdapter, and later reads return that one.
            get { return _templateAdapter ?? (_templateAdapter = new AssetTemplateAdapter()); }
        }

        public override UserControl leftControl
        {
            get
            {
                if (_leftControl == null)
                {
                    SetTemplateViewModel();
                    _leftControl = new FilterControl { DataContext = _vm.TemplateData };
                }
                return _leftControl;
            }
            // Assigning a control replaces the lazily built one, and assigning null makes the next
            // read build a new one.
            set { _leftControl = value; }
        }

        public override UserControl rightControl
        {
            get
            {
                if (_rightControl == null)
                {
                    SetTemplateViewModel();
                    _rightControl = new DisplayTemplate(EditorIcon) { DataContext = _vm };
                }
                return _rightControl;
            }
            set { _rightControl = value; }
        }

        private void SetTemplateViewModel()
        {
            // The guard makes the first pane request build both the adapter and the view model,
            // and the second request reuse them.
            if (_vm != null)
            {
                return;
            }
            // Compatibility checking is off (false), so the panes list every template the service
            // returns for this type, whatever cassette is loaded.
            _templateAdapter = new AssetTemplateAdapter(TemplateService.GetTemplates(this), ConsumableService.RelatedDZSKU, false);
            _vm = new AssetTemplateViewModel(_templateAdapter, ConsumableService.RelatedDZSKU, null, ConsumableService.RelatedDZSKU.HighlightBrush);
        }
    }
}
