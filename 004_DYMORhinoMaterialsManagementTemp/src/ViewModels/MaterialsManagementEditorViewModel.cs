/*
 * Editor view model for materials management labels, exported under the name
 * MaterialsManagementEditor for the asset tracking layout. Initialize builds the model, merges the
 * editor view's resource dictionary into the application resources, and only then runs the base
 * initialization. It exposes the outline switch and two label-helper capabilities to the view. It
 * also gives the template selector an adapter whose current-item changes become template changes.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.MaterialsManagement.Models;
using DYMO.Rhino.MaterialsManagement.Templates;
using Microsoft.Practices.ServiceLocation;

namespace DYMO.Rhino.MaterialsManagement.ViewModels
{
    [LabelEditorExport("MaterialsManagementEditor", ELabelLayoutType.AssetTracking)]
    public class MaterialsManagementEditorViewModel : TemplateObjectLayoutEditorViewModel<MaterialsManagementEditorState, MaterialsManagementEditorModel>,
                                                      ILabelEditor
    {
        public override void Initialize()
        {
            InitializeModel();
            var dictionary = new ResourceDictionary();
            dictionary.Source = new Uri("/DYMO.Rhino.MaterialsManagement;component/Views/MaterialsManagementEditorView.xaml", UriKind.Relative);
            // The dictionary is added to the application-wide resources, so Application.Current
            // must be set when this runs.
            Application.Current.Resources.MergedDictionaries.Add(dictionary);
            base.Initialize();
        }

        public bool ShowOutline
        {
            get { return EditorState.ShowOutline; }
            set
            {
                // The value is stored in the editor state, not in this view model; the
                // notification raised here serves bindings on this view model.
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
            var adapter = new MaterialsManagementTemplateAdapter(
                ServiceLocator.Current.GetInstance<ITemplateService>().AvailableTemplates,
                _model.ConsumableService.RelatedDZSKU,
                true);
            // A filter refresh resets the list (and moves its current item) before it reports the current item changed;
            // only a template the user makes current is applied.
            bool refreshed = false;
            // Every move of the current item first clears the flag, so a refresh seen earlier does
            // not block a later user choice.
            adapter.Templates.CurrentChanging += (sender, args) => refreshed = false;
            ((INotifyCollectionChanged)adapter.Templates).CollectionChanged += (sender, args) => refreshed = true;
            adapter.Templates.CurrentChanged += (sender, args) =>
            {
                if (!refreshed)
                {
                    // A current item that is not an ITemplate is passed on as null.
                    OnTemplateChanged(adapter.Templates.CurrentItem as ITemplate);
                }
            };
            return adapter;
        }
    }
}
