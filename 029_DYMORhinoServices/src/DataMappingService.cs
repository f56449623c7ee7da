using System;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;
using Label = DYMO.DLS.Runtime.Label;

namespace DYMO.Rhino.Services
{
    /// <summary>
    /// Service for managing data mapping between dataset and DomainModel
    /// </summary>
    [DYMOServiceExport(typeof(IDataMappingService))]
    public class DataMappingService : IDataMappingService, IDYMOService
    {
        #region Private Members

        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private DataMappingListCollection _mappings;
        private readonly NotifyCollectionChangedEventHandler _mappingChangedHandler;
        private DataMappingListCollection _cachedMappings;
        private object _labelEditorChangeInitiatedEventTicket;
        private bool _isImportedData;
       
        #endregion

        #region Private Properties

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private IDataService DataService
        {
            get { return _dataService.Value; }
        }

        private ILabelService LabelService
        {
            get { return _labelService.Value; }
        }

        private IDYMOLogging Logger
        {
            get { return _logger.Value; }
        }

        private AutoMappingChangedEvent AutoMappingChangedEvent { get; }

        private AutoMappingChangeInitiatedEvent AutoMappingChangeInitiatedEvent { get; }
        #endregion

        /// <summary>
        /// Constructor instantiates the subservices
        /// </summary>
        public DataMappingService()
        {
            _mappingChangedHandler = MappingsCollectionChanged;
            AutoMappingChangedEvent = AutoMappingChangedEvent = EventAggregator.GetEvent<AutoMappingChangedEvent>();
            AutoMappingChangeInitiatedEvent = EventAggregator.GetEvent<AutoMappingChangeInitiatedEvent>();
            _labelEditorChangeInitiatedEventTicket = EventAggregator.GetEvent<LabelEditorChangeInitiatedEvent>().Subscribe(HandleEditorChanged);
        }

        private void HandleEditorChanged(string editorName)
        {
            try
            {
                BeginBulkChange(false);
                if (CurrentDataMapping.Count > 0)
                {
                    CurrentDataMapping.Clear();
                }

                this.AutoMappingOn = false;

                Logger.Info("DataMapping Service cleared mappings and set auto map to false.");
            }
            finally
            {
                EndBulkChange(false);
            }
            
        }
        #region IDataMappingService implementation
        /// <summary>
        /// The current DataMapping for labels.
        /// </summary>
        public DataMappingListCollection CurrentDataMapping
        {
            get
            {
                if (_mappings == null)
                {
                    _mappings = new DataMappingListCollection();
                    // listen for data mapping collection changes
                    _mappings.CollectionChanged += _mappingChangedHandler;
                }
                return _mappings;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Do not set the DataMappings to null!");
                }

                var changed = true;
                MappingChanges changes = null;
                if (CurrentDataMapping.EqualWithDetails(value, out changes))
                {
                    changed = false;
                }

                if (changed)
                {

                    if (changes.AutoMappingChanged)
                    {
                        OldNewValuePair<bool> autoMapInitiatedPair = new OldNewValuePair<bool>() { OldValue = _mappings.AutoMappingOn, NewValue = value.AutoMappingOn };

                        AutoMappingChangeInitiatedEvent.Publish(autoMapInitiatedPair, null, null);
                    }
                    try
                    { 
                        BeginBulkChange(false);
                        _mappings.CollectionChanged -= _mappingChangedHandler;
                        _mappings = value;
                        _mappings.CollectionChanged += _mappingChangedHandler;
                        PublishChangedEvent(changes);

                        if (changes.AutoMappingChanged)
                        {
                            AutoMappingChangedEvent.Publish(_mappings.AutoMappingOn
                                );
                        }
                    }
                    finally
                    {
                        EndBulkChange(false);

                    }
                }
            }
        }
        private void MappingsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (((DataMappingListCollection)sender).IsBeginInvok)
            {
                return;
            }

            try
            {
                if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Count == 1 && ((DataMapping)e.OldItems[0]).Items[0] is DataMappingFieldItem && e.OldStartingIndex == -1) //delete of whole field
                {
                    IsMapdataRemoved = true;

                    DataService.RunDataTableValidation();
                    this.AutoMappingOn = false;
                }
                
            }
            catch (ArgumentOutOfRangeException)
            {
                this.AutoMappingOn = false;
            }

            var changeSet = new MappingChanges();
            if (e.NewItems != null)
            {
                foreach (DataMapping item in e.NewItems)
                {
                    changeSet.Changes.Add(item);
                }
            }
            if (e.OldItems != null)
            {
                foreach (DataMapping item in e.OldItems)
                {
                    changeSet.Changes.Add(item);
                }
            }
            if (changeSet.Changes.Count > 0)
            {
                try
                {
                    BeginBulkChange(false);
                    PublishChangedEvent(changeSet);
                }
                finally
                {
                    EndBulkChange(false);
                }
            }
        }

        private void PublishChangedEvent(MappingChanges changes)
        {
            var eventData = new DataMappingChanges(_mappings, changes);
            EventAggregator.GetEvent<DataMappingChangedEvent>().Publish(eventData);
            Logger.Info("The DataMappings have changed."); 
        }

        /// <summary>
        /// Indicates the start of a bulk change, all changed events are cached .
        /// </summary>
        public void BeginBulkChange(bool suppressEvents)
        {
            _cachedMappings = (DataMappingListCollection)CurrentDataMapping.Clone();
            if (suppressEvents)
            {
                _mappings.CollectionChanged -= _mappingChangedHandler;
            }

            EventAggregator.GetEvent<DataMappingBulkChangeBegin>().Publish(true);
        }

        /// <summary>
        /// Indicates the end of a bulk change , publish a single change event if any collection changed triggered occurred.
        /// </summary>
        public void EndBulkChange(bool suppressEvents)
        {
            if (suppressEvents)
            {
                _mappings.CollectionChanged += _mappingChangedHandler;
            }
           
            MappingChanges changes;
            if (!_mappings.EqualWithDetails(_cachedMappings, out changes))
            {
                PublishChangedEvent(changes);
            }

            EventAggregator.GetEvent<DataMappingBulkChangeEnd>().Publish(true);
        }

        /// <summary>
        /// Indicates whether the current database originated with an import.
        /// </summary>
        public bool IsImportedData { get { return _isImportedData; } }

        /// <summary>
        /// Indicates that either all or a part of a mapping has been removed. (Should be set to false by the consumers of this property!)
        /// </summary>
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public bool IsMapdataRemoved { get; set; }

        /// <summary>
        /// Indicates if AutoMapping is turned on.
        /// </summary>
        public bool AutoMappingOn
        {
            get
            {
                return CurrentDataMapping.AutoMappingOn;
            }
            set
            {
                if (CurrentDataMapping.AutoMappingOn == value)
                {
                    return;
                }
                try
                {
                    BeginBulkChange(false);
                    OldNewValuePair<bool> pair = new OldNewValuePair<bool>() { OldValue = this.AutoMappingOn, NewValue = value };

                    AutoMappingChangeInitiatedEvent.Publish(pair);

                    CurrentDataMapping.AutoMappingOn = value;

                    AutoMappingChangedEvent.Publish(value);
                    Logger.Info("The value for automapping has changed.");

                    var changeSet = new MappingChanges() {AutoMappingChanged = true};

                    PublishChangedEvent(changeSet);
                }
                finally
                {
                    EndBulkChange(false);
                }
                

            }
        }

        /// <summary>
        /// Method to update the database based on the supplied label and datarow.
        /// </summary>
        /// <param name="label">The label to be updated.</param>
        /// <param name="row">The database row containing the data.</param>
        public void MapData(Label label, DataRow row)
        {            
            DataMappingHelper.MapData(label, row, CurrentDataMapping, IsImportedData);
        }

        /// <summary>
        /// Method to replace the current label data mapping element with the one supplied as an argument.
        /// </summary>
        /// <remarks>This does not assign a new object but merely replaces the underlying Mapping elements.</remarks>
        /// <param name="mapping">The mapping element to replace the current label's element with.</param>
        public void ReplaceDataMapping(DataMappingListCollection mapping)
        {
            ReplaceDataMapping(mapping, true);
        }

        /// <summary>
        /// Method to replace the current label data mapping element with the one supplied as an argument.
        /// </summary>
        /// <remarks>This does not assign a new object but merely replaces the underlying Mapping elements.</remarks>
        /// <param name="mapping">The mapping element to replace the current label's element with.</param>
        /// <param name="runAutoMap">Run the autoMap functionality.</param>
        public void ReplaceDataMapping(DataMappingListCollection mapping, bool runAutoMap)
        {            
            try
            {
                BeginBulkChange(true);
                
                CurrentDataMapping.Clear();
                foreach (DataMapping item in mapping)
                {
                    CurrentDataMapping.Add(item);
                }
                if (runAutoMap)
                {
                    this.AutoMappingOn = mapping.AutoMappingOn;
                }
                else
                {
                 
                    CurrentDataMapping.AutoMappingOn = mapping.AutoMappingOn;
                    AutoMappingChangedEvent.Publish(mapping.AutoMappingOn);
                }
                
            }
            finally
            {
                EndBulkChange(true);   
            }
        }
        /// <summary>
        /// Remove all DataMappingFieldItems from all DataMappings that pertain to the current label.
        /// </summary>
        public void ClearAllDataFieldItems()
        {               
            try
            {
                BeginBulkChange(true);

                CurrentDataMapping.RemoveAllFieldItems(); 
                
            }
            finally
            {
                EndBulkChange(true);                
            }
            
        }

        /// <summary>
        /// Remove the mapping that uses the column with the given name from the DataMappings that pertain to the current label.
        /// </summary>
        public void ClearDeletedColumnMapping(DataColumn dtColumn)
        {
            try
            {
                BeginBulkChange(true);
                var mappingIndex = -1;
                var fieldMapIndex = 0;
                foreach (DataMapping mapping in CurrentDataMapping)
                {
                    var found = mapping.Items.FindFieldItem(dtColumn.ColumnName);
                    if (found != null)
                    {
                        mappingIndex = fieldMapIndex;
                        break;
                    }
                    fieldMapIndex++;
                }

                if (mappingIndex >= 0)
                {
                    CurrentDataMapping.RemoveAt(mappingIndex);
                }


            }
            finally
            {
                EndBulkChange(true);
                
            }
        }

        public void RenameDataMapping()
        {
            // run thru the mapping list to get the targets and update them only with the name since the dataset now has the new fieldnames.
            var i = 0;
            foreach (var dataMapping in CurrentDataMapping)
            {
                foreach (var fieldItem in dataMapping.Items.OfType<DataMappingFieldItem>())
                {
                    if (i <= (DataService.CurrentDataTable.Columns.Count - 1))
                    {
                        // update the mapping field name
                        fieldItem.FieldName = DataService.CurrentDataTable.Columns[i].ColumnName;
                    }
                }
                i ++;
            }

        }

        /// <summary>
        /// Method to update the mapping of the text and barcode objects of the current label with regards to the current DataTable.
        /// Each object named "name_n" is mapped to column n of the table; objects beyond the available columns stay unmapped.
        /// </summary>
        /// <param name="style">The TextStyle of the labelobjects.</param>
        /// <param name="isAutoMapTurnedOn">Forces the mapping to be rebuilt.</param>
        /// <param name="isImportedData">Specifies that the datatable originates from an imported file.</param>
        
        public void CreateAutoMap(TextStyle style, bool isAutoMapTurnedOn, bool isImportedData = false)
        {
            try
            {
                BeginBulkChange(true);

                _isImportedData = isImportedData;

                var label = LabelService.CurrentLabel;

                if (label == null)
                {
                    return;
                }

                var dataTable = DataService.CurrentDataTable;

                if (dataTable == null || dataTable.Columns.Count == 0)
                {
                    return;
                }
            
                // get all label names
                var objectNames = label.LabelObjects.Where(o => o is TextObject || o is BarcodeObject).Select(o => o.Name).ToArray();

                
                bool autoMapNeeded = isAutoMapTurnedOn || !(objectNames.Length == this.CurrentDataMapping.Mappings.Count);

                if (!autoMapNeeded)
                {
                    foreach (var tName in objectNames)
                    {

                        var mapping = CurrentDataMapping.Mappings.FirstOrDefault(m => m.TargetFieldName == tName);
                        if ((mapping == null) || (mapping.Items.Count < 1))
                        {
                            autoMapNeeded = true;
                            break;
                        }
                        foreach (var fieldItem in mapping.Items.OfType<DataMappingFieldItem>())
                        {
                            var targetIndex = int.Parse(tName.Split('_')[1]) - 1;
                            // could be that the mapping item points to a field index that has been removed
                            if (targetIndex > dataTable.Columns.Count - 1)
                            {
                                break;
                            }
                            var sourceFieldName = dataTable.Columns[targetIndex].ColumnName;
                            autoMapNeeded = fieldItem.FieldName != sourceFieldName;
                        }
                        if (autoMapNeeded)
                        {
                            break;
                        }
                    }
                }

                if (!autoMapNeeded)
                {
                    return;
                }

                
                CurrentDataMapping.RemoveAllFieldItems();
               
                // run thru all text and barcode objects and map them with the fields in the datatable.
                var labelObjCount = 0;
                foreach (var labelObject in label.LabelObjects.Where(o => o is TextObject || o is BarcodeObject).OrderBy(o => int.Parse(o.Name.Split('_')[1])))
                {
                    if (labelObjCount > dataTable.Columns.Count - 1)
                    {
                        break;
                    }
                    var textObject = labelObject as TextObject;
                    var barcodeObject = labelObject as BarcodeObject;
                    if (textObject != null || barcodeObject != null)
                    {
                        var tIndex = int.Parse(labelObject.Name.Split('_')[1]) - 1;
                        if (tIndex > dataTable.Columns.Count - 1)
                        {
                            continue;
                        }
                        // get the corresponding mapping
                        var map = CurrentDataMapping.Mapping(labelObject.Name);
                        if (map == null)
                        {
                            // if DataMapping is not found - create a new instance
                            map = new DataMapping(labelObject.Name);
                            CurrentDataMapping.Add(map);
                        }
                        
                        // add the datamappingfielditem to the mapping 

                        DataMappingFieldItem item = new DataMappingFieldItem(dataTable.Columns[tIndex].ColumnName, style);
                        map.Items.Add(item);
                        labelObjCount++; ;
                    }
                }

            }
            finally
            {
                EndBulkChange(true);
            }

            if (_isImportedData)
            {
                _isImportedData = false;
            }
        }

        public void UpdateAutoMapping(TextStyle style)
        {
        }
            #endregion
    }
}
