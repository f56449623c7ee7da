/*
 * Holds copies of one or more pieces of editor state (editor state, label, data mapping, data
 * aggregator and consumable) together with a list of the kinds it covers. Each setter ignores null
 * and records its kind in MementoTypes. Every setter except the consumable's stores a clone, so
 * later edits to the live objects do not alter a saved memento. The typed constructors list their
 * kind before assigning, so HasType can be true while the matching item is null. Merge and
 * EqualItem combine or compare two mementos kind by kind through GetItem.
 */
using System;
using System.Collections.Generic;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Data;
using DYMO.WPFCommon.DataSourceClasses;


namespace DYMO.Rhino.Services.UndoService
{
    // ReSharper disable once InconsistentNaming
    public class UndoMemento
    {
        /// <summary>
        /// Backing fields, written only through the property setters.
        /// </summary>
        private EditorState _editorState;
        private Label _label;
        private DataMappingListCollection _dataMapping;
        private DataAggregator _dataTable;
        private IConsumable _cassette;

        /// <summary>
        /// Read by GetUndoOrder, by the stack's Pop and by Merge. AddType keeps duplicates out, but
        /// the list constructor copies its input exactly as given.
        /// </summary>
        public List<EMementoType> MementoTypes { get; private set; }

        private void AddType(EMementoType eType)
        {
            if (!MementoTypes.Contains(eType))
            {
                MementoTypes.Add(eType);
            }
        }

        public EditorState EditorState
        {
            get { return _editorState;}
            set
            {
                // A null assignment is ignored, which leaves any earlier value in place and does
                // not add the State kind.
                if (value != null)
                {
                    // Cloned through ICloneable; if Clone returns something other than an
                    // EditorState, the field becomes null while State is still added.
                    _editorState = ((ICloneable)value).Clone() as EditorState;
                    AddType(EMementoType.State);
                }
            }
        }

        public Label Label
        {
            get { return _label; }
            set
            {
                if (value != null)
                {
                    _label = value.Clone();
                    AddType(EMementoType.Layout);
                }
            }
        }

        public DataMappingListCollection DataMapping
        {
            get { return _dataMapping; }
            set
            {
                if (value != null)
                {
                    _dataMapping = value.Clone() as DataMappingListCollection;
                    AddType(EMementoType.Mapping);
                }
            }
        }

        public DataAggregator DataTable
        {
            get { return _dataTable; }
            set
            {
                if (value != null)
                {
                    _dataTable = value.Clone() as DataAggregator;
                    AddType(EMementoType.Data);
                }
            }
        }

        public IConsumable Cassette
        {
            get { return _cassette; }
            set
            {
                if (value != null)
                {
                    // Unlike the other items, the consumable is stored by reference rather than
                    // cloned.
                    _cassette = value;
                    AddType(EMementoType.Cassette);
                }
            }
        }

        /// <summary>
        /// True only for mementos built by the five-argument constructor.
        /// </summary>
        public bool IsBase { get; private set; }

        public UndoMemento()
        {
            MementoTypes = new List<EMementoType>();
        }

        /// <summary>
        /// State is listed before the value is assigned, so passing null produces a memento that
        /// claims State but has a null EditorState.
        /// </summary>
        public UndoMemento(EditorState state)
        {
            MementoTypes = new List<EMementoType>() { EMementoType.State };
            EditorState = state;
        }

        public UndoMemento(Label label)
        {
            MementoTypes = new List<EMementoType> { EMementoType.Layout };
            Label = label;
        }

        public UndoMemento(DataMappingListCollection mapping)
        {
            MementoTypes = new List<EMementoType> { EMementoType.Mapping };
            DataMapping = mapping;
        }

        public UndoMemento(DataAggregator table)
        {
            MementoTypes = new List<EMementoType> { EMementoType.Data };
            DataTable = table;
        }

        public UndoMemento(IDZConsumable sku)
        {
            MementoTypes = new List<EMementoType> { EMementoType.Cassette };
            Cassette = sku;
        }

        /// <summary>
        /// Copies the list of kinds but no items; the stack's Pop fills in the items afterwards.
        /// </summary>
        public UndoMemento(List<EMementoType> types)
        {
            MementoTypes = new List<EMementoType>(types.ToArray());
        }

        public UndoMemento(EditorState state, Label label, DataMappingListCollection mapping, DataAggregator table, IConsumable cassette)
        {
            // All five kinds are listed up front, so each stays listed even when its argument is
            // null and the setter skips it.
            MementoTypes = new List<EMementoType>() { EMementoType.Data, EMementoType.State, EMementoType.Mapping, EMementoType.Layout, EMementoType.Cassette};
            EditorState = state;
            Label = label;
            DataMapping = mapping;
            DataTable = table;
            Cassette = cassette;
            IsBase = true;
        }

        public bool HasType(EMementoType type)
        {
            return MementoTypes.Contains(type);
        }

        public object GetItem(EMementoType type)
        {
            switch (type)
            {
                case EMementoType.Data:
                    return DataTable;
                case EMementoType.Layout:
                    return Label;
                case EMementoType.Mapping:
                    return DataMapping;
                case EMementoType.Cassette:
                    return Cassette;
                // State, and any kind not named above, map to EditorState.
                default:
                    return EditorState;
            }
        }

        public bool EqualItem(EMementoType eType, UndoMemento other)
        {
            // Both mementos must list the kind. object.Equals then counts two null items as equal
            // and otherwise defers to the item's own Equals.
            if (!HasType(eType) || !other.HasType(eType)) return false;

            var own = GetItem(eType);
            var otherItem = other.GetItem(eType);

            return object.Equals(own, otherItem);
        }

        /// <summary>
        /// Adds the other memento's kinds, then fills only the items that are still null here,
        /// cloning again through the setters. Items already held are kept, so this memento wins
        /// wherever both have a value. For example, merging a Mapping memento into one that holds
        /// only Layout gives Layout plus a copy of the other's mapping. Returns this same memento.
        /// </summary>
        public UndoMemento Merge(UndoMemento memento)
        {
            foreach (var type in memento.MementoTypes)
            {
                AddType(type);
            }

            foreach (var type in MementoTypes)
            {
                switch (type)
                {
                    case EMementoType.Data:
                        if (DataTable == null) DataTable = memento.DataTable;
                        break;
                    case EMementoType.Layout:
                        if (Label == null) Label = memento.Label;
                        break;
                    case EMementoType.Mapping:
                        if (DataMapping == null) DataMapping = memento.DataMapping;
                        break;
                    case EMementoType.State:
                        if (EditorState == null) EditorState = memento.EditorState;
                        break;
                    case EMementoType.Cassette:
                        if (Cassette == null) Cassette = memento.Cassette;
                        break;
                }
            }

            return this;
        }
    }
}
