/*
 * Exposes the general editor to views as a label editor registered for the LL, LO and OR layouts,
 * and loads its XAML resources into the application on initialization. It forwards change
 * notifications from the model and editor state to its own bindable properties. Orientation and
 * length are routed through the model so that portrait-default SKUs see swapped or fixed values.
 */
using System;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.WPFCommon;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.General.Models;
using DYMO.Rhino.Common;
using DYMO.WPFCommon.MVVM;
using System.Windows;

namespace DYMO.Rhino.General.ViewModels
{
    [LabelEditorExport("GeneralEditor", ELabelLayoutType.LL | ELabelLayoutType.LO | ELabelLayoutType.OR)]
    public class GeneralEditorViewModel : ObjectLayoutEditorViewModel<GeneralEditorState, GeneralEditorModel>, ILabelEditor
    {
        public override void Initialize()
        {
            InitializeModel();

            // The view's dictionary is merged into application resources before base
            // initialization, so its templates can be resolved through Application.Current.
            var resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/DYMO.Rhino.General;component/Views/GeneralEditorView.xaml", UriKind.Relative);
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            
            base.Initialize();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            _model.PropertyChanged += _model_PropertyChanged;
            // Removing the handler before adding it keeps a repeated subscribe from attaching it
            // twice.
            EditorState.PropertyChanged -= EditorState_PropertyChanged;
            EditorState.PropertyChanged += EditorState_PropertyChanged;
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();
            // Null-reference failures are swallowed so unsubscribing still finishes when the model
            // or state isn't set.
            try{_model.PropertyChanged -= _model_PropertyChanged; }
            catch (NullReferenceException) { }
            try{EditorState.PropertyChanged -= EditorState_PropertyChanged;}
            catch (NullReferenceException) { }
        }
        void EditorState_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == GeneralEditorState.SHOW_OUTLINE)
                OnPropertyChanged(() => this.ShowOutline);
        }
        /// <summary>
        /// Translates model property names into this view model's notifications; CurrentLabel also
        /// refreshes the length, symmetry and printable-area bindings that depend on the label.
        /// </summary>
        void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "CurrentLabel")
            {
                OnPropertyChanged(() => this.CanChangeLength);
                OnPropertyChanged(() => CanHaveSymmetericLabel);
                OnPropertyChanged(() => this.CurrentLabel);
                OnPropertyChanged(() => this.PrintableArea);
                return;
            }

            if (args.PropertyName == "CurrentDropType")
            {
                OnPropertyChanged(() => CurrentDropType);
                return;
            }
            if (args.PropertyName == "DisplayOrientation")
                OnPropertyChanged(() => DisplayOrientation);
        }

        /// <summary>
        /// Stored in editor state, which also raises the model's outline handling through the
        /// state-change event path.
        /// </summary>
        public bool ShowOutline
        {
            get { return EditorState.ShowOutline; }
            set
            {
                EditorState.ShowOutline = value;
                OnPropertyChanged(() => this.ShowOutline);
            }
        }

        /// <summary>
        /// Delegates to the model, which performs the portrait-default inversion in both
        /// directions.
        /// </summary>
        public PaperOrientation DisplayOrientation
        {
            get { return _model.DisplayOrientation; }
            set
            {
                _model.DisplayOrientation = value;
                OnPropertyChanged(() => DisplayOrientation);
            }
        }


        /// <summary>
        /// On portrait-default SKUs this reports the SKU width whatever the state holds; otherwise
        /// it reports the margin-inclusive stored length.
        /// </summary>
        public override double LabelLength
        {
            get
            {
                if (_model.ConsumableService.CurrentSKU.DefaultOrientation == PaperOrientation.Portrait)
                    return _model.ConsumableService.CurrentSKU.Dimensions.Width;
                else
                    return EditorState.LabelLengthWithMargins;
            }
            set
            {
                EditorState.LabelLengthWithMargins = value;
                OnPropertyChanged(() => LabelLength);
            }
        }

        /// <summary>
        /// Both read LabelHelper directly, so bindings only refresh when the model's CurrentLabel
        /// notification fires.
        /// </summary>
        public bool CanChangeLength
        {
            get { return LabelHelper.CanChangeLength; }
        }

        public bool CanHaveSymmetericLabel
        {
            get { return LabelHelper.CanHaveSymmetericLabel; }
        }
    }
}
