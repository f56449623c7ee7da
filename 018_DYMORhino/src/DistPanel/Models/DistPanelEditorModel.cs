/*
 * Keeps the distribution-panel label in step with its editor state. Editor-state events from the
 * event aggregator drive it. A change to the connector count resizes the data table and rebuilds
 * the layout. Spacing, separator, outline and group-distance changes rebuild the layout without
 * re-mapping data, and other core properties rerun the auto layout. Bulk-change begin and end
 * events only toggle a flag, which is published as a property change. The constructor first sizes
 * the data table to the connector count, so its columns track NumberOfConnectors from the start.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using DYMO.Common;
using DYMO.Common.Shapes;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.DistributionPanel;

namespace DYMO.Rhino.DistPanel.Models
{
    public class DistPanelEditorModel : AutoLayoutEditorModel<DistPanelEditorState>
    {
        private bool _bulkChangeInProcess;
        public DistPanelEditorModel()
            : base()
        {
            DataService.UpdateDataTableStructure(this.EditorState.NumberOfConnectors);
            this.EditorState.SymmetricLabel = false;
        }

        protected override void InitializeLabel()
        {
            base.InitializeLabel();
        }
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        protected EditorStateBulkChangeBegin EditorStateBulkChangeBegin { get; set; }
        protected EditorStateBulkChangeEnd EditorStateBulkChangeEnd { get; set; }


        /// <summary>
        /// Each aggregator event is stored in a property before it is subscribed.
        /// UnSubscribeToEvents detaches through those same properties, so it has to run after this
        /// method.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            this.EditorStatePropertyChangedEvent = this.EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            this.EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
            this.EditorStateBulkChangeEnd = this.EventAggregator.GetEvent<EditorStateBulkChangeEnd>();
            this.EditorStateBulkChangeEnd.Subscribe(HandleStateBulkChangeEnd);
            EditorStateBulkChangeBegin = this.EventAggregator.GetEvent<EditorStateBulkChangeBegin>();
            EditorStateBulkChangeBegin.Subscribe(HandleStateBulkChangeBegin);
        }
        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            this.EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
            this.EditorStateBulkChangeEnd.Unsubscribe(HandleStateBulkChangeEnd);
            EditorStateBulkChangeBegin.Unsubscribe(HandleStateBulkChangeBegin);
        }
        /// <summary>
        /// The boolean payload is ignored. Only the arrival of the begin or end event sets the
        /// flag.
        /// </summary>
        private void HandleStateBulkChangeBegin(bool bValue)
        {
            this.StateBulkChangeInProcess = true;
        }
        private void HandleStateBulkChangeEnd(bool bValue)
        {
            this.StateBulkChangeInProcess = false;
        }
        public bool StateBulkChangeInProcess
        {
            get 
            { 
                return _bulkChangeInProcess; 
            }
            set
            {
                _bulkChangeInProcess = value;
                OnPropertyChanged(nameof(StateBulkChangeInProcess));
            }
        }
        /// <summary>
        /// Cassettes that are null or not continuous-layout are ignored, and the current label
        /// stays as it is. Only continuous cassettes reach the base handler and trigger a
        /// CurrentLabel refresh.
        /// </summary>
        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if( cassette == null || !EnumExtension.IsContinuous(cassette.LabelLayoutType) )
            {
                return;
            }
            base.HandleCassetteChanged(cassette);
            base.OnPropertyChanged(nameof(CurrentLabel));
        }

        /// <summary>
        /// A connector change also falls through to UpdateAutoLayoutLabel below, because its name
        /// is not in the second test. The four spacing-type names hit continue and skip the auto
        /// layout. Names that are not core properties are ignored entirely.
        /// </summary>
        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            foreach (var propertyName in changes.ChangedProperties)
            {
                if (this.EditorState.IsCoreProperty(propertyName))
                {
                    if (propertyName == DistPanelEditorState.CONNECTORS)
                    {
                        DataService.UpdateDataTableStructure(this.EditorState.NumberOfConnectors);
                        this.UpdateLabelLayout();
                        OnPropertyChanged(nameof(CurrentLabel));
                    }
                    if( propertyName == DistPanelEditorState.C2C_DISTANCE ||
                        propertyName == DistPanelEditorState.SEPARATORS ||
                        propertyName == DistPanelEditorState.OUTLINE_LABEL ||
                        propertyName == DistPanelEditorState.GROUPDISTANCE )
                    {
                        this.UpdateLabelLayoutNoAutoMap();
                        OnPropertyChanged(nameof(CurrentLabel));
                        continue;
                    }

                    this.UpdateAutoLayoutLabel();
                }
            }
        }
    }
}
