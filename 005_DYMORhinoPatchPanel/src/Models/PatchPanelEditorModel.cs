/*
 * Drives the patch panel editor's view of the label by keeping three things current from
 * editor-state events: the labels to display, the valid ports-per-group choices and a cached
 * template filter adapter. Label initialization first builds the empty collections and the divisor
 * list, and then sizes the data table to the port count. A core state change re-lays out the
 * label, either without auto-mapping for layout keys or through auto layout otherwise. Each layout
 * pass ends by rebuilding the display labels as one label or as one label per group.
 * SubscribeToEvents must run before UnSubscribeToEvents, which uses the event properties it fills.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.PatchPanel.TemplateAdaptor;
using DYMO.Rhino.PatchPanel.TemplateCreator;
using DYMO.WPFCommon.Controls.FilterControl;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace DYMO.Rhino.PatchPanel.Models
{
    public class PatchPanelEditorModel : AutoLayoutEditorModel<PatchPanelEditorState>
    {
        public PatchPanelEditorModel()
        {
        }

        protected override void PreLabelInitialization()
        {
            base.PreLabelInitialization();
            // Layout passes replace this collection rather than clearing it, so this empty one
            // only serves until the first layout.
            DisplayLabels = new ObservableCollection<Label>();
            NumberPortsPerGroupList = new ObservableCollection<int>();
            // Fills the choices from the initial port count; with the default of 24 ports this
            // yields 1, 2, 3, 4, 6, 8, 12 and 24.
            SetNewListForPortsPerGroup(EditorState.NumberOfPorts);
        }

        protected override void PostLabelInitialization()
        {
            base.PostLabelInitialization();
            // Runs after the base label setup so the data table structure matches the current port
            // count.
            DataService.UpdateDataTableStructure(EditorState.NumberOfPorts);
        }

        protected override void OpenTemplateCreator()
        {
            var templateCreator = new DummyTemplateCreatorView();
            // ShowDialog blocks until the window closes; nothing is read back from it.
            templateCreator.ShowDialog();
        }

        #region display properties
        private ObservableCollection<Label> _displayLabels;

        public ObservableCollection<Label> DisplayLabels
        {
            get { return _displayLabels; }
            set
            {
                _displayLabels = value;
                // Layout passes assign a fresh collection, and this notification tells bindings to
                // switch to it.
                OnPropertyChanged("DisplayLabels");
            }
        }

        private double _labelGapDistance;
        public double LabelGapDistance
        {
            get { return _labelGapDistance; }
            set
            {
                _labelGapDistance = value;
                OnPropertyChanged("LabelGapDistance");
                // LabelGapWithMargins is derived from this value, so its change is announced here
                // too.
                OnPropertyChanged("LabelGapWithMargins");
            }
        }

        public override Rect PrintableArea
        {
            get
            {
                Rect ret = Rect.Empty;
                // Only the first display label is inspected, and only a die-cut label with custom
                // paper info yields an area; every other case returns Rect.Empty.
                if (DisplayLabels[0] is DieCutLabel)
                {
                    var l = DisplayLabels[0] as DieCutLabel;
                    if (l.LabelInfo.CustomPaperInfo != null)
                    {
                        ret = l.LabelInfo.CustomPaperInfo.GetPrintableArea(l.PaperOrientation);
                    }
                }
                return ret;
            }
        }

        public ISKUService ConsumableService
        {
            // Resolved from the service locator on every read, not stored.
            get { return ServiceLocator.Current.GetInstance<ISKUService>(); }
        }
        #endregion

        #region template data

        private IFilterData _cachedTemplateData;

        public IFilterData GetCurrentTemplateData()
        {
            // Built lazily from the template service's available templates and reused until
            // ClearTemplateDataCache or a measure unit setting change drops it.
            if (_cachedTemplateData == null)
            {
                _cachedTemplateData = new PatchPanelTemplateAdapter(ServiceLocator.Current.GetInstance<ITemplateService>().AvailableTemplates);
            }
            return _cachedTemplateData;
        }

        public override void ClearTemplateDataCache()
        {
            _cachedTemplateData = null;
        }

        #endregion

        #region Dynamically calculated values
        public double LabelGapWithMargins
        {
            // Example: a gap of 300 with left and right printer margins of 20 each gives 340.
            get { return LabelGapDistance + CurrentPrinterMargin.Left + CurrentPrinterMargin.Right; }
        }
        #endregion

        #region event registration
        //registration for events that can be fired from CLF or UI
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        protected EditorStateBulkChangeBegin EditorStateBulkChangeBegin { get; set; }
        protected EditorStateBulkChangeEnd EditorStateBulkChangeEnd { get; set; }

        //registration for Rhino specific events
        protected JobFileLoadingEvent JobFileLoadingEvent { get; set; }
        protected JobFileLoadedEvent JobFileLoadedEvent { get; set; }

        //registration for application events
        protected ApplicationSettingChangedEvent AppSettingChangedEvent { get; set; }
        #endregion

        #region load logic

        protected override void MapData()
        {
            // Nothing is mapped before PreLabelInitialization has created the display collection.
            if (DisplayLabels != null)
            {
                foreach (var label in DisplayLabels)
                {
                    // Each displayed label gets the current data row, then the row is also mapped
                    // through the single-argument overload.
                    DataMappingService.MapData(label, DataService.CurrentRow);
                }

                MapData(DataService.CurrentRow);
            }
        }

        private void SettingChanged(string settingName)
        {
            // A unit change drops the cached template adapter so the next GetCurrentTemplateData
            // call rebuilds it.
            if (settingName == Common.Settings.SettingsKeys.MEASURE_UNIT)
            {
                _cachedTemplateData = null;
            }
        }
        #endregion

        #region single label properties change

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Each event object is stored so UnSubscribeToEvents can detach the same handlers from
            // it.
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);

            EditorStateBulkChangeEnd = EventAggregator.GetEvent<EditorStateBulkChangeEnd>();
            EditorStateBulkChangeEnd.Subscribe(HandleStateBulkChangeEnd);

            EditorStateBulkChangeBegin = EventAggregator.GetEvent<EditorStateBulkChangeBegin>();
            EditorStateBulkChangeBegin.Subscribe(HandleStateBulkChangeBegin);

            AppSettingChangedEvent = EventAggregator.GetEvent<ApplicationSettingChangedEvent>();
            AppSettingChangedEvent.Subscribe(SettingChanged);
        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();

            EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
            EditorStateBulkChangeEnd.Unsubscribe(HandleStateBulkChangeEnd);
            EditorStateBulkChangeBegin.Unsubscribe(HandleStateBulkChangeBegin);
            AppSettingChangedEvent.Unsubscribe(SettingChanged);
        }

        void HandleStateBulkChangeBegin(bool bValue)
        {
            // The bool payload is ignored; the begin event always sets the flag and the end event
            // always clears it.
            StateBulkChangeInProcess = true;
        }

        void HandleStateBulkChangeEnd(bool bValue)
        {
            StateBulkChangeInProcess = false;
        }

        private bool _bulkChangeInProcess;
        public bool StateBulkChangeInProcess
        {
            get { return _bulkChangeInProcess; }
            set
            {
                _bulkChangeInProcess = value;
                OnPropertyChanged("StateBulkChangeInProcess");
            }
        }

        private bool _showPortChangeHelp;
        public bool ShowPortChangeHelp
        {
            get { return _showPortChangeHelp; }
            set
            {
                _showPortChangeHelp = value;
                OnPropertyChanged("ShowPortChangeHelp");
            }
        }

        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            // Only core properties are handled; one event may carry several keys, and each can
            // trigger its own layout pass.
            foreach (string key in changes.ChangedProperties)
            {
                if (EditorState.IsCoreProperty(key))
                {
                    if (key == PatchPanelEditorState.PORTS)
                    {
                        // The data table and the ports-per-group choices follow the new port count
                        // before the layout below runs.
                        DataService.UpdateDataTableStructure(EditorState.NumberOfPorts);
                        SetNewListForPortsPerGroup(EditorState.NumberOfPorts);
                        // During job file loading the loaded ports-per-group value is kept.
                        // Otherwise the panel falls back to one group holding all ports, and the
                        // help hint is shown.
                        if (!JobFileService.IsJobFileLoading())
                        {
                            EditorState.NumberOfPortsPerGroup = EditorState.NumberOfPorts;
                            ShowPortChangeHelp = true;
                        }
                        // The NumberOfPorts key still reaches the checks below, which send it to
                        // UpdateAutoLayoutLabel unless the single-label case applies.
                        UpdateLabelLayout();
                    }

                    // These keys are laid out again without auto-mapping. The same path is taken
                    // for any key while single-label mode is on but more than one label is still
                    // displayed, which collapses the display back to one label.
                    if (key == "SingleLabel" ||
                        key == "GroupGap" ||
                        key == "OutlineLabel" ||
                        key == "CenterToCenterDistance" ||
                        key == "NumberOfPortsPerGroup" ||
                        key == "Separators" ||
                        (EditorState.SingleLabel && DisplayLabels != null && DisplayLabels.Count > 1))
                    {
                        UpdateLabelLayoutNoAutoMap();
                        continue;
                    }
                    else
                    {
                        // Any other core property goes through auto layout with the current
                        // display labels.
                        UpdateAutoLayoutLabel(DisplayLabels);
                    }
                }
            }
        }

        protected override void UpdateLabelLayout()
        {
            // Without a current label there is nothing to lay out or split, so both the base
            // layout and the display refresh are skipped.
            if (LabelService.CurrentLabel == null)
            {
                return;
            }

            base.UpdateLabelLayout();
            ChekMultiLabelCollection();
        }

        protected override void UpdateLabelLayoutNoAutoMap()
        {
            if (LabelService.CurrentLabel == null)
            {
                return;
            }

            base.UpdateLabelLayoutNoAutoMap();
            ChekMultiLabelCollection();
        }

        private void ChekMultiLabelCollection()
        {
            ObservableCollection<Label> LabelsCollection = new ObservableCollection<Label>();
            // Single-label mode or a single group shows the full label; otherwise the label is
            // split at its gap lines and the gap between pieces is measured. Example: 24 ports in
            // groups of 6 gives 4 groups and so a split.
            if (EditorState.SingleLabel || EditorState.NumberOfGroups == 1)
            {
                LabelsCollection.Add(CurrentLabel);
            }
            else
            {
                foreach (var l in PatchPanelLabelSplitter.Split(CurrentLabel as DieCutLabel))
                {
                    LabelsCollection.Add(l);
                }

                LabelGapDistance = PatchPanelLabelSplitter.GetGapDistance(CurrentLabel as DieCutLabel);
            }
            // Assigning a new collection raises the DisplayLabels notification.
            DisplayLabels = LabelsCollection;

        }
        #endregion

        #region PortsPerGroup
        private ObservableCollection<int> _numberPortsPerGroupList;
        public ObservableCollection<int> NumberPortsPerGroupList
        {
            get { return _numberPortsPerGroupList; }
            set
            {
                _numberPortsPerGroupList = value;
                OnPropertyChanged("NumberPortsPerGroupList");
            }
        }

        /// <summary>
        /// Lists every divisor of the port count in ascending order as the allowed ports-per-group
        /// values. Example for 12: 1 first, then the loop up to 6 adds 2, 3, 4 and 6, then 12
        /// itself. For 1 the list is only 1, since the final add is skipped.
        /// </summary>
        private void SetNewListForPortsPerGroup(int selectedValue)
        {
            if (NumberPortsPerGroupList == null)
            {
                NumberPortsPerGroupList = new ObservableCollection<int>();
            }

            NumberPortsPerGroupList.Clear();
            NumberPortsPerGroupList.Add(1);
            
            // A divisor above half the count can only be the count itself, so the loop stops at
            // selectedValue / 2 and the count is added after it.
            for (int i = 2; i <= selectedValue / 2; i++)
            {
                if (selectedValue % i == 0)
                {
                    NumberPortsPerGroupList.Add(i);
                }
            }
            if (selectedValue != 1)
            {
                NumberPortsPerGroupList.Add(selectedValue);
            }
        }
        #endregion
    }
}
