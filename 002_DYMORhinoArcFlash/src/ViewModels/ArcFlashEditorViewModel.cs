/*
 * Editor view model for arc flash labels, marked with LabelEditorExport under the name
 * ArcFlashEditor for the RTK layout type. Initialize builds the model, merges the editor view and
 * template view resource dictionaries into the application resources, and then runs the base
 * initialization. It relays selected property changes of the model and the editor state as its own
 * notifications so that bindings refresh. It also supplies a template selector whose later
 * selection changes are passed to OnTemplateChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.ArcFlash.Models;
using DYMO.Rhino.ArcFlash.Templates;
using Microsoft.Practices.ServiceLocation;

namespace DYMO.Rhino.ArcFlash.ViewModels
{
    [LabelEditorExport("ArcFlashEditor", ELabelLayoutType.RTK)]
    public class ArcFlashEditorViewModel : TemplateObjectLayoutEditorViewModel<ArcFlashEditorState, ArcFlashEditorModel>,
                                              ILabelEditor
    {
        public override void Initialize()
        {
            InitializeModel();
            ResourceDictionary dictionary = new ResourceDictionary();
            // This is a relative pack URI: the assembly name DYMO.Rhino.ArcFlash, then ;component/
            // and the XAML path inside that assembly.
            dictionary.Source = new Uri("/DYMO.Rhino.ArcFlash;" + "component/Views/ArcFlashEditorView.xaml",
                UriKind.Relative);
            // Both dictionaries are merged before base.Initialize runs, so their resources are
            // already in place for the base initialization.
            Application.Current.Resources.MergedDictionaries.Add(dictionary);

            ResourceDictionary dictionary2 = new ResourceDictionary();
            dictionary2.Source = new Uri("/DYMO.Rhino.ArcFlash;" + "component/Templates/ArcFlashTemplateView.xaml",
                UriKind.Relative);
            Application.Current.Resources.MergedDictionaries.Add(dictionary2);

            base.Initialize();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Each handler has a matching removal in UnsubscribeToEvents; subscribing again
            // without removing first would deliver every notification twice.
            this._model.PropertyChanged += new PropertyChangedEventHandler(this._model_PropertyChanged);
            EditorState.PropertyChanged += new PropertyChangedEventHandler(this.EditorState_PropertyChanged);
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();

            // Each removal sits in its own try block, so a null model or state skips that removal
            // alone and the other removal still runs.
            try
            {
                this._model.PropertyChanged -= new PropertyChangedEventHandler(this._model_PropertyChanged);
            }
            catch (NullReferenceException)
            {
            }

            try
            {
                EditorState.PropertyChanged -= new PropertyChangedEventHandler(this.EditorState_PropertyChanged);
            }
            catch (NullReferenceException)
            {
            }
        }

        private void EditorState_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only the SHOW_OUTLINE change is relayed, as ShowOutline, whose getter reads the
            // state.
            if (args.PropertyName == TemplateObjectLayoutEditorState.SHOW_OUTLINE)
            {
                this.OnPropertyChanged("ShowOutline");
            }
        }

        private void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A new CurrentLabel can change what the label allows, so the properties that read
            // LabelHelper and PrintableArea are re-announced along with it.
            if (args.PropertyName == "CurrentLabel")
            {
                this.OnPropertyChanged("CanChangeLength");
                this.OnPropertyChanged("CanHaveSymmetericLabel");
                this.OnPropertyChanged("CurrentLabel");
                this.OnPropertyChanged("PrintableArea");
            }
            else if (args.PropertyName == "CurrentDropType")
            {
                this.OnPropertyChanged("CurrentDropType");
            }
        }

        public bool ShowOutline
        {
            get { return EditorState.ShowOutline; }
            set
            {
                EditorState.ShowOutline = value;
                OnPropertyChanged("ShowOutline");
            }
        }

        public bool CanChangeLength
        {
            get { return LabelHelper.CanChangeLength; }
        }

        public bool CanHaveSymmetericLabel
        {
            get { return LabelHelper.CanHaveSymmetericLabel; }
        }

        protected override object GetTemplateSelectorContent()
        {
            // A new adapter and view model are built on each call, from all available templates
            // and the cassette's related DZ SKU.
            var templateAdapter = new ArcFlashTemplateAdapter(
                ServiceLocator.Current.GetInstance<ITemplateService>().AvailableTemplates,
                this._model.ConsumableService.RelatedDZSKU,
                true);

            // The state's TemplateID preselects the matching template, and HighlightBrush becomes
            // the preview brush.
            var vm = new ArcFlashTemplateViewModel(
                templateAdapter,
                _model.ConsumableService.RelatedDZSKU,
                EditorState.TemplateID,
                HighlightBrush);

            // Because the subscription happens after construction, the constructor's preselection
            // never reaches OnTemplateChanged; only later picks do.
            vm.SelectedArcFlashTemplateChanged += new SelectedArcFlashTemplateChangedHandler(vm_SelectedArcFlashTemplateChanged);

            return vm;
        }

        private void vm_SelectedArcFlashTemplateChanged(ArcFlashTemplate newTemplate)
        {
            OnTemplateChanged(newTemplate);
        }
    }
}
