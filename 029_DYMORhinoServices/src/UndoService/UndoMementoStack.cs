/*
 * Keeps the undo history as a stack whose top is the newest snapshot, plus a second stack of
 * undone entries for redo. Push, Pop and Clear hide the base Stack members, so they take effect
 * only when called through an UndoMementoStack reference. Pushes are dropped while the stack is
 * suspended, and a successful push discards any pending redo entries. Pop rebuilds the previous
 * state from older entries and Redo moves an entry back. UpdateAvailability, called by Push,
 * Truncate and Clear and by the service after Pop and Redo, sets the two flags and publishes the
 * undo count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.Events;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Rhino.Services.UndoService
{
    // ReSharper disable once InconsistentNaming
    public class UndoMementoStack : Stack<UndoMemento>
    {
        /// <summary>
        /// Holds the entries removed by Pop, newest on top; Redo takes from it, and Truncate or
        /// Clear empties it.
        /// </summary>
        private readonly Stack<UndoMemento> _redoStack;

        private bool _undoAvailable;
        private bool _redoAvailable;

        /// <summary>
        /// Nesting flag whose InitialTrueSet and FinalFalseSet events are relayed as SuspendStarted
        /// and SuspendCompleted.
        /// </summary>
        private readonly NestedBool _isSuspended;
        
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        private UnDoCountChangedEvent _countChangedEvent;

        public event SuspendState SuspendStarted;
        public event SuspendState SuspendCompleted;

        private IDYMOLogging Logger
        {
            get { return _logger.Value; }
        }

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private UnDoCountChangedEvent UnDoCountChangedEvent
        {
            get
            {
                // The event object is fetched once, on the first publish, and then cached.
                return _countChangedEvent ?? (_countChangedEvent = EventAggregator.GetEvent<UnDoCountChangedEvent>());
            }
        }

        public UndoMementoStack()
        {
            _redoStack = new Stack<UndoMemento>();
            _isSuspended = new NestedBool();
            // The relayed events pass this stack, not the flag, as the sender.
            _isSuspended.InitialTrueSet += (o, e) => { if (SuspendStarted != null) SuspendStarted(this, EventArgs.Empty); };
            _isSuspended.FinalFalseSet += (o, e) => { if (SuspendCompleted != null) SuspendCompleted(this, EventArgs.Empty); };
        }

        private void PublishCountChanged()
        {
            UnDoCountChangedEvent.Publish(Count);
        }

        public bool IsSuspended
        {
            get { return _isSuspended.Value; }
            set { _isSuspended.Value = value; }
        }

        public UndoMemento CurrentMemento
        {
            // Returns null on an empty stack instead of letting Peek throw.
            get { return Count > 0 ? Peek() : null; }
        }

        public bool UnDoAvailable
        {
            get
            {
                return _undoAvailable;
            }
            private set
            {
                if (value != UnDoAvailable)
                {
                    _undoAvailable = value;
                }
            }
        }

        public bool ReDoAvailable
        {
            get
            {
                return _redoAvailable;
            }
            private set
            {
                if (value != ReDoAvailable)
                {
                    _redoAvailable = value;
                }
            }
        }

        new public void Clear()
        {
            //Since this is invoked via Undo/Redo access, set suspend to false;
            base.Clear();
            // Redo entries are removed as well, so nothing can be redone after a reset.
            _redoStack.Clear();

            // Publishes a count of zero and turns both flags off.
            UpdateAvailability();

            // Keeps assigning false until the flag reads false, so suspension ends however many
            // bulk changes are still open; the flag's final-false event is wired to
            // SuspendCompleted.
            while (_isSuspended.Value)
            {
                _isSuspended.Value = false;
            }

            Logger.Info("Cleared Undo Stack.");
        }

        public void Truncate()
        {
            // Drops every redo entry and leaves the undo entries untouched.
            if (ReDoAvailable)
            {
                _redoStack.Clear();
            }

            UpdateAvailability();

            return; 
        }

        new public void Push(UndoMemento memento)
        {
            // While suspended, the memento is silently dropped, but availability is still
            // refreshed and the count is published again.
            if (!IsSuspended)
            {
                // A new change made after an undo discards everything that could have been redone.
                if (ReDoAvailable) Truncate();

                base.Push(memento);

                var message = "UndoStack.Push memento type:";
                foreach (var type in memento.MementoTypes)
                {
                    message += type + " ";
                }

                Logger.Info(message);
            }

            UpdateAvailability();
        }

        new public UndoMemento Pop()
        {
            // Throws InvalidOperationException when the stack is empty, as Stack.Pop does.
            var memento = base.Pop();

            _redoStack.Push(memento);

            // The result lists the undone entry's kinds but takes each item from the newest
            // remaining entry that has that kind, searching from the top down. Example: with base
            // (all kinds), then A (Layout), then B (Mapping) on top, popping B moves B to redo and
            // returns a Mapping memento carrying the base's mapping, since A has no mapping. A
            // kind that no remaining entry has stays listed with a null item.
            var ret = new UndoMemento(memento.MementoTypes);

            foreach (var type in ret.MementoTypes)
            {
                foreach (var item in this)
                {
                    if (!item.HasType(type)) continue;

                    switch (type)
                    {
                        case EMementoType.Data:
                            ret.DataTable = item.GetItem(type) as DataAggregator;
                            break;
                        case EMementoType.Layout:
                            ret.Label = item.GetItem(type) as Label;
                            break;
                        case EMementoType.Mapping:
                            ret.DataMapping = item.GetItem(type) as DataMappingListCollection;
                            break;
                        case EMementoType.Cassette:
                            ret.Cassette = item.GetItem(type) as IConsumable;
                            break;
                        default:
                            ret.EditorState = item.GetItem(type) as EditorState;
                            break;
                    }

                    // Stops at the first, newest match for this kind.
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Pops the redo stack, which throws when it is empty, and pushes straight onto the base
        /// stack, bypassing the suspension check and redo truncation in Push.
        /// </summary>
        public UndoMemento Redo()
        {
            //Push is called to allow for Peek to work.
            base.Push(_redoStack.Pop());
            // Returns the moved memento itself rather than a rebuilt one, so redo applies exactly
            // the values that were recorded.
            return Peek();
        }

        public void Merge(UndoMemento memento)
        {
            // Merges into the top entry in place; Peek throws on an empty stack.
            Peek().Merge(memento);
        }

        public UndoMemento FindLatest(EMementoType mementoType)
        {
            // Searches from the newest entry down and returns null if no entry lists the kind.
            return this.FirstOrDefault(item => item.MementoTypes.Contains(mementoType));
        }

        public void UpdateAvailability()
        {
            // Undo needs more than one entry because Pop rebuilds from the entries left below the
            // top: a count of 2 allows one undo, a count of 1 allows none.
            UnDoAvailable = Count > 1;
            ReDoAvailable = (_redoStack.Count > 0);
            // Publishes the count on every call, even when it has not changed.
            PublishCountChanged();
        }

        public delegate void SuspendState(object sender, EventArgs e);
    }
}
