/*
 * View model exported as the label editor for the continuous flag layout. It merges the
 * FlagEditorView resources on start, forwards the model's property changes as its own
 * notifications, and exposes cable type, diameter, outline and flag length for binding. Unless the
 * display-full-flag-label setting is on, it shifts the edit frame left by cable circumference plus
 * flag length and rewrites ruler chips through ConvertRulerChip so that only one end of the flag
 * shows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;

using DYMO.Common;
using DYMO.Prism.Common.Interfaces;

using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.Settings;

using DYMO.Rhino.Flag.Models;

using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;

using DYMO.DLS.Runtime;
using Thickness = System.Windows.Thickness;

namespace DYMO.Rhino.Flag.ViewModels
{
    [LabelEditorExport("FlagEditor", ELabelLayoutType.ContinuousFlag)]
    public class FlagEditorViewModel : ObjectLayoutEditorViewModel<FlagEditorState, FlagEditorModel>, ILabelEditor
    {
        private const double labelEditFrameTopBottomMargin = 10;
        public override void Initialize()
        {
            // The model is set up first; then the view's XAML dictionary, found inside this
            // assembly by its name, is merged into the application resources before base
            // initialisation runs.
            InitializeModel();
            ResourceDictionary resDictionary = new ResourceDictionary();
            resDictionary.Source = new Uri(string.Format("/{0};component/Views/{1}.xaml", typeof(FlagEditorViewModel).Assembly.GetName().Name,
                    "FlagEditorView"), UriKind.Relative);
            Application.Current.Resources.MergedDictionaries.Add(resDictionary);
            base.Initialize();
            
        }

        [Import]
        private IApplicationSettings ApplicationSettingService { get; set; }
        
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Model notifications are relayed by _model_PropertyChanged and setting changes by
            // HandleSettingChange; UnsubscribeToEvents removes both.
            _model.PropertyChanged += _model_PropertyChanged;
            EventAggregator.GetEvent<ApplicationSettingChangedEvent>().Subscribe(HandleSettingChange);
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();
            try
            {
                _model.PropertyChanged -= _model_PropertyChanged;
            }
            catch (NullReferenceException)
            {
                //for closed labels
            }
            EventAggregator.GetEvent<ApplicationSettingChangedEvent>().Unsubscribe(HandleSettingChange);

        }

        void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A new label can change the printable area, diameter and lengths, so all of them are
            // re-raised.
            if (args.PropertyName== "CurrentLabel")
            {
                OnPropertyChanged("PrintableArea");
                #region Added

                OnPropertyChanged("CableDiameter");
                OnPropertyChanged("LabelLength");
                OnPropertyChanged("FlagLengthDIPS");
                #endregion
            }
            if (args.PropertyName == "CableType")
            {
                OnPropertyChanged("CableType");
            }
            if (args.PropertyName == "CableDiameter")
            {
                // The frame margin and clip are re-raised with the diameter, since both read the
                // cable circumference.
                OnPropertyChanged("CableDiameter");
                OnPropertyChanged("LabelEditFrameMargin");
                OnPropertyChanged("LabelEditFrameClip");
            }
            //The following propertychange handled is necessary, because Flag length DIPS can be changed by user
            //directly in editor. Other than "LabelEditFrameMargin" does not require notification.
            if (args.PropertyName == "FlagLengthDIPS")
            {
                OnPropertyChanged("LabelEditFrameMargin");
                OnPropertyChanged("LabelEditFrameClip");
            }
            if (args.PropertyName == "CurrentDropType")
            {
                //Hack - workaround for multiple Flow Directions in List.
                OnPropertyChanged("CurrentDropType");                
            }
        }
        
        public List<CableTypeWrapper> CableTypes { get { return _model.CableTypes; } }

        #region base class overrides

        public override System.Collections.Generic.ICollection<double> HRulerChipCollection
        {
            get
            {
                return base.HRulerChipCollection;
            }
            set
            {
                // Outside full-flag mode, each chip is converted from display units to DIPs,
                // shifted by ConvertRulerChip and converted back; metric goes through centimetres,
                // other units through LengthConverters. A null value stores an empty list, and the
                // backing field is set directly instead of through the base setter.
                if (!DisplayFullFlagLabel)
                {
                    var tempCollection = new List<double>();
                    if (value != null)
                    {
                        foreach (double d in value)
                        {
                            double dblChip = (double)d;
                            if (MeasureUnit == MeasureUnits.Metric)
                            {
                                double dblValue= DipHelper.CmToDip(dblChip);
                                tempCollection.Add(DipHelper.DipToCm(_model.ConvertRulerChip(dblValue)));
                            }
                            else
                            {
                                double dblValue = LengthConverters.ToDIPS(dblChip, MeasureUnit);
                                tempCollection.Add(LengthConverters.FromDIPS(_model.ConvertRulerChip(dblValue), MeasureUnit));
                            }                            
                        }
                    }
                    _hRulerChipCollection = tempCollection;
                    OnPropertyChanged("HRulerChipCollection");
                    return;
                }
                // Full-flag mode leaves chips unchanged by using the base setter.
                base.HRulerChipCollection = value;
            }
        }


        #endregion

        #region properties

        #region properties - esitor

        public ECableSize CableType
        {
            get { return _model.CableType; }
            set 
            { 
                // Changing the cable type re-raises the diameter, whether it can be edited, and
                // the flag length, so bindings reread them from the state.
                _model.CableType = value;
                OnPropertyChanged("CableType");
                OnPropertyChanged("CanChangeDiameter");
                OnPropertyChanged("CableDiameter");
                OnPropertyChanged("FlagLengthDIPS");
            }
        }

        public bool CanChangeDiameter
        {
            // The diameter is editable only for the Optional cable size.
            get { return CableType.Equals(ECableSize.Optional); }
        }

        public double CableDiameter
        {
            get { return _model.CableDiameter; }
            set
            {
                _model.CableDiameter = value;
                OnPropertyChanged("CableDiameter");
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

        public double FlagLengthDIPS
        {
            get { return _model.FlagLengthDIPS; }
            set
            {
                // The frame margin and clip are re-raised because both are computed from the flag
                // length.
                _model.FlagLengthDIPS = value;
                OnPropertyChanged("FlagLengthDIPS");
                OnPropertyChanged("LabelEditFrameMargin");
                OnPropertyChanged("LabelEditFrameClip");
            }
        }

        /// <summary>
        /// A negative left margin pulls the label left by circumference plus flag length, e.g. 100
        /// + 300 gives a left of -400; with the full flag shown it stays zero.
        /// </summary>
        public Thickness LabelEditFrameMargin
        {
            get
            {
                var thickness = new Thickness(0);
                if (!DisplayFullFlagLabel)
                {
                    thickness = new Thickness(
                    0 - (EditorState.CableCircumferenceDIPS +
                    EditorState.FlagLengthDIPS), 0, 0, 0);
                }
                return thickness;
            }
        }

        public Rect LabelEditFrameClip
        {
            get
            {
                // A zero left margin, as in full-flag mode, asks LabelObjectRect for the whole
                // label shape rather than the flag-width frame.
                return FlagObjectCopiers.LabelObjectRect((DieCutLabel)this.CurrentLabel, PrintableArea, CurrentPrinterLeader, LabelEditFrameMargin.Left == 0);
            }
        }
        #endregion

        #region properties - model
        
        public bool CanChangeLength
        {
            get { return LabelHelper.CanChangeLength; }
        }

        public bool CanHaveSymmetericLabel
        {
            get { return LabelHelper.CanHaveSymmetericLabel; }
        }

        #endregion

        #region properties - constants

        public double MinimumCableDiameter 
        {
            // Diameter limits come from FlagEditorState constants so bindings can bound the input.
            get { return FlagEditorState.MIN_CABLE_DIAMETER; }
        }

        public double MaximumCableDiameter
        {
            get { return FlagEditorState.MAX_CABLE_DIAMETER; }
        }

        #endregion


        #region  properties - Full Flag Label
                
        private bool DisplayFullFlagLabel
        {
            // Read from application settings on every access, so the margin, clip and ruler chips
            // follow the setting without caching.
            get { return ApplicationSettingService.GetBoolValue(SettingsKeys.DISPLAY_FULL_FLAG_LABEL); }
            set{ ApplicationSettingService.SetBoolValue(SettingsKeys.DISPLAY_FULL_FLAG_LABEL, value);}
        }

       
        private void HandleSettingChange(string settingPropertyName)
        {
            // Only the full-flag setting matters here, because it changes the frame margin and
            // clip.
            if (settingPropertyName == SettingsKeys.DISPLAY_FULL_FLAG_LABEL)
            {
                OnPropertyChanged("LabelEditFrameMargin");
                OnPropertyChanged("LabelEditFrameClip");
            }
        }

        #endregion

        #endregion

    }
}
