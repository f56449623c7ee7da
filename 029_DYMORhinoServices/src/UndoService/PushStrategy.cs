/*
 * Records undo history for UnDoService on the stack it shares with that service. Push keeps the
 * stack anchored to a baseline: when the stack is empty, or its last memento lacks the new
 * memento's first type, the stack is cleared and a full snapshot of editor state, label, data
 * mapping, data table and consumable is pushed instead. SuspendStarted snapshots state before a
 * batch of changes. SuspendCompleted then compares the current services against that snapshot and
 * pushes one memento holding only the changed parts through Service.Push, so the two must be
 * called as a pair in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Services.UndoService
{
    /// <summary>
    /// default PushMode implementation
    /// </summary>
    public class PushStrategy : IStrategy
    {
        /// <summary>
        /// The parent service. It owns the stack and the editor, label, mapping, data and
        /// consumable services read here, and must be set before any other member is used.
        /// </summary>
        public UnDoService Service { get; set; }

        /// <summary>
        /// Snapshot fields filled by SuspendStarted and read by SuspendCompleted and
        /// IsOnlyRowChanged. Editor state, mapping and table are clones; label and cassette are
        /// references taken from stacked mementos.
        /// </summary>
        private EditorState _suspendedEditorState;
        private DataMappingListCollection _suspendedMapping;
        private Label _suspendLabel;
        private DataAggregator _suspendedTable;
        private IConsumable _suspendCassette;

        public UndoMementoStack Stack
        {
            get { return Service._stack; }
        }

        /// <summary>
        /// Pushes the specified undo memento.
        /// </summary>
        /// <param name="memento">The memento.</param>
        public void Push(UndoMemento memento)
        {
            // In the baseline case the incoming memento is kept only if IsBase is true. Otherwise
            // it is replaced by a full snapshot of the current state, and its own content is not
            // stored.
            if (StackNeedsBaseline(memento))
            {
                Stack.Clear();
                if (memento.IsBase == false)
                {
                    memento = new UndoMemento(
                        Service.EditorStateService.CurrentEditorState,
                        Service.LabelService.CurrentLabel,
                        Service.DataMappingService.CurrentDataMapping,
                        Service.DataService.CurrentDataAggregator,
                        Service.ConsumableService.CurrentSKU);
                }
                Stack.Push(memento);
            }
            else
            {
                Stack.Push(memento);
            }
        }

        /// <summary>
        /// True when the stack is empty or when the last memento's types lack the first type of the
        /// new one. For example, if the last memento holds Layout and the new one starts with
        /// Cassette, the result is true and the stack is reset.
        /// </summary>
        private bool StackNeedsBaseline(UndoMemento memento)
        {
            bool needBase = false;
            if (Stack.Count == 0)
            {
                needBase = true;
            }
            else if (Stack.Last().MementoTypes.Contains(memento.MementoTypes.First()) == false)
            {
                needBase = true;
            }

            return needBase;
        }

        /// <summary>
        /// If target already has the new memento's type, the new memento is pushed only when that
        /// item differs, so an equal item adds nothing. Otherwise it is merged into the stack
        /// instead of adding an entry.
        /// </summary>
        public void MergeOrPush(UndoMemento newMemento, UndoMemento target)
        {
            EMementoType type = newMemento.MementoTypes.First();
            if (target.MementoTypes.Contains(type))
            {
                if (newMemento.EqualItem(type, target) == false)
                {
                    Stack.Push(newMemento);
                }
            }
            else
            {
                Stack.Merge(newMemento);
            }
        }

        /// <summary>
        /// Each capture sits in its own NullReferenceException handler, so a missing service or
        /// value skips only that part.
        /// </summary>
        public void SuspendStarted()
        {
            //editor state stuff

            try
            {
                EditorState es = Service.EditorStateService.CurrentEditorState;
                if (es != null)
                    _suspendedEditorState = (EditorState)((ICloneable)es).Clone();
                else
                    _suspendedEditorState = null;
            }
            catch (System.NullReferenceException)
            {
            }

            try
            {
                // A null current mapping throws inside the cast-and-clone, which leaves
                // _suspendedMapping at any value stored by an earlier suspend.
                _suspendedMapping = (DataMappingListCollection)((ICloneable)Service.DataMappingService.CurrentDataMapping).Clone();
            }
            catch (System.NullReferenceException)
            {
            }

            try
            {
				//get last undo stack memento that is containing layout
                UndoMemento um = Service._stack.FindLatest(EMementoType.Layout);
                // The label baseline is the label reference of the latest Layout memento, not the
                // current label.
                if (um != null)
	            {
		            try
		            {
								// Runs after this suspend has captured editor state and mapping
								// but before the cassette step. IsOnlyRowChanged therefore
								// compares against the fresh editor state and mapping, but against
								// the cassette from the previous suspend.
								if (IsOnlyRowChanged())
								{
									//to avoid creating undo stack memento of type layout in suspend PushMode if
									//only row changed just set reference to current 
									um.Label = Service.LabelService.CurrentLabel;
								}
		            }
		            catch (System.NullReferenceException)
		            {
		            }

					_suspendLabel = um.Label;
	            }
            }
            catch (System.NullReferenceException)
            {
            }

            try
            {
                // Cloned only when present; a null aggregator leaves the previous clone in place.
                DataAggregator da = Service.DataService.CurrentDataAggregator;
                if (da != null)
                    _suspendedTable = (DataAggregator)(da.Clone());
            }
            catch (System.NullReferenceException)
            {
            }

            try
            {
                // The cassette baseline comes from the latest Cassette memento, not from
                // ConsumableService.CurrentSKU.
                UndoMemento um = Stack.FindLatest(EMementoType.Cassette);
                if (um?.Cassette != null)
                    _suspendCassette = um.Cassette;
            }
            catch (System.NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Builds one memento from the differences; each check is skipped when its snapshot is
        /// null.
        /// </summary>
        public void SuspendCompleted(bool skipLabelChanged)
        {
            var newMemento = new UndoMemento();

            try
            {
                if (_suspendedEditorState != null && !_suspendedEditorState.Equals(Service.EditorStateService.CurrentEditorState))
                {
                    newMemento.EditorState = Service.EditorStateService.CurrentEditorState;
                }
            }
            catch (System.NullReferenceException)
            {
            }

            try
            {
                MappingChanges changes;
                bool isMappingEqual = _suspendedMapping.EqualWithDetails(Service.DataMappingService.CurrentDataMapping, out changes);
                // A missing cassette snapshot counts as equal. A changed cassette alone also
                // records the current mapping: if the mapping is equal but the cassette differs,
                // DataMapping is still stored.
                bool isCassetteEqual = _suspendCassette == null || _suspendCassette.Equals(Service.ConsumableService.CurrentSKU);
                if (false == isMappingEqual || false == isCassetteEqual)
                {
                    newMemento.DataMapping = Service.DataMappingService.CurrentDataMapping;
                }
            }
            catch (System.NullReferenceException)
            {
            }

            // skipLabelChanged stops the label from being recorded even when it changed.
            if (skipLabelChanged == false)
            {
                try
                {
                    if (_suspendLabel != null && !_suspendLabel.Equals(Service.LabelService.CurrentLabel))
                    {
                        newMemento.Label = Service.LabelService.CurrentLabel;
                    }
                }
                catch (System.NullReferenceException)
                {
                }
            }

            try
            {
                if (_suspendedTable != null && !_suspendedTable.Equals(Service.DataService.CurrentDataAggregator))
                {
                    newMemento.DataTable = Service.DataService.CurrentDataAggregator;
                }
            }
            catch (System.NullReferenceException)
            {
            }

            try
            {
                if (_suspendCassette != null && !_suspendCassette.Equals(Service.ConsumableService.CurrentSKU))
                {
                    newMemento.Cassette = Service.ConsumableService.CurrentSKU;
                }
            }
            catch (System.NullReferenceException)
            {
                //new item added causes error in label print-out 
                //so, just skip undo stack
            }

            // Nothing is pushed when no part changed. The memento goes through Service.Push, not
            // Stack.Push.
            if (newMemento.MementoTypes.Count > 0)
            {
                Service.Push(newMemento);
            }
        }

		/// <summary>
		/// Is changed only Row = latest + 1
		/// </summary>
		private bool IsOnlyRowChanged()
		{
			// Starts true when the editor state is unchanged or was never captured. A mapping or
			// cassette difference turns it false.
			bool onlyRowChanged = (_suspendedEditorState == null || _suspendedEditorState.Equals(Service.EditorStateService.CurrentEditorState));

			MappingChanges changes;
			bool isMappingEqual = _suspendedMapping.EqualWithDetails(Service.DataMappingService.CurrentDataMapping, out changes);
			if (false == isMappingEqual)
			{
				onlyRowChanged = false;
			}

			if (_suspendCassette != null && !_suspendCassette.Equals(Service.ConsumableService.CurrentSKU))
			{
				onlyRowChanged = false;
			}

			if (_suspendCassette != null && !_suspendCassette.Equals(Service.ConsumableService.CurrentSKU))
			{
				onlyRowChanged = false;
			}

			if (onlyRowChanged)
			{
				// With everything else equal, the label decides: both null gives true, exactly one
				// null gives false, and otherwise EqualsWithLabelDetails decides.
				if (_suspendLabel == null && Service.LabelService.CurrentLabel == null) return true;
				if (_suspendLabel == null || Service.LabelService.CurrentLabel == null) return false;
				return EqualsWithLabelDetails(_suspendLabel, Service.LabelService.CurrentLabel);
			}

			return false;
		}

		/// <summary>
		/// Also compares conteints
		/// </summary>
		private bool EqualsWithLabelDetails(Label suspendLabel, Label currentLabel)
		{
			// True only for two DieCutLabels with the same orientation and object count, where
			// some current text object sits at the same Bounds as a suspended object but holds
			// different text. For example, "A" changed to "B" in place gives true; any label that
			// is not die-cut gives false.
			bool equal = false;

			if (!suspendLabel.PaperOrientation.Equals(currentLabel.PaperOrientation))
				return false;

			if (!suspendLabel.LabelObjects.Count().Equals(currentLabel.LabelObjects.Count()))
				return false;

			var diecutSuspend = suspendLabel as DieCutLabel;
			if (diecutSuspend != null)
			{
				var diecutCurrent = currentLabel as DieCutLabel;
				if (diecutCurrent != null)
				{
					foreach (var lblObj in diecutSuspend.ObjectInfoCollection)
					{
						if (diecutCurrent.ObjectInfoCollection.FirstOrDefault(o =>
							   o.LabelObject is TextObject && o.Bounds == lblObj.Bounds &&
							   o.LabelObject.TextData.Text != lblObj.LabelObject.TextData.Text) != null)
						{
							equal = true;
							break;
						}
					}
				}
			}

			return equal;
		}
    }
}
