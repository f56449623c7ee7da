/*
 * Acts as the label editor registered for the asset tracking layout. Initialize builds the model,
 * merges two XAML resource dictionaries into the application resources and then runs the base
 * initialization. Model and editor-state change events are re-raised under this class's own
 * property names. GetTemplateSelectorContent builds an adapter and an AssetTemplateViewModel from
 * the template service and the consumable's related cassette, and routes later selections into
 * OnTemplateChanged.
 */
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.MetadataHelpers;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel;
using System.Windows;

namespace DYMO.Rhino.AssetTracking.ViewModels
{
    [LabelEditorExport("AssetTrackingEditor", ELabelLayoutType.AssetTracking)]
    public class AssetTrackingEditorViewModel : TemplateObjectLayoutEditorViewModel<AssetTrackingEditorState, Models.AssetTrackingEditorModel>, ILabelEditor
    {
        public override void Initialize()
        {
            // The model is built first, and both dictionaries are merged before base.Initialize
            // runs.
            base.InitializeModel();
            var dict = new ResourceDictionary();
            dict.Source = new System.Uri(@"/DYMO.Rhino.AssetTracking;component/Views/AssetTrackingEditorView.xaml", UriKind.Relative);
            Application.Current.Resources.MergedDictionaries.Add(dict);

            var assetTemplateDict = new ResourceDictionary();
            assetTemplateDict.Source = new System.Uri(@"/DYMO.Rhino.AssetTracking;component/Templates/AssetTemplateView.xaml", UriKind.Relative);
            Application.Current.Resources.MergedDictionaries.Add(assetTemplateDict);
            base.Initialize();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            this._model.PropertyChanged += _model_PropertyChanged;
            this.EditorState.PropertyChanged += EditorState_PropertyChanged;
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();
            // Each removal sits in its own try, so a null _model does not prevent the EditorState
            // handler from being removed. The NullReferenceException is swallowed.
            try
            {
                this._model.PropertyChanged -= _model_PropertyChanged;
            }
            catch (NullReferenceException)
            {
            }

            try
            {
                this.EditorState.PropertyChanged -= EditorState_PropertyChanged;
            }
            catch (NullReferenceException)
            {
            }
        }

        void EditorState_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                // Only the outline flag is forwarded, and every other state property is ignored
                // here.
                case DYMO.Rhino.Common.EditorBaseClasses.TemplateObjectLayoutEditorState.SHOW_OUTLINE:
                    OnPropertyChanged("ShowOutline");
                    break;
                default:
                    break;
            }
        }

        private void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                // A label change re-raises the dependent properties, so bindings re-read
                // CanChangeLength and CanHaveSymmetericLabel from LabelHelper.
                case "CurrentLabel":
                    OnPropertyChanged("CanChangeLength");
                    OnPropertyChanged("CanHaveSymmetericLabel");
                    OnPropertyChanged("CurrentLabel");
                    OnPropertyChanged("PrintableArea");
                    break;
                case "CurrentDropType":
                    OnPropertyChanged("CurrentDropType");
                    break;
            }
        }

        public bool ShowOutline
        {
            get
            {
                return this.EditorState.ShowOutline;
            }
            set
            {
                // The value is stored only in EditorState, and this view model keeps no copy of
                // it.
                this.EditorState.ShowOutline = value;
                OnPropertyChanged("ShowOutline");
            }
        }

        public bool CanChangeLength
        {
            get
            {
                return LabelHelper.CanChangeLength;
            }
        }
        public bool CanHaveSymmetericLabel
        {
            get
            {
                return LabelHelper.CanHaveSymmetericLabel;
            }
        }

        protected override object GetTemplateSelectorContent()
        {
            // The same RelatedDZSKU consumable feeds both the adapter and the view model's
            // cassette.
            var adapter = new Templates.AssetTemplateAdapter(ServiceLocator.Current.GetInstance<Rhino.Common.Interfaces.Services.ITemplateService>().AvailableTemplates, this._model.ConsumableService.RelatedDZSKU, true);
            var vm = new Templates.AssetTemplateViewModel(adapter, this._model.ConsumableService.RelatedDZSKU, this.EditorState.TemplateID, this.HighlightBrush);
            // The handler is attached after construction, so the preselection made from
            // EditorState.TemplateID does not call OnTemplateChanged.
            vm.SelectedAssetTrackingTemplateChanged += vm_SelectedAssetTrackingTemplateChanged;
            return vm;
        }

        void vm_SelectedAssetTrackingTemplateChanged(Templates.AssetTemplate newTemplate)
        {
            OnTemplateChanged(newTemplate);
         }

    }
}
