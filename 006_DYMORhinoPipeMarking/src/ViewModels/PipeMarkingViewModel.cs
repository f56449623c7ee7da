/*
 * Drives the pipe-marking label editor, which is exported for the pipe-marking layout type.
 * Initialize switches off automatic data mapping, builds the model, fills the three flow-direction
 * choices and merges the view's XAML resources into the application. The bound properties read and
 * write EditorState directly. Change handlers on the model and on EditorState recompute the
 * tape-width and font-size balloons from four inputs: the current configuration, the pipe
 * diameter, the label width of the related consumable and the measure-unit setting. The last seen
 * pipe diameter and minimum length are kept so that a threshold crossing or a changed minimum can
 * be detected.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.PipeMarking.Configurations;
using DYMO.Rhino.PipeMarking.Models;
using DYMO.WPFCommon.MVVM;
using Microsoft.Practices.ServiceLocation;


namespace DYMO.Rhino.PipeMarking.ViewModels
{
    [LabelEditorExport("PipeMarkingEditor", ELabelLayoutType.PipeMarkingLabel)]
    public class PipeMarkingViewModel : BaseLabelEditorViewModel<PipeMarkingEditorState, PipeMarkingEditorModel>, ILabelEditor
    {

        /* Private fields
         * 
         */
        #region Private Fields

        private double _previousPipeDiameter;
        /// <summary>
        /// Last MinLengthOverride seen. Zero means nothing has been recorded yet, so the first
        /// label change only records a value and never nudges the slider.
        /// </summary>
        private double _previousMinLength;

        /// <summary>
        /// Created on first access by the FlowDirections getter and refilled by InitFlowDirections.
        /// </summary>
        private ObservableCollection<FlowDirectionWrapper> _flowDirections;
        /// <summary>
        /// Set when the diameter first rises above 150 metric units. While it is true,
        /// UpdateRecTapeMessage keeps the tape-width balloon hidden.
        /// </summary>
        private bool _showLargePipeBalloon;
        /// <summary>
        /// Pulsed true then false within one handler call, so any binding sees a change
        /// notification each time.
        /// </summary>
        private bool _bringSliderIntoView;
        private string _recTapeMessage;
        private string _fontSizeMessage;
        private bool _showFontSizeBalloon;
        private bool _showRecTapeWidthBalloon;

        #endregion Private Fields


        /* Private properties
         * 
         */
        #region Private Fields

        [Import]
        private IApplicationSettings SettingsService
        {
            // Filled by the MEF import. Both balloon updates read the measure-unit setting through
            // it, so they need composition to have run first.
            get;
            set;
        }

        #endregion Private Fields


        /* Constructors
         * 
         */
        #region Constructors
        public void Initialize()
        {
            IDataMappingService mappingService = ServiceLocator.Current.GetInstance<IDataMappingService>();
            mappingService.AutoMappingOn = false;
            // InitializeModel comes from the base class and runs before the flow-direction list is
            // built.
            InitializeModel();

            // The list is cleared before it is filled, so calling Initialize again still leaves
            // exactly three entries.
            InitFlowDirections();

            var resources = new ResourceDictionary();
            resources.Source = new Uri("/DYMO.Rhino.PipeMarking;component/Views/PipeMarkingView.xaml", UriKind.Relative);
            // Added to the application-wide resources, and each call to Initialize appends one
            // more dictionary.
            Application.Current.Resources.MergedDictionaries.Add(resources);
        }
        #endregion Constructors


        /* Public properties
         * 
         */
        #region Public Properties


        public IPipeMarkingConfiguration LabelConfiguration
        {
            // Stored on EditorState, so this view model keeps no copy of its own.
            get { return EditorState.CurrentLabelConfiguration; }
            set
            {
                EditorState.CurrentLabelConfiguration = value;
                OnPropertyChanged("LabelConfiguration");
            }
        }

        public EFlowDirection FlowDirection
        {
            get { return EditorState.FlowDirection; }
            set
            {
                EditorState.FlowDirection = value;
                OnPropertyChanged("FlowDirection");
            }
        }

        public double PipeDiameter
        {
            get { return EditorState.PipeDiameter; }
            // The setter does not refresh any balloon itself. The balloons are refreshed only by
            // EditorState_PropertyChanged, when EditorState reports PipeDiameter.
            set
            {
                EditorState.PipeDiameter = value;
                OnPropertyChanged("PipeDiameter");
            }
        }

        public ObservableCollection<FlowDirectionWrapper> FlowDirections
        {
            get
            {
                // Created on demand, so a binding that reads the list before Initialize gets an
                // empty collection rather than null.
                if(_flowDirections == null)
                {
                    _flowDirections = new ObservableCollection<FlowDirectionWrapper>();
                }
                return _flowDirections;
            }
        }

        public bool ShowLargePipeBalloon
        {
            get { return _showLargePipeBalloon; }
            set
            {
                _showLargePipeBalloon = value;
                OnPropertyChanged("ShowLargePipeBalloon");
            }
        }

        public bool BringSliderIntoView
        {
            get { return _bringSliderIntoView; }
            set
            {
                _bringSliderIntoView = value;
                OnPropertyChanged("BringSliderIntoView");
            }
        }

        public string RecTapeMessage
        {
            get { return _recTapeMessage; }
            set
            {
                _recTapeMessage = value;
                OnPropertyChanged("RecTapeMessage");
            }
        }

        public string FontSizeMessage
        {
            get { return _fontSizeMessage; }
            set
            {
                _fontSizeMessage = value;
                OnPropertyChanged("FontSizeMessage");
            }
        }

        public bool ShowFontSizeBalloon
        {
            get { return _showFontSizeBalloon; }
            set
            {
                _showFontSizeBalloon = value;
                OnPropertyChanged("ShowFontSizeBalloon");
            }
        }

        public bool ShowRecTapeWidthBalloon
        {
            get { return _showRecTapeWidthBalloon; }
            set
            {
                _showRecTapeWidthBalloon = value;
                OnPropertyChanged("ShowRecTapeWidthBalloon");
            }
        }
        #endregion Public Properties

        /* Events section blocks
         * 
         */
        #region Overrides

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // _model must already exist here, because this call, unlike UnsubscribeToEvents, makes
            // no null check.
            _model.PropertyChanged += _model_PropertyChanged;
            EditorState.PropertyChanged += EditorState_PropertyChanged;
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();
            if(_model != null)
            {
                _model.PropertyChanged -= _model_PropertyChanged;
            }
            // EditorState is unhooked only when _model is also non-null.
            if(_model != null && EditorState != null)
            {
                EditorState.PropertyChanged -= EditorState_PropertyChanged;
            }
        }
        #endregion Overrides

        /* Private methods
         * 
         */
        #region Private methods
        void InitFlowDirections()
        {
            // Each entry starts visible, and its image is a pack URI into this assembly.
            FlowDirections.Clear();
            FlowDirections.Add(new FlowDirectionWrapper
            {
                FlowDirection = EFlowDirection.Left,
                IsVisible = true,
                ImageSource = "pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/Arrow_Left.png"
            });
            FlowDirections.Add(new FlowDirectionWrapper
            {
                FlowDirection = EFlowDirection.Right,
                IsVisible = true,
                ImageSource = "pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/Arrow_Right.png"
            });
            FlowDirections.Add(new FlowDirectionWrapper
            {
                FlowDirection = EFlowDirection.Both,
                IsVisible = true,
                ImageSource = "pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/LabelPropertyImages/Arrow_Both.png"
            });

        }

        /// <summary>
        /// Asks the current configuration for a tape recommendation, passing the pipe diameter, the
        /// LabelWidth of RelatedDZSKU and the unit setting. It needs CurrentLabelConfiguration and
        /// RelatedDZSKU to be non-null.
        /// </summary>
        void UpdateRecTapeMessage()
        {
            var units = SettingsService.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT);
            string recTapeMessage = EditorState.CurrentLabelConfiguration.GetRecommendedTapeSize(EditorState.PipeDiameter, _model.ConsumableService.RelatedDZSKU.LabelWidth, units);
            // The balloon shows only for a non-empty message while the large-pipe balloon is off.
            // Hiding it leaves the old RecTapeMessage text in place.
            if (!String.IsNullOrEmpty(recTapeMessage) && !ShowLargePipeBalloon)
            {
                RecTapeMessage = recTapeMessage;
                ShowRecTapeWidthBalloon = true;
            }
            else
            {
                ShowRecTapeWidthBalloon = false;
            }
        }

        /// <summary>
        /// Only FontSizeMessage is updated here; ShowFontSizeBalloon is never changed by this
        /// method.
        /// </summary>
        void UpdateFontSizeBalloon()
        {
            try
            {
                var units = SettingsService.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT);
                var fontSize = EditorState.FontSize;
                var fontSizeMessage = LabelConfiguration.GetRecommendedFontSize(EditorState.PipeDiameter, _model.ConsumableService.RelatedDZSKU.LabelWidth, units, fontSize);

                // An empty or null recommendation keeps the previous message.
                if (!String.IsNullOrEmpty(fontSizeMessage))
                {
                    FontSizeMessage = fontSizeMessage;
                }
            }
            catch(InvalidOperationException)
            {
                // this happens because the balloon tur appears and then disappears while clicking on property
            }
        }
        #endregion


        /* Event handlers
         * 
         */
        #region Event handlers

        void _model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only label and length changes are forwarded. They are re-raised so that bindings on
            // this view model refresh, and then the tape balloon is recomputed.
            if (e.PropertyName == "CurrentLabel" || e.PropertyName == "LabelLength")
            {
                OnPropertyChanged(e.PropertyName);
                UpdateRecTapeMessage();

                // this is not nice, but is the only way I found the bring the slider into view due to it's notable disappearing act
                if(_previousMinLength != 0 && _previousMinLength != (CurrentLabel as ContinuousLabel).MinLengthOverride)
                {
                    // For example, if the previous minimum was 2000 and the new one is 3000, the
                    // property goes true then false. If the previous minimum was 0, it only goes
                    // false and 3000 is stored.
                    BringSliderIntoView = true;
                }
                BringSliderIntoView = false;
                _previousMinLength = (CurrentLabel as ContinuousLabel).MinLengthOverride;
            }
        }

        void EditorState_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The pipe diameter is held in TWIPS and converted to metric units before the
            // comparison with 150.
            if(args.PropertyName == "PipeDiameter")
            {
                //the check if the rec tape count is applicable must be here to be accurate to pipe diameter update
                if(LengthConverters.FromTWIPS(EditorState.PipeDiameter, MeasureUnits.Metric) > 150 && LengthConverters.FromTWIPS(_previousPipeDiameter, MeasureUnits.Metric) <= 150)
                {
                    ShowRecTapeWidthBalloon = false;
                    ShowLargePipeBalloon = true;
                }
                // The previous diameter is updated after the comparison, so the next change is
                // compared against this one.
                _previousPipeDiameter = EditorState.PipeDiameter;

                // This runs after ShowLargePipeBalloon may have been set, so a fresh crossing
                // keeps the tape balloon hidden.
                UpdateRecTapeMessage();
                UpdateFontSizeBalloon();
                OnPropertyChanged("PipeDiameter");
            }
            else if(args.PropertyName == "LabelConfiguration" || args.PropertyName == "FlowDirection")
            {
                // A configuration or flow change refreshes only the font message, not the tape
                // recommendation.
                UpdateFontSizeBalloon();
                OnPropertyChanged(args.PropertyName);
            }
            else if(args.PropertyName == "FontSize")
            {
                // A font-size change refreshes the message and raises no notification of its own.
                UpdateFontSizeBalloon();
            }

       }
        #endregion

    }


    /// <summary>
    /// One selectable flow direction in the editor list. Only IsVisible raises a change
    /// notification, and DisplayName is looked up again from FlowDirection on every read.
    /// </summary>
    public class FlowDirectionWrapper : BasePropertyNotify
    {
        public string DisplayName
        {
            get { return Tools.GetLocalizedDescription(FlowDirection); }
        }

        public EFlowDirection FlowDirection
        {
            get;
            set;
        }

        public string ImageSource
        {
            get;
            set;
        }

        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set 
            { 
                _isVisible = value; 
                OnPropertyChanged("IsVisible"); 
            }
        }
    }
}
