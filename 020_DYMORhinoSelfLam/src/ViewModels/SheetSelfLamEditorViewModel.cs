/*
 * Runs the sheet-based self-laminating label editor. It registers a WPF DataTemplate for itself
 * and passes the current label, data mappings and data table to the shared SheetLabelMediator
 * singleton whenever the matching aggregator events fire. It also offers sheet paging and
 * sticker-click commands to the sheet viewer. Initialize pushes the label once, because the model
 * built it before any handler existed. Sticker clicks are ignored until SubscribeToEvents has run.
 * A click selects the sticker's data row, adding rows to the table if needed, and then moves and
 * shows the label edit frame.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.Controls.SheetLabelViewerControl;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.Enums;
using System.ComponentModel;
using DYMO.Rhino.Common.Interfaces;
using DYMO.WPFCommon.Controls;
using DYMO.Rhino.SelfLam.Models;
using DYMO.Rhino.Common.Events;


namespace DYMO.Rhino.SelfLam.ViewModels
{
    /// <summary>
    /// Exports this editor under the "SheetEditor" name for the UpcSheet layout type.
    /// </summary>
    [LabelEditorExport("SheetEditor", ELabelLayoutType.UpcSheet)]
    public class SheetSelfLamEditorViewModel : BaseSelfLamViewModel<SheetSelfLamEditorState, SheetSelfLamEditorModel>, ILabelEditor
    {
        /// <summary>
        /// Set to true at the end of SubscribeToEvents and back to false in UnsubscribeToEvents;
        /// OnClickSticker does nothing while it is false.
        /// </summary>
        private bool _loaded = false;

        public SheetSelfLamEditorViewModel()
        {
        }

        #region Intializer - sets up the editor's views and models
        public override void Initialize()
        {
            base.Initialize();
            // the model made its label before the events were subscribed to
            SheetLabelMediator.Instance.Label = this.CurrentLabel;

            // Re-raises the model's CurrentRowIndex change under this class's CurrentDataRowIndex
            // name, so bindings refresh when the row changes outside this view model. The
            // StartCellName change is passed on under its own name.
            _model.PropertyChanged += delegate(object o, PropertyChangedEventArgs a)
            {
                if (a.PropertyName.Equals("CurrentRowIndex"))
                {
                    OnPropertyChanged("CurrentDataRowIndex");
                }
                if (a.PropertyName.Equals(SelfLamEditorState.StartCellName))
                {
                    OnPropertyChanged(SelfLamEditorState.StartCellName);
                }
            };

            //This view model gets exported by a MEF import into a region and then this view gets created which applies
            //the view to the view model via a DataTemplate with DataType set to this type
            //(in xaml this be seen as the Style DataContext setter)

            ResourceDictionary selfLamResources = new ResourceDictionary();
            // Loads the shared self-lam view dictionary so its template can be reused for this
            // subclass.
            selfLamResources.Source = new Uri("/DYMO.Rhino.SelfLam;component/Views/SelfLamEditorView.xaml", UriKind.Relative);
            var viewKey = new DataTemplateKey(typeof(SelfLamEditorViewModel));
            var template = selfLamResources[viewKey] as DataTemplate;
            template.DataType = typeof(SheetSelfLamEditorViewModel);
            // With the original key removed, the template sits only under this type's key after
            // the merge, and the SelfLamEditorViewModel key no longer points at it from this
            // dictionary.
            selfLamResources.Remove(viewKey);


            ResourceDictionary resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(selfLamResources);

            resources.Add(new DataTemplateKey(typeof(SheetSelfLamEditorViewModel)), template);
            // Merging into the application's resources makes the retargeted template global; each
            // call to Initialize adds another merged dictionary.
            Application.Current.Resources.MergedDictionaries.Add(resources);

            // decide whether to show label edit frame
            ShowLabelEditFrameProperty = ShowSheetViewer;
        }
        #endregion

        #region SelfLamEnabler specific properties

        /// <summary>
        /// Passes straight through to the model; change notification comes from the model's
        /// StartCellName relay set up in Initialize.
        /// </summary>
        public KeyValuePair<int,int> StartCell
        {
            get { return _model.StartCell; }
            set { _model.StartCell = value; }
        }

        public override bool ShowSheetViewer
        {
            get { return true; }
        }

        protected override EJobFileConversionType JobFileConversionParameters
        {
            get
            {
                return EJobFileConversionType.SwapToCassette;
            }
        }

        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        #endregion

        /// <summary>
        /// Each handler subscribed here reassigns the full current value to the mediator instead of
        /// applying the event's change details. _loaded is set last, so sticker clicks only act
        /// once every subscription is in place.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // label changes
            EventAggregator.GetEvent<LabelChangedEvent>().Subscribe(HandleLabelChanged);
            EventAggregator.GetEvent<LabelLayoutBulkChangeEnd>().Subscribe(HandleLabelDetailsChange);

            // consumable changes
            EventAggregator.GetEvent<ConsumableChangedEvent>().Subscribe(HandleConsumableChange);

            // data mapping changes
            EventAggregator.GetEvent<DataMappingChangedEvent>().Subscribe(HandleMappingChange);
            EventAggregator.GetEvent<DataMappingBulkChangeEnd>().Subscribe(HandleMappingDetailsChange);

            // data changes
            EventAggregator.GetEvent<DataTableChangedEvent>().Subscribe(HandleDataChange);

            // settings are done
            _loaded = true;
        }

        /// <summary>
        /// Uses the same method groups as SubscribeToEvents, so each Unsubscribe matches its
        /// earlier Subscribe.
        /// </summary>
        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();

            // label changes
            EventAggregator.GetEvent<LabelChangedEvent>().Unsubscribe(HandleLabelChanged);
            EventAggregator.GetEvent<LabelLayoutBulkChangeEnd>().Unsubscribe(HandleLabelDetailsChange);

            // consumable changes
            EventAggregator.GetEvent<ConsumableChangedEvent>().Unsubscribe(HandleConsumableChange);

            // data mapping changes
            EventAggregator.GetEvent<DataMappingChangedEvent>().Unsubscribe(HandleMappingChange);
            EventAggregator.GetEvent<DataMappingBulkChangeEnd>().Unsubscribe(HandleMappingDetailsChange);

            // data changes
            EventAggregator.GetEvent<DataTableChangedEvent>().Unsubscribe(HandleDataChange);

            _loaded = false;
        }

        #region event handles
        private void HandleConsumableChange(IConsumable consumable) 
        { 
            // Clearing the cache makes the SheetInfo getter rebuild from the newly linked
            // consumable; the notification prompts bindings to do that read.
            SheetInfo = null; 
            OnPropertyChanged("SheetInfo");
        }

        private void HandleLabelChanged(Label label) { SheetLabelMediator.Instance.Label = this.CurrentLabel; }

        private void HandleLabelDetailsChange(bool change) { SheetLabelMediator.Instance.Label = this.CurrentLabel; }

        private void HandleMappingDetailsChange(bool change) 
        { 
            // The bulk-end and single-change mapping handlers both push the whole model mapping,
            // whatever the argument says.
            SheetLabelMediator.Instance.DataMappings = _model.DataMapping; 
        }

        private void HandleMappingChange(DataMappingChanges changes) 
        { 
            SheetLabelMediator.Instance.DataMappings = _model.DataMapping; 
        }

        private void HandleDataChange(DataTableChanges changes) { SheetLabelMediator.Instance.DataTable = this.DataTable; }

        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            // Raises a change only for StartCellName among the reported properties; any other name
            // is ignored.
            foreach (string propertyChanged in changes.ChangedProperties)
            {
                if (propertyChanged == SelfLamEditorState.StartCellName)
                {
                    OnPropertyChanged(propertyChanged);
                    continue;
                }
            }
        }
        #endregion


        #region LabelEditFrame properties and methods

        /// <summary>
        /// Contains a field for showing the label edit frame.
        /// </summary>
        private bool ShowLabelEditFrameProperty = false;

        /// <summary>
        /// Canvas coordinates of the label edit frame, set from the clicked sticker in
        /// OnClickSticker.
        /// </summary>
        private double LEFXinCanvasProperty = 0;
        private double LEFYinCanvasProperty = 0;

        public double LEFXinCanvas
        {
            get { return LEFXinCanvasProperty; }
            private set { LEFXinCanvasProperty = value; OnPropertyChanged("LEFXinCanvas"); }
        }

        public double LEFYinCanvas
        {
            get { return LEFYinCanvasProperty; }
            private set { LEFYinCanvasProperty = value; OnPropertyChanged("LEFYinCanvas"); }
        }

        /// <summary>
        /// Indicator of whether to show the LabelEditFrame or not.
        /// </summary>
        public override bool ShowLabelEditFrame
        {
            // Read-only: Initialize sets the backing field from ShowSheetViewer, and
            // OnClickSticker sets it to true and raises the change itself.
            get { return ShowLabelEditFrameProperty; }
        }
        #endregion

        #region SheetViewer properties and methods

        /// <summary>
        /// Proxies the model's row index. The setter raises the change, and the model relay in
        /// Initialize may raise it again.
        /// </summary>
        public int CurrentDataRowIndex
        {
            get
            {
                return this._model.CurrentRowIndex;
            }
            set
            {
                this._model.CurrentRowIndex = value;
                OnPropertyChanged("CurrentDataRowIndex");
            }
        }

        private SheetInfo _sheetInfo;

        public SheetInfo SheetInfo
        {
            get
            {
                // Built lazily. If no sheet consumable is linked to the current cassette, the
                // value stays null and the next read tries again.
                if (_sheetInfo == null)
                {
                    //get the sheet attributes from the Consumable
                    SheetConsumable consumable = this._model.ConsumableService.GetLinkedComsumableListWithCurrentCassette<SheetConsumable>().FirstOrDefault();
                    if (consumable != null)
                    {
                        //create the sheet object, it will parse the string in the attributes collection for the layout.
                        _sheetInfo = new SheetInfo(consumable);
                    }
                }
                return _sheetInfo;
            }
            private set
            {
                _sheetInfo = value;
            }
        }

        /// <summary>
        /// The DataTable property
        /// </summary>
        public DataTable DataTable { get { return this._model.DataService.CurrentDataTable; } }

        private int _currentSheetIndex;
        /// <summary>
        /// Zero-based sheet index with no bounds check in the setter; the paging commands keep it
        /// within 0..NumberOfSheets-1.
        /// </summary>
        public int CurrentSheetIndex
        {
            get
            {
                return _currentSheetIndex;
            }
            set
            {
                _currentSheetIndex = value;
                OnPropertyChanged("CurrentSheetIndex");
                // CurrentSheetNumber is derived from the index, so it must be announced too.
                OnPropertyChanged("CurrentSheetNumber");
            }
        }
        /// <summary>
        /// One-based number for display; index 0 shows as 1.
        /// </summary>
        public int CurrentSheetNumber => CurrentSheetIndex + 1;
        private int _numberOfSheets;
        public int NumberOfSheets
        {
            get
            {
                return _numberOfSheets;
            }
            set
            {
                _numberOfSheets = value;
                OnPropertyChanged("NumberOfSheets");
            }
        }

        protected DelegateCommand _nextSheetCommand;
        public ICommand NextSheetCommand
        {
            get
            {
                // Created on first read and then reused, so bindings always get the same command
                // instance.
                if (_nextSheetCommand == null)
                    _nextSheetCommand = new DelegateCommand(MoveToNextSheet, canExecuteNextSheet);
                return _nextSheetCommand;
            }
        }
        void MoveToNextSheet()
        {
            // Checked again because Execute can be called without CanExecute. Example: with 3
            // sheets at index 2, 2+1<3 is false and the index stays put.
            if (CurrentSheetIndex + 1 < NumberOfSheets) CurrentSheetIndex++;
        }
        bool canExecuteNextSheet()
        {
            return CurrentSheetIndex + 1 < NumberOfSheets;
        }

        protected DelegateCommand _previousSheetCommand;
        public ICommand PreviousSheetCommand
        {
            get
            {
                if (_previousSheetCommand == null)
                    _previousSheetCommand = new DelegateCommand(MoveToPreviousSheet, canExecutePreviousSheet);
                return _previousSheetCommand;
            }
        }
        void MoveToPreviousSheet()
        {
            // Writes through the property so both the index and number notifications fire.
            if (_currentSheetIndex > 0) CurrentSheetIndex = _currentSheetIndex - 1;
        }
        bool canExecutePreviousSheet()
        {
            return _currentSheetIndex > 0;
        }

        protected DelegateCommand<StickerInfo> OnClickStickerDelegate;
        public ICommand OnClickStickerCommand
        {
            get
            {
                if (OnClickStickerDelegate == null)
                    OnClickStickerDelegate = new DelegateCommand<StickerInfo>(OnClickSticker);
                return OnClickStickerDelegate;
            }
        }

        void OnClickSticker(StickerInfo sticker)
        {
            if (_loaded)
            {
                // Only stickers placed on the sheet open the edit frame.
                if (sticker.IsOnSheet)
                {
                    // Closes open overflows before the frame moves to another sticker.
                    LabelEditFrameMediator.Instance.CloseAllOverflows();

                    int currRow = sticker.DataRowNumber;
                    // A negative DataRowNumber marks a row past the end of the table. Negated, it
                    // becomes the target index, and offset is how many rows are still missing.
                    // Example: DataRowNumber -5 with 3 rows gives currRow 5 and offset 5-3+1=3,
                    // which brings the table to 6 rows so index 5 exists.
                    if (currRow < 0)
                    {
                        currRow = -currRow;
                        int currNof = _model.DataService.CurrentDataTable.Rows.Count;
                        int offset = currRow - currNof + 1;
                        _model.DataService.AddRowsToDataTable(offset);
                    }
                    // Re-reads the row count after any growth, and only selects an index inside
                    // the table. The row is set only if it differs from the current one, which
                    // avoids a redundant change.
                    if ((currRow >= 0) && (currRow < _model.DataService.CurrentDataTable.Rows.Count))
                    {
                        if (currRow != _model.DataService.CurrentRowIndex)
                        {
                            _model.DataService.CurrentRowIndex = currRow;
                        }
                    }

                    // set the position
                    LEFXinCanvas = sticker.Location.X + sticker.LabelContentsOffset.X;
                    // The frame sits over the label contents rather than the sticker's corner.
                    // Example: location (10,20) plus offset (2,3) puts the frame at (12,23).
                    LEFYinCanvas = sticker.Location.Y + sticker.LabelContentsOffset.Y;
                    // update showing frames
                    ShowLabelEditFrameProperty = true;
                    // ShowLabelEditFrame has no setter, so its change is raised here by hand.
                    OnPropertyChanged("ShowLabelEditFrame");
                }
            }
        }

        #endregion
    }
}
