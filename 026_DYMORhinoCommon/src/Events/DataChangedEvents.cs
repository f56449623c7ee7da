/*
 * Declares the event types for data mapping, data table, validation and data file changes. Each
 * event is an empty subclass of DYMOEvent<T>, and the type argument fixes the payload. The event
 * service finds an event by its class, as SyncWithPrinter does with GetEvent. DataMappingChanges
 * is the only non-event class here: it bundles a mapping collection with its change set so both
 * travel as one DataMappingChangedEvent payload. The paired bulk begin and end events carry only a
 * bool.
 */
using System.Collections.Generic;
using System.Data;
using DYMO.Common;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Rhino.Common.Misc;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Common.Events
{
    public class DataMappingChanges
    {
        /// <summary>
        /// Leaves Mappings and Changes null until a caller assigns them.
        /// </summary>
        public DataMappingChanges(){}

        /// <summary>
        /// Stores both references as given, with no null check.
        /// </summary>
        public DataMappingChanges(DataMappingListCollection mappings, MappingChanges changes)
        {
            Mappings = mappings;
            Changes = changes;
        }

        public DataMappingListCollection Mappings { get; set; }

        public MappingChanges Changes { get; set; }
    }

    public class DataMappingChangedEvent : DYMOEvent<DataMappingChanges>
    {
    }

    public class AutoMappingChangedEvent : DYMOEvent<bool>
    {
    }

    public class AutoMappingChangeInitiatedEvent : DYMOEvent<OldNewValuePair<bool>>
    {
    }

    public class DataMappingBulkChangeBegin : DYMOEvent<bool>
    {
    }

    public class DataMappingBulkChangeEnd : DYMOEvent<bool>
    {
    }

    public class DataTableChangedEvent : DYMOEvent<DataTableChanges>
    {
    }

    public class LabelEditorSelectedColumnChangedEvent : DYMOEvent<string>
    {
    }

    public class DataTableRowChangedEvent : DYMOEvent<DataRow>
    {
    }

    public class DataFilePathChangeEvent : DYMOEvent<string>
    {
    }

    public class CurrentDragTypeChangedEvent : DYMOEvent<string>
    {
    }

    public class DataServiceBulkChangeBegin : DYMOEvent<bool>
    {
    }

    public class DataServiceBulkChangeEnd : DYMOEvent<bool>
    {
    }

    public class DataTableColumnChangedEvent : DYMOEvent<DataColumn>
    {
    }

    public class DataTableColumnRenamedEvent : DYMOEvent<bool>
    {
    }

    public class CurrentMouseOverRowIndexChangedEvent : DYMOEvent<int>
    {
    }

    public class DataRecallDialogDisabledEvent : DYMOEvent<bool>
    {
    }

    public class DataValidatedEvent : DYMOEvent<DataValidationResult>
    {
    }

    /// <summary>
    /// Carries every affected row in one list rather than publishing once per row.
    /// </summary>
    public class DataTableRowValidationStatusChangedEvent : DYMOEvent<List<DataRow>>
    {
    }

    public class DataValidationProcessChangedEvent : DYMOEvent<bool>
    {
    }

    public class DataRowErrorCountChangedEvent : DYMOEvent<int>
    {
    }
}
