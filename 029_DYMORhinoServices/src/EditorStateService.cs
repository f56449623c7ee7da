/*
 * Holds the label editor's current EditorState and turns every change to it into events on the
 * shared event service. Those events are a whole-state swap, per-property change lists, and
 * begin/end markers around groups of changes. Replacing a state of the same runtime type copies
 * only the differing properties into the existing object, while a different type swaps the
 * instance. Property notifications from the held state are relayed as they happen. The exception
 * is a bulk change opened with suppression: a clone taken at its start is diffed at its end and
 * published as one change list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Services
{
    /// <summary>
    /// Publishes Label Editor state changes and allows one to replace the state.
    /// </summary>
    [DYMOServiceExport(typeof(IEditorStateService))]
    public class EditorStateService : IEditorStateService
    {
        #region Member Variables

        private EditorState _state;
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private Object _labelTypeChangedEventTicket;
        /// <summary>
        /// Snapshot taken by BeginBulkChange(true); EndBulkChange(true) diffs the current state
        /// against it to build the single aggregated change list.
        /// </summary>
        private EditorState _cachedState;

        #endregion // Member Variables

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public EditorStateService()
        {
            _labelTypeChangedEventTicket = EventAggregator.GetEvent<LabelTypeChangedEvent>().Subscribe(CaptureLabelTypeChange, EDYMOEventType.UniqueWeak);

            // The event objects are fetched once here and reused by every publish, including the
            // first CurrentEditorState assignment.
            EditorStateChangedEvent = EventAggregator.GetEvent<EditorStateChangedEvent>();
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStateBulkChangeBegin = EventAggregator.GetEvent<EditorStateBulkChangeBegin>();
            EditorStateBulkChangeEnd = EventAggregator.GetEvent<EditorStateBulkChangeEnd>();
        }

        #endregion // Constructors

        #region Properties

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private EditorStateChangedEvent EditorStateChangedEvent { get; set; }

        private EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        private EditorStateBulkChangeBegin EditorStateBulkChangeBegin { get; set; }

        private EditorStateBulkChangeEnd EditorStateBulkChangeEnd { get; set; }

        #endregion // Properties

        #region Methods

        #region Private Methods

        private void CaptureLabelTypeChange(ILabelType labelType)
        {
        }

        #endregion // Private Methods

        #region Public Methods

        /// <summary>
        /// Replaces the current EditorState, and publishes events for an entire label replacement.
        /// </summary>
        /// <param name="newState">The state to be copied (not reference copied) that will be used for all new property values.</param>
        public void ReplaceEditorState(EditorState newState)
        {
            ReplaceEditorState(newState, false);
        }

        /// <summary>
        /// Replaces the current EditorState, and publishes events for an entire label replacement.
        /// </summary>
        /// <param name="newState">The state to be copied (not reference copied) that will be used for all new property values.</param>
        /// <param name="ignoreCompare">Changed properties are all sent to the event</param>
        public void ReplaceEditorState(EditorState newState, bool ignoreCompare)
        {
           // With no state yet there is nothing to diff, so the setter takes the new object itself
           // and publishes the swap.
           if (CurrentEditorState == null)
           {
               CurrentEditorState = newState;
               return;
           }

           // Same runtime type: values are copied into the existing object rather than swapping
           // the reference, so holders of CurrentEditorState see new values on the same instance.
           if (newState.GetType() == CurrentEditorState.GetType())
           {
               List<string> changedProperties;
               // An equal state ends here with no events at all, even when ignoreCompare is set,
               // because the flag only widens the list once a difference exists.
               if (!newState.EqualWithDetails(CurrentEditorState, out changedProperties))
               {
                   if (ignoreCompare)
                   {
                       // Every property name is reset, e.g. two differing out of ten still resets
                       // all ten; with suppression on, the end-of-bulk diff against the snapshot
                       // still reports only the two.
                       changedProperties = newState.GetPropertyNames();
                   }

                   // The flag is read from the state being replaced and passed to both Begin and
                   // End, so the handler detach and reattach stay paired.
                   bool orgSuppressEvents = CurrentEditorState.IsSuppressEventsOnReplace();
                   try
                   {
                       BeginBulkChange(orgSuppressEvents);

                       foreach (string propertyName in changedProperties)
                       {
                           CurrentEditorState.ResetValue(propertyName, newState);
                       }
                   }
                   finally
                   {
                       // Runs in finally so handlers are reattached and the end marker is
                       // published even if a ResetValue throws.
                       EndBulkChange(orgSuppressEvents);
                   }
               }
           }
           else
           {
               // A different concrete type can't take values property by property, so the whole
               // object is swapped through the setter.
               CurrentEditorState = newState;
           }
        }

        public void BeginBulkChange(bool suppressEvents)
        {
            // The clone is taken before handlers are detached and before any value changes, so it
            // holds the pre-change values that EndBulkChange compares against.
            if (suppressEvents == true)
            {
                // clone the state
                _cachedState = (EditorState)((ICloneable)CurrentEditorState).Clone();

                _state.PropertyChanged -= this.StatePropertyChanged;
                _state.PreviewPropertyChanged -= this.StatePreviewPropertyChanged;
            }

            EditorStateBulkChangeBegin.Publish(true);
        }

        public void EndBulkChange(bool suppressEvents)
        {
            if (suppressEvents == true)
            {
                // Handlers go back on before the diff; if nothing differs from the snapshot, only
                // the end marker is published.
                _state.PropertyChanged += this.StatePropertyChanged;
                _state.PreviewPropertyChanged += this.StatePreviewPropertyChanged;

                List<string> changedProperties;
                // For example, if the bulk change set A and B but B ended at its original value,
                // the list holds only A, published as one event.
                if (!CurrentEditorState.EqualWithDetails(_cachedState, out changedProperties))
                {
                    PublishChanges(changedProperties);
                }
            }

            EditorStateBulkChangeEnd.Publish(true);
        }

        /// <summary>
        /// Getter/Setter of the current editor state.
        /// </summary>
        public EditorState CurrentEditorState
        {
            get { return _state; }
            set
            {
                bool newEditorState = false;
                List<string> changedProperties = null;
                try
                {
                    // A diff is only possible with both states present; going to or from null
                    // counts as a new state.
                    if (value != null && _state != null)
                    {
                        // A NullReferenceException raised while comparing is caught below and
                        // treated as a difference, so the swap still happens.
                        if (!value.EqualWithDetails(_state, out changedProperties))
                        {
                            newEditorState = true;
                        }
                    }
                    else
                    {
                        newEditorState = true;
                    }
                }
                catch (NullReferenceException)
                {
                    // swallow the null exception
                    newEditorState = true;
                }

                // Equal contents leave the old instance and its handlers in place and publish
                // nothing.
                if (newEditorState == false)
                {
                    return;
                }

                try
                {
                    // Begin and end markers bracket the swap without suppression, so the swap
                    // event and any property list go out between them.
                    BeginBulkChange(false);

                    if (_state != null)
                    {
                        // Old handlers come off before reassignment so the old instance no longer
                        // feeds events into this service.
                        _state.PropertyChanged -= this.StatePropertyChanged;
                        _state.PreviewPropertyChanged -= this.StatePreviewPropertyChanged;
                    }

                    _state = value;

                    EditorStateChangedEvent.Publish(_state);

                    // The list is filled only when both old and new states were non-null and
                    // differed; a swap from or to null publishes only the state-changed event.
                    if (changedProperties != null)
                    {
                        PublishChanges(changedProperties);
                    }

                    if (_state != null)
                    {
                        _state.PropertyChanged += this.StatePropertyChanged;
                        _state.PreviewPropertyChanged += this.StatePreviewPropertyChanged;
                    }
                }
                finally
                {
                    EndBulkChange(false);
                }
            }
        }

        #endregion

        #region Event Handlers

        private void PublishChanges(List<string> changedProperties)
        {
            // Carries the held state, not the sender, together with the names of the changed
            // properties.
            EditorStateChanges changedEventArgs = new EditorStateChanges()
            {
                EditorState = _state,
                ChangedProperties = changedProperties
            };

            EditorStatePropertyChangedEvent.Publish(changedEventArgs);
        }

        private void StatePreviewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A core property change opens a begin marker here that StatePropertyChanged closes
            // after publishing, so one core change yields begin, property change, end.
            if (CurrentEditorState.IsCoreProperty(e.PropertyName) == true)
            {
                BeginBulkChange(false);
            }
        }

        private void StatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each ordinary notification is published as a one-name list.
            List<string> changedProperties = new List<string>() { e.PropertyName };

            PublishChanges(changedProperties);

            if (CurrentEditorState.IsCoreProperty(e.PropertyName) == true)
            {
                EndBulkChange(false);
            }
        }
        #endregion // Event Handlers

        #endregion
    }
}
