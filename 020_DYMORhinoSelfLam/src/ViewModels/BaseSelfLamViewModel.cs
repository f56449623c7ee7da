namespace DYMO.Rhino.SelfLam.ViewModels
{
    using DYMO.Rhino.Common.EditorBaseClasses;
    using System;
    using DYMO.Rhino.SelfLam.Models;
    using DYMO.Rhino.Common.Interfaces.Services;
    using DYMO.Rhino.Common.HelperClasses;
    using DYMO.Common;
    using System.IO;
    using DYMO.Rhino.Common.Interfaces;
    using System.ComponentModel;
    using DYMO.Rhino.Common.Enums;
    using System.Windows.Input;
    using DYMO.WPFCommon.MVVM;
    using DYMO.Rhino.Common.JobFile;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Shared view model for both SelfLam editors. It passes CableSize and CableName through to the
    /// model and relays selected model notifications. It also offers a swap command that converts
    /// the open job between cassette and sheet form and reopens it. Subclasses supply the
    /// conversion flag, the swap condition and the viewer visibility flags.
    /// </summary>
    public abstract class BaseSelfLamViewModel<T, U> : ObjectLayoutEditorViewModel<T, U>, ILabelEditor, IEventedDisposable, System.IDisposable
        where T : ObjectLayoutEditorState, new()
        where U : BaseSelfLamEditorModel<T>, new()
    {
        /// <summary>
        /// Flag passed to JobFileConversionHelper on swap; the converters act only on the flag they
        /// test for.
        /// </summary>
        protected abstract EJobFileConversionType JobFileConversionParameters { get; }

        [Import]
        private IJobFileService JobFileService { get; set; }
        /// <summary>
        /// Setting it writes through to the model; the model raises CableSize itself and this view
        /// model raises it again.
        /// </summary>
        public string CableSize
        {
            get
            {
                return this._model.CableSize;
            }
            set
            {
                this._model.CableSize = value;
                OnPropertyChanged("CableSize");
            }
        }

        public string CableName
        {
            get
            {
                return this._model.CableName;
            }
            set
            {
                this._model.CableName = value;
                OnPropertyChanged("CableName");
            }
        }

        private DelegateCommand _swapCommand;
        public abstract bool ShowSheetViewer { get; }

        public abstract bool ShowLabelEditFrame { get; }

        /// <summary>
        /// The command is created on first read and reused after that; CanSwap controls whether it
        /// is enabled.
        /// </summary>
        public ICommand SwapCommand
        {
            get
            {
                if (_swapCommand == null)
                {
                    _swapCommand = new DelegateCommand(Swap, CanSwap);
                }

                return this._swapCommand;
            }
        }

        /// <summary>
        /// Converts the current job in place and serializes it to a new temp file. It then reopens
        /// that file while the open type is set to the swap direction.
        /// </summary>
        private void Swap()
        {
            var jobFile = JobFileService.CurrentJobFile;

            JobFileConversionHelper.Transform(jobFile, JobFileConversionParameters);

            var path = Path.GetTempFileName();

            XMLSerializationHelpers.Serialize(path, jobFile);

            var temp = JobFileService.JobFileOpenType;
            // The open type is chosen by the view model's concrete type: SwapToSheet from the
            // cassette editor, SwapToCartridge otherwise. The previous value is restored after the
            // open.
            JobFileService.JobFileOpenType = this is SelfLamEditorViewModel ? EPrinterMismatchType.SwapToSheet : EPrinterMismatchType.SwapToCartridge;
            JobFileService.OpenJobFile(path, true);
            JobFileService.JobFileOpenType = temp;
        }

        /// <summary>
        /// The base allows swapping at any time; subclasses narrow this.
        /// </summary>
        protected virtual bool CanSwap() { return true; }

        protected BaseSelfLamViewModel() : base() { }

        /// <summary>
        /// The model is initialized before base initialization so that _model is set for anything
        /// the base does with it.
        /// </summary>
        public override void Initialize()
        {
            InitializeModel();
            base.Initialize();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            _model.PropertyChanged += PropertyChangedEventHandler;
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();
            // Guarded because _model may not exist if initialization never ran.
            if (_model != null)
            {
                _model.PropertyChanged -= PropertyChangedEventHandler;
            }
        }

        /// <summary>
        /// Relays the model's notifications under this view model's property names. A CurrentLabel
        /// change is reported as changes to PrintableArea and LabelImageOrigin, since both depend
        /// on the label.
        /// </summary>
        private void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "CableSize")
            {
                OnPropertyChanged("CableSize");
            }
            if (args.PropertyName == "CableName")
            {
                OnPropertyChanged("CableName");
            }

            if (args.PropertyName == "LabelImageSource")
            {
                OnPropertyChanged("LabelImageSource");
            }

            if (args.PropertyName == "CurrentLabel")
            {
                OnPropertyChanged("PrintableArea");
                OnPropertyChanged("LabelImageOrigin");
            }

            if (args.PropertyName == "CurrentDropType")
            {
                OnPropertyChanged("CurrentDropType");
            }
        }

    }
}
