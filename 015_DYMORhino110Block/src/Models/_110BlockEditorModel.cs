using DYMO.Common;
using DYMO.WPFCommon;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.Events;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.Interfaces;
using DYMO.WPFCommon.MVVM;
using DYMO.CrossPlatform.Services;
using DYMO.DLS.Runtime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DYMO.Rhino._110Block.Models
{
    public partial class _110BlockEditorModel : AutoLayoutEditorModel<_110BlockEditorState>
    {
        //the object returned from the event for the event aggregator, needed to unsubscribe
        #region private fields
        private object _editorStatePropertyChangedEventTicket;
        private object _dataMappingChangedEventEventTicket;
        private object _editorStateBulkChangeBeginTicket;
        private object _editorStateBulkChangeEndTicket;
        private bool _bulkChangeInProcess;
        private List<BlockTypeWrapper> _blockTypes;

        #endregion

        #region Constructors
        public _110BlockEditorModel()
            : base()
        {
            DataService.UpdateDataTableStructure(EditorState.NumberOfBlocks);
        }

        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        protected EditorStateBulkChangeBegin EditorStateBulkChangeBegin { get; set; }
        protected EditorStateBulkChangeEnd EditorStateBulkChangeEnd { get; set; }
        protected DataMappingChangedEvent DataMappingChangedEvnt { get; set; }

        #endregion

        #region Subscribe and unsubscribe to events 
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // subscribe to some special events 
            SubscribeToSpecialEvents();

            // register the ending of the bulk change so that the model can respond appropriately
            EditorStateBulkChangeEnd = EventAggregator.GetEvent<EditorStateBulkChangeEnd>();
            _editorStateBulkChangeEndTicket = EditorStateBulkChangeEnd.Subscribe(HandleStateBulkChangeEnd);

            EditorStateBulkChangeBegin = EventAggregator.GetEvent<EditorStateBulkChangeBegin>();
            _editorStateBulkChangeBeginTicket = EditorStateBulkChangeBegin.Subscribe(HandleStateBulkChangeBegin);

        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();

            // unsubscribe to some special events 
            UnSubscribeToSpecialEvents();

            EditorStateBulkChangeEnd.Unsubscribe(_editorStateBulkChangeEndTicket);
            EditorStateBulkChangeBegin.Unsubscribe(_editorStateBulkChangeBeginTicket);

        }

        private void UnSubscribeToSpecialEvents()
        {
            EditorStatePropertyChangedEvent.Unsubscribe(_editorStatePropertyChangedEventTicket);

            DataMappingChangedEvnt.Unsubscribe(_dataMappingChangedEventEventTicket);
        }

        /// <summary>
        /// If control is in the middle of a bulk change (Ex. typing text) we just note it to respond later.
        /// </summary>
        /// <param name="bValue"></param>
        private void HandleStateBulkChangeBegin(bool bValue)
        {
            StateBulkChangeInProcess = true;
        }
        /// <summary>
        /// Respond to the end of a bulk change of any of the state values (Ex. loading a new dym file)
        /// </summary>
        /// <param name="bValue"></param>
        private void HandleStateBulkChangeEnd(bool bValue)
        {
            StateBulkChangeInProcess = false;
        }

        /// <summary>
        /// Indicator that the label content is changing while it is established in UX.
        /// </summary>
        public bool StateBulkChangeInProcess
        {
            get
            {
                return _bulkChangeInProcess;
            }
            set
            {
                _bulkChangeInProcess = value;
                OnPropertyChanged("StateBulkChangeInProcess");
            }
        }


        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            // for each of the changed properties, change the editor model as well
            foreach (string stateChange in changes.ChangedProperties.Where(change => EditorState.IsCoreProperty(change)))
            {
                if (HandleOneStatePropertyChange(stateChange))
                    return;
            }
        }

        private bool HandleOneStatePropertyChange(string change)
        {
            switch (change)
            {
                case "BlockType":
                    DataService.UpdateDataTableStructure(EditorState.NumberOfBlocks);
                    UpdateLabelLayout();
                    OnPropertyChanged("CurrentLabel");
                    OnPropertyChanged("DataMapping");

                    return false;
                case "Separators":
                case "OutlineLabel":
                    DataService.UpdateDataTableStructure(EditorState.NumberOfBlocks);
                    UpdateLabelLayoutNoAutoMap();
                    OnPropertyChanged("CurrentLabel");
                    OnPropertyChanged("DataMapping");

                    return true;
                default:
                    UpdateAutoLayoutLabel();
                    return false;
            }
        }

        /// <summary>
        /// Respond to the change of the cassette as this changes the margins.
        /// </summary>
        /// <param name="cassette"></param>
        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if (cassette == null || !cassette.LabelLayoutType.IsContinuous())
            {
                return; // on reset, cassette will be null
            }

            base.HandleCassetteChanged(cassette);
            OnPropertyChanged("CurrentLabel");
        }

        #endregion

        #region Properties

        /// <summary>
        /// gets list of wrapper objects used for the block type dropdownlist
        /// </summary>
        public List<BlockTypeWrapper> BlockTypes
        {
            get { return _blockTypes ?? (_blockTypes = BlockTypeHelper.CreateBlockTypeList()); }
        }

        public EBlockType BlockType
        {
            get { return EditorState.BlockType; }
            set
            {
                EditorState.BlockType = value;
                OnPropertyChanged("BlockType");
            }
        }
    #endregion

        #region Behavior
        public double GetBlockLength()
        {
            return LengthConverters.ToTWIPS(EditorState.BlockLength, MeasureUnits.Inches) + LengthConverters.DipsToTwips(CurrentPrinterMargin.Left + CurrentPrinterMargin.Right);
            
        }

        /// <summary>
        /// Auto Map works on the segments in column vector order
        /// </summary>
        protected override void AutoMap()
        {
            try
            {
                // we want to turn of updating the editor controls because we are calling this from auto layout events
                SuspendDataMappingHandling();

                // start bulk change on datamapping
                DataMappingService.BeginBulkChange(true);

                var label = LabelService.CurrentLabel;
                if (label == null)
                    return;

                // get the current data table
                DataTable dataTable = DataService.CurrentDataTable;
                if (dataTable == null || dataTable.Columns.Count == 0)
                {
                    return;
                }
                // clear out any existing mappings
                DataMappingService.CurrentDataMapping.RemoveAllFieldItems();

                // generate new mappings
                // Mapping is a one to one function in this editor.
                // Text objects (only) in LabelObjects collection are in the order matching the data columns. Other kind of objects are not mapped. 
                int iColIndex = 0;
                if (BlockType == EBlockType.Voice)
                {
                    iColIndex = dataTable.Columns.Count - 1;
                }
                foreach (LabelObject labelObj in label.LabelObjects)
                {
                    if (BlockType == EBlockType.Voice)
                    {
                        if (iColIndex < 0)
                            return;
                    }
                    else
                    {
                        if (iColIndex > dataTable.Columns.Count - 1)
                            return;
                    }

                    if (labelObj is TextObject || labelObj is BarcodeObject)
                    {
                        var mapping = DataMappingService.CurrentDataMapping.Mapping(labelObj.Name);
                        if (mapping == null)
                        {
                            mapping = new DataMapping(labelObj.Name);
                            DataMappingService.CurrentDataMapping.Add(mapping);
                        }

                        // the mapping can NOT already have a item for this object
                        var mappingItem = new DataMappingFieldItem(dataTable.Columns[iColIndex].ColumnName, new TextStyle(EditorState.FontInfo, ConsumableService.CurrentSKU.Colors.ForegroundColor));
                        mapping.Items.Add(mappingItem);
                        if (BlockType == EBlockType.Voice)
                        {
                            iColIndex--;
                        }
                        else
                        {
                            iColIndex++;
                        }
                    }
                }
            }
            finally
            {
                // we are done spawning updates
                DataMappingService.EndBulkChange(true);
                ResumeDataMappingHandling();
            }
        }

        #endregion
    }
}
