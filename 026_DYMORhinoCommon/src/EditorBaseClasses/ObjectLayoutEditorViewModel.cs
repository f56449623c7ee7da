/*
 * Adapts an object layout label editor's model and editor state for WPF binding. It relays
 * property changes from the model and from EditorState, plus a job-file-loaded event, as change
 * notifications for the view properties that depend on them. Most view properties read or write
 * EditorState, or the model cast to ObjectLayoutEditorModel. SubscribeToEvents and
 * UnsubscribeToEvents must be paired, because the ticket from the job-file subscription is kept
 * for the later unsubscribe. It also drives two help balloons, one for orientation changes and one
 * for cassette changes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Common;
using DYMO.WPFCommon.MVVM;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.Interfaces.Services;
using System.ComponentModel;
using DYMO.Rhino.Common.Resources.Localization;
using DYMO.Rhino.Common.Events;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace DYMO.Rhino.Common.EditorBaseClasses
{
    /// <summary>
    /// Base view model for object layout label geometry <c>ILabelEditor</c> implementations.
    /// </summary>
    /// <typeparam name="T">
    /// An <c>ObjectLayoutEditorState</c> subclass that defines the desired state of this view.
    /// </typeparam>
    /// <typeparam name="U">
    /// An <c>ObjectLayoutEditorModel</c> subclass that defines the appropriate behavior for
    /// this view.
    /// </typeparam>
    public class ObjectLayoutEditorViewModel<T, U> : BaseLabelEditorViewModel<T, U>, ILabelEditor where T : ObjectLayoutEditorState, new() where U : ObjectLayoutEditorModel<T>, new()
    {
        /// <summary>
        /// Image paths inside the DYMO.Rhino.Common assembly, which LabelOrientationImage turns
        /// into pack URIs.
        /// </summary>
        private const string HORIZONTAL_LENGTH_IMAGE = "/Resources/Images/LabelPropertyImages/labelLength_horizontal.png";
        private const string VERTICAL_LENGTH_IMAGE = "/Resources/Images/LabelPropertyImages/labelLength_vertical.png";

        /// <summary>
        /// Empty hook that subclasses override to run their setup.
        /// </summary>
        public virtual void Initialize()
        {
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            _model.PropertyChanged += _model_PropertyChanged;
            EditorState.PropertyChanged += EditorState_PropertyChanged;
            // The returned ticket is stored so UnsubscribeToEvents can release exactly this
            // subscription.
            _jobFileLoadedEventTicket = EventAggregator.GetEvent<JobFileLoadedEvent>().Subscribe(JobFileLoadingHandler);
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();
            // These null checks let unsubscribing run even when the model or the editor state has
            // not been set.
            if (_model != null)
            {
                _model.PropertyChanged -= _model_PropertyChanged;
            }
            if (EditorState != null)
            {
                EditorState.PropertyChanged -= EditorState_PropertyChanged;
            }
            EventAggregator.GetEvent<JobFileLoadedEvent>().Unsubscribe(_jobFileLoadedEventTicket);
        }

        /// <summary>
        /// Maps model property names to the view properties that read them. A CurrentLabel change
        /// refreshes the slider margins and the length values, because those getters recompute from
        /// the model on each read.
        /// </summary>
        private void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "MinLabelLength":
                case "MaxLabelLength":
                    OnPropertyChanged(args.PropertyName);
                    break;
                case "ShowCassetteChangeHelpBallon":
                    OnPropertyChanged("ShowCassetteChangeHelpBallon");
                    break;
                case "CurrentLabel":
                    OnPropertyChanged("DimensionSliderHorizontalMargin");
                    OnPropertyChanged("DimensionSliderVerticalMargin");
                    OnPropertyChanged("MinLabelLength");
                    OnPropertyChanged("LabelLength");
                    break;
            }
        }

        /// <summary>
        /// An orientation change refreshes the paper orientation, its image and PrintableArea. A
        /// length change refreshes the length values and PrintableArea.
        /// </summary>
        private void EditorState_PropertyChanged(object sender, PropertyChangedEventArgs a)
        {
            switch (a.PropertyName)
            {
                case "Orientation":
                    OnPropertyChanged("PaperOrientation");
                    OnPropertyChanged("LabelOrientationImage");
                    OnPropertyChanged("PrintableArea");
                    break;
                case "LabelLength":
                    OnPropertyChanged("MinLabelLength");
                    OnPropertyChanged("LabelLength");
                    OnPropertyChanged("PrintableArea");
                    break;
                case "SymmetricLabel":
                    OnPropertyChanged("SymmetricLabel");
                    OnPropertyChanged("LabelLength");
                    break;
            }
        }

        /// <summary>
        /// The loading flag is not used, so the same three orientation-dependent properties are
        /// refreshed for every event.
        /// </summary>
        protected virtual void JobFileLoadingHandler(bool loading)
        {
            OnPropertyChanged("PaperOrientation");
            OnPropertyChanged("LabelOrientationImage");
            OnPropertyChanged("PrintableArea");
        }

        public PaperOrientation PaperOrientation
        {
            get
            {
                return EditorState.Orientation;
            }
            set
            {
                EditorState.Orientation = value;
                OnPropertyChanged("PaperOrientation");
            }
        }

        public double MinLabelLength
        {
            get
            {
                return ((ObjectLayoutEditorModel<T>)_model).MinLabelLength;
            }
        }

        public double MaxLabelLength
        {
            get
            {
                return ((ObjectLayoutEditorModel<T>)_model).MaxLabelLength;
            }
        }

        /// <summary>
        /// Builds a new BitmapImage on every read. Landscape selects the horizontal length image
        /// and every other orientation selects the vertical one. UriSource is set between BeginInit
        /// and EndInit, as BitmapImage requires.
        /// </summary>
        public ImageSource LabelOrientationImage
        {
            get
            {
                BitmapImage bitmapImage = new BitmapImage();

                bitmapImage.BeginInit();
                bitmapImage.UriSource = PaperOrientation == PaperOrientation.Landscape
                    ? new Uri(
                    @"pack://application:,,,/DYMO.Rhino.Common;component" +
                    HORIZONTAL_LENGTH_IMAGE)
                    : new Uri(
                    @"pack://application:,,,/DYMO.Rhino.Common;component" +
                    VERTICAL_LENGTH_IMAGE);
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }

        public virtual double LabelLength
        {
            get
            {
                // The view shows and edits the length including margins, not the bare label
                // length.
                return EditorState.LabelLengthWithMargins;
            }
            set
            {
                EditorState.LabelLengthWithMargins = value;
                OnPropertyChanged("LabelLength");
            }
        }

        public bool SymmetricLabel
        {
            get
            {
                return ((ObjectLayoutEditorModel<T>)_model).SymmetricLabel;
            }
            set
            {
                ((ObjectLayoutEditorModel<T>)_model).SymmetricLabel = value;
                OnPropertyChanged("SymmetricLabel");
            }
        }

        /// <summary>
        /// Offsets the horizontal slider by the negative of the printer's left margin, except on
        /// die-cut stock, where the offset is 0. Example: a left margin of 4 gives Thickness(-4,
        /// 10, 0, 0).
        /// </summary>
        public virtual Thickness DimensionSliderHorizontalMargin
        {
            get
            {
                double left = -((BaseLabelEditorModel<T>)_model).CurrentPrinterMargin.Left;
                if (((BaseLabelEditorModel<T>)_model).ConsumableService.CurrentSKU.IsDieCut == true)
                {
                    left = 0;
                }
                return new Thickness(left, 10, 0, 0);
            }
        }

        /// <summary>
        /// Uses the same offset as the horizontal slider but applies it to the top edge: a left
        /// margin of 4 gives Thickness(10, -4, 0, 0).
        /// </summary>
        public virtual Thickness DimensionSliderVerticalMargin
        {
            get
            {
                double left = -((BaseLabelEditorModel<T>)_model).CurrentPrinterMargin.Left;
                if (((BaseLabelEditorModel<T>)_model).ConsumableService.CurrentSKU.IsDieCut == true)
                {
                    left = 0;
                }
                return new Thickness(10, left, 0, 0);
            }
        }

        #region LabelOrientation Warning
        public ICommand WarnSelectionChangedCommand
        {
            get
            {
                if (_warnSelectionChangedCommand == null)
                {
                    // The command is created on first access and reused afterwards.
                    _warnSelectionChangedCommand = new DelegateCommand<EventArgs>(DisplayWarningMessage);
                }

                return _warnSelectionChangedCommand;
            }
        }

        private void DisplayWarningMessage(EventArgs args)
        {
            // The balloon is shown only when the model reports the LabelDefinitionBar balloon as
            // not hidden. Nothing here sets it back to false.
            if (!_model.IsBalloonHidden("LabelDefinitionBar"))
            {
                ShowOrientationHelpBallon = true;
            }
        }

        public bool ShowOrientationHelpBallon
        {
            get
            {
                return _showOrientationHelpBalloon;
            }
            set
            {
                _showOrientationHelpBalloon = value;
                OnPropertyChanged("ShowOrientationHelpBallon");
            }
        }

        public string OrientationBalloonMessage
        {
            get
            {
                return ObjectLayoutLoc.OrientationChangeWarning_Body;
            }
        }

        #endregion

        #region Cassette Change Warning

        /// <summary>
        /// The flag is stored on the model, so a change made by the model reaches the view through
        /// _model_PropertyChanged.
        /// </summary>
        public bool ShowCassetteChangeHelpBallon
        {
            get
            {
                return ((ObjectLayoutEditorModel<T>)_model).ShowCassetteChangeHelpBallon;
            }
            set
            {
                ((ObjectLayoutEditorModel<T>)_model).ShowCassetteChangeHelpBallon = value;
                OnPropertyChanged("ShowCassetteChangeHelpBallon");
            }
        }

        public string CassetteChangeBalloonMessage
        {
            get
            {
                return ObjectLayoutLoc.CassetteChangeWarning_Body;
            }
        }
        #endregion

        private object _jobFileLoadedEventTicket;
        private DelegateCommand<EventArgs> _warnSelectionChangedCommand;
        private bool _showOrientationHelpBalloon;
    }


}
