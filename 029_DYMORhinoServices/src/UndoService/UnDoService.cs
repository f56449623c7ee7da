/*
 * Records editor snapshots on an undo stack and writes them back into the live services on undo or
 * redo. The constructor subscribes to editor events: label type changes and job file loads reset
 * the stack to a fresh full snapshot, an editor switch pushes the current data mapping, and every
 * bulk change begin or end event toggles the stack's suspension. Each Push goes through the
 * current Strategy. Strategy is PushStrategy by default; BaseLinePushStrategy or UndoStrategy is
 * set only for the span of one call and then restored in a finally block. UnDo and ReDo take a
 * memento from UndoMementoStack, and HandleMemento applies its parts in a fixed order.
 */
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Data;
using DYMO.WPFCommon.Controls;
using Label = DYMO.DLS.Runtime.Label;
using ContinuousLabel = DYMO.DLS.Runtime.ContinuousLabel;
using CellLayoutManager = DYMO.DLS.Runtime.CellLayoutManager;
using DataMappingListCollection = DYMO.WPFCommon.DataSourceClasses.DataMappingListCollection;
using System.Collections.Generic;

using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;

                                                  
namespace DYMO.Rhino.Services.UndoService
{
    [DYMOServiceExport(typeof(IUndoService))]
    public class UnDoService : IUndoService, IDYMOService
    {
        /// <summary>
        /// Holds the undo entries and a separate set of redo entries; its suspension flag is what
        /// the bulk change handlers set through IsSuspended.
        /// </summary>
        public readonly UndoMementoStack _stack;

        /// <summary>
        /// Set by HomePageToggled; while true, UnDoAvailable and ReDoAvailable both report false
        /// whatever the stack holds.
        /// </summary>
        private Boolean _isHomePageOpen;
        /// <summary>
        /// Tokens returned by Subscribe in the constructor, one per event.
        /// </summary>
        private object _labelEditorChangedEventTicket;
        private object _labelTypeChangedEventTicket;
        private object _editorStateBulkChangeBeginTicket;
        private object _editorStateBulkChangeEndTicket;
        private object _dataMappingBulkChangeBeginTicket;
        private object _dataMappingBulkChangeEndTicket;
        private object _dataServiceBulkChangeBeginTicket;
        private object _dataServiceBulkChangeEndTicket;
        private object _labelLayoutBulkChangeBeginTicket;
        private object _labelLayoutBulkChangeEndTicket;
        private object _consumableBulkChangeBeginEventTicket;
        private object _consumableBulkChangeEndEventTicket;
        private object _jobFileLoadedEventTicket;
        private object _homePageToggledEventTicket;
        
        /// <summary>
        /// When false, Push drops every memento before it reaches the strategy; the constructor
        /// sets it to true.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Resolved lazily, but the constructor reads it at once to subscribe, so the event service
        /// is created together with this object.
        /// </summary>
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        
        /// <summary>
        /// Push forwards to whichever strategy is set at that moment, so a Push made during UnDo or
        /// ReDo goes to UndoStrategy and one made during SetBase goes to BaseLinePushStrategy.
        /// </summary>
        private IStrategy Strategy { get; set; }

        /// <summary>
        /// Each service is resolved on first use rather than at construction.
        /// </summary>
        private readonly Lazy<IEditorStateService> _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private ILabelTypeService LabelTypeService => _labelTypeService.Value;

        private IDYMOLogging Logger
        {
            get { return _logger.Value; }
        }

        public IEditorStateService EditorStateService
        {
            get { return _editorStateService.Value; }
        }

        public IDataMappingService DataMappingService
        {
            get { return _dataMappingService.Value; }
        }

        public IDataService DataService
        {
            get { return _dataService.Value; }
        }

        public ILabelService LabelService
        {
            get { return _labelService.Value; }
        }

        public ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }

        public UnDoService()
        {
            _labelEditorChangedEventTicket = EventAggregator.GetEvent<LabelEditorChangedEvent>().Subscribe(CaptureLabelEditorChanged);
            _labelTypeChangedEventTicket = EventAggregator.GetEvent<LabelTypeChangedEvent>().Subscribe(CaptureLabelTypeChange);
            // Bulk change events from editor state, data mapping, data service, label layout and
            // consumable all share the same two handlers, so overlapping bulk changes from
            // different sources act on the stack's single suspension flag.
            _editorStateBulkChangeBeginTicket = EventAggregator.GetEvent<EditorStateBulkChangeBegin>().Subscribe(CaptureBulkChangeBegin);
            _editorStateBulkChangeEndTicket = EventAggregator.GetEvent<EditorStateBulkChangeEnd>().Subscribe(CaptureBulkChangeEnd);
            _dataMappingBulkChangeBeginTicket = EventAggregator.GetEvent<DataMappingBulkChangeBegin>().Subscribe(CaptureBulkChangeBegin);
            _dataMappingBulkChangeEndTicket = EventAggregator.GetEvent<DataMappingBulkChangeEnd>().Subscribe(CaptureBulkChangeEnd);
            _dataServiceBulkChangeBeginTicket = EventAggregator.GetEvent<DataServiceBulkChangeBegin>().Subscribe(CaptureBulkChangeBegin);
            _dataServiceBulkChangeEndTicket = EventAggregator.GetEvent<DataServiceBulkChangeEnd>().Subscribe(CaptureBulkChangeEnd);
            _labelLayoutBulkChangeBeginTicket = EventAggregator.GetEvent<LabelLayoutBulkChangeBegin>().Subscribe(CaptureBulkChangeBegin);
            _labelLayoutBulkChangeEndTicket = EventAggregator.GetEvent<LabelLayoutBulkChangeEnd>().Subscribe(CaptureBulkChangeEnd);
            _consumableBulkChangeBeginEventTicket = EventAggregator.GetEvent<ConsumableBulkChangeBeginEvent>().Subscribe(CaptureBulkChangeBegin);
            _consumableBulkChangeEndEventTicket = EventAggregator.GetEvent<ConsumableBulkChangeEndEvent>().Subscribe(CaptureBulkChangeEnd);
            _jobFileLoadedEventTicket = EventAggregator.GetEvent<JobFileLoadedEvent>().Subscribe(CaptureJobFileLoadedEvent);
            _homePageToggledEventTicket = EventAggregator.GetEvent<HomePageToggledEvent>().Subscribe(HomePageToggled);

            IsEnabled = true;

            _stack = new UndoMementoStack();

            // The strategy is told when the stack reports that suspension has started and when it
            // has completed.
            _stack.SuspendStarted += StackSuspendStarted;
            _stack.SuspendCompleted += StackSuspendCompleted;

            SetDefaultStrategy();
        }

        private void SetDefaultStrategy()
        {
            Strategy = new PushStrategy { Service = this };
        }

        private void StackSuspendCompleted(object sender, EventArgs e)
        {
            // Passes the current label type's IsAutoLayout flag, read at the moment suspension
            // completes rather than when it began.
            Strategy.SuspendCompleted(LabelTypeService.CurrentLabelType.IsAutoLayout);
        }

        private void StackSuspendStarted(object sender, EventArgs e)
        {
            Strategy.SuspendStarted();
        }

        private void CaptureBulkChangeBegin(Boolean bDummy)
        {
            // The bool argument is ignored; a begin event from any source turns suspension on.
            IsSuspended = true;
        }

        private void CaptureBulkChangeEnd(Boolean bDummy)
        {
            // The argument is ignored; suspension is turned off by whichever source's end event
            // arrives.
            IsSuspended = false;
        }

        private void CaptureLabelTypeChange(ILabelType labelType)
        {
            if (IsSuspended) return;    //This gets fired after a label is loaded in which case we only want to capture the initial push

            InitializeUndoStack();  //This is the base case
        }

        /// <summary>
        /// Resets the stack on every job load, whatever isSameEditor is and even during a bulk
        /// change, because Clear also ends suspension.
        /// </summary>
        private void CaptureJobFileLoadedEvent(bool isSameEditor)
        {
            InitializeUndoStack();
        }

        /// <summary>
        /// After an editor switch, only the current data mapping is pushed, as a Mapping-only
        /// memento, and it goes through BaseLinePushStrategy instead of the default.
        /// </summary>
        private void CaptureLabelEditorChanged(string editorName)
        {
            try
            {
                Strategy = new BaseLinePushStrategy { Service = this };

                Push(new UndoMemento(DataMappingService.CurrentDataMapping));
            }
            finally
            {
                // Restores the default even if building or pushing the memento throws, so later
                // pushes are not handled by the baseline strategy.
                SetDefaultStrategy();
            }
        }

        private void HomePageToggled(Boolean state)
        {
            // Only recorded here; it gates UnDoAvailable and ReDoAvailable and does not touch the
            // stack.
            _isHomePageOpen = state;
        }

        private void InitializeUndoStack()
        {
            // Clear empties the undo and redo entries and forces suspension off before the base
            // snapshot is taken.
            _stack.Clear();

            SetBase();
        }

        public void Push(UndoMemento memento)
        {
            // With the service disabled, the memento is dropped without an error and the stack is
            // left unchanged.
            if (!IsEnabled) return;
            Strategy.Push(memento);
        }

        /// <summary>
        /// Applies each part the memento lists, in the order given by GetUndoOrder; kinds the
        /// memento does not list are left as they are in the live services.
        /// </summary>
        public void HandleMemento(UndoMemento memento)
        {
            foreach (var type in GetUndoOrder(memento))
            {
                switch (type)
                {
                    case EMementoType.State:
                        EditorStateService.ReplaceEditorState(memento.EditorState);
                        break;

                    case EMementoType.Layout:
                        // Continuous labels are patched in place instead of being replaced, so the
                        // live label object stays the same and only the contents of its root cell
                        // change.
                        if (memento.Label is ContinuousLabel)
                        {
                            // The edit frame's map list is emptied only when this memento also
                            // restores a mapping, which happens later in the same loop because
                            // Mapping is ordered last.
                            if (memento.HasType(EMementoType.Mapping))
                            {
                                LabelEditFrameMediator.Instance?.LabelEditFrame?.CurrentDataMaplist?.Clear();
                            }


                            // If the saved label is continuous but the live one is not, this
                            // branch does nothing and the layout is left unchanged.
                            if (LabelService.CurrentLabel is ContinuousLabel currCont)
                            {
                                //If we're dealing with a ContinuousLabel, wipe out the cells in use andreplace them with the cells from the state.
                                currCont.RootCell.Subcells.Clear();
                                // The cells moved into the live label come from a clone of the
                                // saved label, not from the memento's own label object.
                                var savedRoot = ((ContinuousLabel) memento.Label.Clone()).RootCell;
                                currCont.RootCell.SubcellsOrientation = savedRoot.SubcellsOrientation;
                                foreach (CellLayoutManager.Cell cell in savedRoot.Subcells)
                                {
                                    currCont.RootCell.Subcells.Add(cell);
                                }
                            }
                        }
                        else
                        {
                            // Any other label is replaced outright with a clone, which keeps the
                            // memento's copy apart from the live label.
                            LabelService.CurrentLabel = memento.Label.Clone();
                        }
                        break;

                    case EMementoType.Data:
                        // The memento's stored aggregator is assigned directly, without another
                        // clone.
                        DataService.CurrentDataAggregator = memento.DataTable;
                        break;

                    case EMementoType.Mapping:
                        // When the memento also carries a cassette, that cassette's foreground and
                        // background colors are written into the memento's own stored mapping
                        // before the mapping is handed to the mapping service.
                        if (memento.Cassette !=null)
                        {
                            memento.DataMapping.UpDateColors(memento.Cassette.Colors.ForegroundColor, memento.Cassette.Colors.BackgroundColor);
                        }                  
                        DataMappingService.ReplaceDataMapping(memento.DataMapping);
                        // The watermark is re-checked only for auto-layout label types, and only
                        // when the edit frame exists.
                        if (LabelTypeService.CurrentLabelType.IsAutoLayout)
                        {
                            if (LabelEditFrameMediator.Instance != null
                                && LabelEditFrameMediator.Instance.LabelEditFrame!=null)
                            {
                                LabelEditFrameMediator.Instance.LabelEditFrame.CheckWartermarkByMapping();
                            }
                        }
                        break;

                    case EMementoType.Cassette:
                        ConsumableService.CurrentSKU= memento.Cassette;
                        break;

                    default:
                        // GetUndoOrder yields only the five kinds handled above, so this branch is
                        // reached only if that method is given a new kind.
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Builds the apply order without regard to the order of MementoTypes. For example, the
        /// full snapshot lists Data, State, Mapping, Layout, Cassette but is applied as Cassette,
        /// State, Layout, Data, Mapping. The cassette is therefore set before the mapping colors
        /// are updated, and the map list is cleared before the mapping comes back.
        /// </summary>
        private static List<EMementoType> GetUndoOrder(UndoMemento memento)
        {
            List<EMementoType> ret = new List<EMementoType>();

            if (memento.HasType(EMementoType.Cassette)) ret.Add(EMementoType.Cassette);
            if (memento.HasType(EMementoType.State)) ret.Add(EMementoType.State);
            if (memento.HasType(EMementoType.Layout)) ret.Add(EMementoType.Layout);
            if (memento.HasType(EMementoType.Data)) ret.Add(EMementoType.Data);
            if (memento.HasType(EMementoType.Mapping)) ret.Add(EMementoType.Mapping);

            return ret;
        }

        /// <summary>
        /// Forwards to the stack; while this is true, the stack drops pushed mementos.
        /// </summary>
        protected bool IsSuspended
        {
            get { return _stack.IsSuspended; }
            set { _stack.IsSuspended = value; }
        }
  
        public void ReDo()
        {
            using (new WaitCursor())
            {
                try
                {
                    // Any Push call made while the redo memento is being applied goes to
                    // UndoStrategy instead of the default.
                    Strategy = new UndoStrategy { Service = this };

                    // Callers should check ReDoAvailable first. With the home page open or nothing
                    // to redo, this throws ArgumentException, and the finally block still restores
                    // the default strategy.
                    if (ReDoAvailable)
                    {
                        // The stack moves the top redo entry back onto the undo stack and returns
                        // it; UpdateAvailability then refreshes both flags and publishes the new
                        // count.
                        HandleMemento(_stack.Redo());
                        _stack.UpdateAvailability();
                    }
                    else
                    {
                        throw new ArgumentException("There is no redo available in the stack.");
                    }

                    Logger.Info($"UnDoService.Redo stack size:{_stack.Count}");
                }
                finally
                {
                    SetDefaultStrategy();
                }
            }
        }

        public void UnDo()
        {
            using (new WaitCursor())
            {
                try
                {
                    Strategy = new UndoStrategy { Service = this };

                    if (UnDoAvailable)
                    {
                        // Pop returns a rebuilt memento. For each kind the undone entry changed,
                        // it holds the value from the next older entry that has that kind, so
                        // applying it restores the state as it was before that change.
                        HandleMemento(_stack.Pop());
                        _stack.UpdateAvailability();
                    }
                    else
                    {
                        // Also thrown while the home page is open, even when the stack has entries
                        // to undo.
                        throw new ArgumentException("There is no undo available in the stack.");
                    }

                    Logger.Info($"UnDoService.Undo stack size:{_stack.Count}");
                }
                finally
                {
                    SetDefaultStrategy();
                }
            }
        }

        public bool UnDoAvailable
        {
            // True only when the home page is closed and the stack reports undo available, which
            // needs at least two entries.
            get { return !(_isHomePageOpen || !_stack.UnDoAvailable ); }
        }

        public bool ReDoAvailable
        {
            get { return !(_isHomePageOpen || !_stack.ReDoAvailable); }
        }

        /// <summary>
        /// Pushes a snapshot of all five services' current values as the baseline memento; null
        /// values are skipped by the memento's setters, but their kinds stay listed.
        /// </summary>
        public void SetBase()
        {
            try
            {
                Strategy = new BaseLinePushStrategy { Service = this };

                var memento = new UndoMemento(EditorStateService.CurrentEditorState, LabelService.CurrentLabel, DataMappingService.CurrentDataMapping, DataService.CurrentDataAggregator, ConsumableService.CurrentSKU);
                Push(memento);
                
            }
            finally
            {
                SetDefaultStrategy();
            }
        }
    }
}
