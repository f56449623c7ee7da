/*
 * Backs the heat shrink tube label editor screen by exposing model and editor-state values as
 * bindable properties. Initialize prepares the model, merges the editor view's XAML resources into
 * the application resources, runs the base setup and relays selected model change notifications.
 * SubscribeToEvents attaches two handlers that re-raise model and editor-state changes under this
 * view model's property names, and UnsubscribeToEvents detaches them. Most properties read
 * straight through to _model, EditorState, the consumable service or LabelHelper, so their values
 * are computed on each get.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.HeatShrink.Models;

namespace DYMO.Rhino.HeatShrink.ViewModels
{
    /// <summary>
    /// The export attribute ties this editor to the name "HeatShrinkEditor" and to the
    /// HeatShrinkTube layout type.
    /// </summary>
    [LabelEditorExport("HeatShrinkEditor", ELabelLayoutType.HeatShrinkTube)]
    public class HeatShrinkEditorViewModel: ObjectLayoutEditorViewModel<HeatShrinkEditorState, HeatShrinkEditorModel>, ILabelEditor
    {
        public override void Initialize()
        {
            // Runs before base.Initialize and before the handler below is attached to
            // _model.PropertyChanged.
            InitializeModel();
            ResourceDictionary resources = new ResourceDictionary();
            // Relative pack URI into this assembly's compiled view. Merging it into the
            // application resources lets resources in that XAML resolve from anywhere in the app.
            resources.Source = new System.Uri("/DYMO.Rhino.HeatShrink;component/Views/HeatShrinkEditorView.xaml",
                                       System.UriKind.Relative);
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(resources);

            base.Initialize();
            // Re-raises model changes under the same names so bindings on this view model refresh.
            _model.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == HeatShrinkEditorModel.CABLE_SIZE)
                    OnPropertyChanged(HeatShrinkEditorModel.CABLE_SIZE);

                if (args.PropertyName == HeatShrinkEditorModel.CABLE_NAME)
                    OnPropertyChanged(HeatShrinkEditorModel.CABLE_NAME);

                if (args.PropertyName == BaseLabelEditorModel<HeatShrinkEditorState>.PROPERTY_PRINTABLEAREA)
                    OnPropertyChanged(BaseLabelEditorModel<HeatShrinkEditorState>.PROPERTY_PRINTABLEAREA);

                // Replacing the current label also raises PrintableArea so bindings on the
                // printable area refresh with the new label.
                if (args.PropertyName == BaseLabelEditorModel<HeatShrinkEditorState>.CURRENTLABEL)
                {
                    OnPropertyChanged(BaseLabelEditorModel<HeatShrinkEditorState>.CURRENTLABEL);
                    OnPropertyChanged(BaseLabelEditorModel<HeatShrinkEditorState>.PROPERTY_PRINTABLEAREA);
                }
            };
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            _model.PropertyChanged += _model_PropertyChanged;
            EditorState.PropertyChanged += EditorState_PropertyChanged;
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();

            // Each removal has its own try, so a NullReferenceException from a null _model or
            // EditorState is swallowed and the other handler is still detached.
            try
            {
                _model.PropertyChanged -= _model_PropertyChanged;
            }
            catch (System.NullReferenceException)
            {
            }

            try
            {
                EditorState.PropertyChanged -= EditorState_PropertyChanged;
            }
            catch (System.NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Translates editor-state property names into this view model's property names. Each match
        /// returns early, so only one notification is raised per change.
        /// </summary>
        private void EditorState_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == HeatShrinkEditorState.SHOW_OUTLINE)
            {
                OnPropertyChanged("ShowOutline");
                return;
            }

            if (args.PropertyName == DYMO.Rhino.Common.EditorBaseClasses.EditorState.ORIENTATION)
            {
                OnPropertyChanged("DisplayOrientation");
                return;
            }

            if (args.PropertyName == DYMO.Rhino.Common.EditorBaseClasses.EditorState.SYMMETRICLABEL)
            {
                // A change to the symmetric-label setting is surfaced as a PrintableArea change.
                OnPropertyChanged("PrintableArea");
            }
        }

        private void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // CanChangeLength and CanHaveSymmetericLabel read LabelHelper rather than the model,
            // so they are re-raised here when the label changes.
            if (args.PropertyName == "CurrentLabel")
            {
                this.OnPropertyChanged("CanChangeLength");
                
                this.OnPropertyChanged("CanHaveSymmetericLabel");
                OnPropertyChanged("CurrentLabel");
                return;
            }
            if (args.PropertyName == "CurrentDropType")
            {
                OnPropertyChanged("CurrentDropType");
            }
            if (args.PropertyName == "DisplayOrientation")
            {
                OnPropertyChanged("DisplayOrientation");
            }
            if (args.PropertyName == "IsDieCut")
            {
                OnPropertyChanged("IsDieCut");
            }
        }

        protected override void JobFileLoadingHandler(bool loading)
        {
            base.JobFileLoadingHandler(loading);

            // DisplayOrientation is re-raised whether loading is starting or ending, so the view
            // picks up the orientation stored in the job file.
            OnPropertyChanged("DisplayOrientation");
        }


        public bool ShowOutline
        {
            get
            {
                return EditorState.ShowOutline;
            }

            set
            {
                EditorState.ShowOutline = value;
              
                OnPropertyChanged("ShowOutline");
            }
        }

        public string CableSize
        {
            get
            {
                return _model.CableSize;
            }
        }

        public bool IsDieCut
        {
            get
            {
                return _model.IsDieCut;
            }
        }

        public string CableName
        {
            get
            {
                return _model.CableName;
            }
        }

        public override double LabelLength 
        {
            get
            {
                // Shrinkable wire SKUs take their length from the SKU's width. All other SKUs use
                // the editor state's length with margins.
                if (_model.ConsumableService.CurrentSKU.LabelLayoutType == ELabelLayoutType.ShrinkableWire)
                {
                    return _model.ConsumableService.CurrentSKU.Dimensions.Width;
                }
                else
                {
                    return this.EditorState.LabelLengthWithMargins;
                }
                
            }
            set
            {
                // The setter writes to the editor state even for shrinkable wire SKUs, whose
                // getter ignores that value.
                this.EditorState.LabelLengthWithMargins = value;
                this.OnPropertyChanged("LabelLength");
            }
        }

        /// <summary>
        /// The way the label is displayed in the UI.
        /// </summary>
        public DYMO.Common.PaperOrientation DisplayOrientation
        {
            get
            {
                return _model.DisplayOrientation;
            }

            set
            {
                _model.DisplayOrientation = value;
                OnPropertyChanged("DisplayOrientation");
            }
        }

        public override System.Windows.Thickness DimensionSliderHorizontalMargin
        {
            get
            {
                // Offsets the slider by the printer's left margin. For example, a margin of 50
                // gives 300. Die-cut SKUs skip the margin and use 350.
                double left = -_model.CurrentPrinterMargin.Left + 350;
                if (_model.ConsumableService.CurrentSKU.IsDieCut)
                {
                    left = 350;
                }
                double top = 0;
                if (_model.ConsumableService.CurrentSKU.IsDieCut)
                {
                    // Die-cut SKUs place the slider below the label height converted from twips to
                    // DIPs. Other SKUs use the related tape's width in pixels. Both add 80.
                    top = LengthConverters.TwipsToDips(_model.ConsumableService.CurrentSKU.Dimensions.Height)+80;
                }
                else
                {
                    top = _model.ConsumableService.RelatedDZSKU.TapeWidthPixels + 80;
                }
                return new Thickness(left, top, 0, 0);
            }
        }

        public override System.Windows.Thickness DimensionSliderVerticalMargin
        {
            get
            {
                double left = -_model.CurrentPrinterMargin.Left + 200;
            
                double top = 0;
                if (_model.ConsumableService.CurrentSKU.IsDieCut)
                {
                    left = 200;
                }
                if (_model.ConsumableService.CurrentSKU.IsDieCut)
                {
                    // Scales the label height or tape width by 0.75 and adds 190. For example, a
                    // tape width of 200 gives 340.
                    top = LengthConverters.TwipsToDips(_model.ConsumableService.CurrentSKU.Dimensions.Height) * .75 + 190;
                }
                else
                {
                    top = _model.ConsumableService.RelatedDZSKU.TapeWidthPixels * .75 + 190;
                }
                // The arguments are swapped: the value computed as top becomes the thickness's
                // Left and left becomes its Top, positioning the vertical slider.
                return new Thickness(top, left, 0, 0);
            }
        }

        public bool CanChangeLength
        {
            get
            {
                // Computed by LabelHelper on each get. Its change notification is raised from
                // _model_PropertyChanged when the current label changes.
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
    }
}
