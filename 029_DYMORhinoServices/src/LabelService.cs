/*
 * Keeps the label being edited and keeps the rest of the application informed about it through
 * published events. Setting CurrentLabel swaps the change handlers from the old label to the new
 * one, pushes the printer resolution into the new label's objects, and announces the swap. Edits
 * that touch many objects are wrapped in paired begin and end bulk-change events, and an exception
 * inside most of these wraps still publishes the end event. Cut, copy and paste go through one of
 * two clipboard helpers chosen by label kind, and the stock colors recorded at cut or copy tell a
 * later paste whether the stock changed. Collaborating services are resolved lazily through the
 * service locator.
 */
using DYMO.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.HelperClasses.ClipboardHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.Rhino.Services
{
    [DYMOServiceExport(typeof(ILabelService))]
    public class LabelService : ILabelService, IDYMOService
    {
        /// <summary>
        /// One helper per label kind; CurrentClipboardHelper picks between them, so per-helper
        /// state such as PasteCount is kept separately for die-cut and continuous labels.
        /// </summary>
        private readonly DieCutClipboardHelper _dieCutClipboardHelper = new DieCutClipboardHelper();
        private readonly ContinuousClipboardHelper _contClipboardHelper = new ContinuousClipboardHelper();
        /// <summary>
        /// Stock colors recorded at the last cut or copy through this service;
        /// PasteObjectsFromClipBoard compares them with the current stock.
        /// </summary>
        private DYMO.Common.LabelColors _cassetteTypeInfo;
        private DYMO.DLS.Runtime.Label _label;
        /// <summary>
        /// Built once in the constructor, so the CurrentLabel setter attaches and detaches the same
        /// delegate instances on every label swap.
        /// </summary>
        private readonly DYMO.DLS.Runtime.Label.LabelChangedHandler _layoutChangedHandler;
        private readonly DYMO.DLS.Runtime.Label.LabelAnyChangeHandler _labelChangedHandler;
        /// <summary>
        /// Subscription tickets returned by Subscribe, kept in fields for the lifetime of the
        /// service.
        /// </summary>
        private object _printerChangedEventTicket;
        private object _labelEditorChangeInitiatedEventTicket;
        private object _labelEditorChangedEventEvent;

        #region Services

        // Lazy instance to get an instance of DataService upon first use and avoid running into 
        // circular dependencies during constructor of the app mockups.
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        /// <summary>
        /// Each Lazy resolves its service on the first read of the matching property below, not
        /// when the field is initialised.
        /// </summary>
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        private IDataService DataService { get { return _dataService.Value; } }
        private IPrinterService PrinterService { get { return _printerService.Value; } }
        private IDYMOEventService EventAggregator { get { return _eventAggregator.Value; } }
        private IDYMOLogging Logger { get { return _logger.Value; } }
        private IDataMappingService DataMappingService { get { return _dataMappingService.Value; } }
        private ILabelTypeService LabelTypeService { get { return _labelTypeService.Value; } }
        /// <summary>
        /// Re-read from the label type service on every access, so it follows any change of label
        /// type made elsewhere.
        /// </summary>
        private ILabelType LabelType { get { return LabelTypeService.CurrentLabelType; } }
        private ISKUService ConsumableService { get { return _consumableService.Value; } }
        private IApplicationSettings SettingsService { get { return _applicationSettings.Value; } }

        #endregion Services

        #region Event Proxies

        /// <summary>
        /// Event proxies are fetched once in the constructor and published through on each change.
        /// </summary>
        private LabelChangingEvent LabelChangingEvent { get; }

        private LabelChangedEvent LabelChangedEvent { get; }

        private LabelLayoutChangedEvent LabelLayoutChangedEvent { get; }

        private LabelLayoutBulkChangeBegin LabelLayoutBulkChangeBegin { get; }

        private LabelLayoutBulkChangeEnd LabelLayoutBulkChangeEnd { get; }

        private LabelEditorChangeInitiatedEvent LabelEditorChangeInitiatedEvent { get; }

        private LabelEditorChangedEvent LabelEditorChangedEvent { get; }

        private LabelClearedEvent LabelClearedEvent { get; }

        #endregion Event Proxies

        #region Constructor

        /// <summary>
        /// Reading EventAggregator here resolves the event service while the object is being
        /// constructed; the other lazy services wait until first use.
        /// </summary>
        public LabelService()
        {
            _layoutChangedHandler = LabelLayoutChanged;
            _labelChangedHandler = LabelChanged;

            // A printer change refreshes the render resolution of the current label's objects.
            _printerChangedEventTicket = EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(UpdateResolutions);
            LabelEditorChangeInitiatedEvent = EventAggregator.GetEvent<LabelEditorChangeInitiatedEvent>();
            _labelEditorChangeInitiatedEventTicket = LabelEditorChangeInitiatedEvent.Subscribe(SetEditorStateChanging);

            LabelEditorChangedEvent = EventAggregator.GetEvent<LabelEditorChangedEvent>();
            _labelEditorChangedEventEvent = LabelEditorChangedEvent.Subscribe(SetEditorStateChanged);

            LabelChangingEvent = EventAggregator.GetEvent<LabelChangingEvent>();
            LabelChangedEvent = EventAggregator.GetEvent<LabelChangedEvent>();
            LabelLayoutChangedEvent = EventAggregator.GetEvent<LabelLayoutChangedEvent>();

            LabelLayoutBulkChangeBegin = EventAggregator.GetEvent<LabelLayoutBulkChangeBegin>();
            LabelLayoutBulkChangeEnd = EventAggregator.GetEvent<LabelLayoutBulkChangeEnd>();
            LabelClearedEvent = EventAggregator.GetEvent<LabelClearedEvent>();
        }

        #endregion Constructor

        #region Properties
        /// <summary>
        /// The consumable related to the current printer stock; its Colors and IsDieCut drive cut,
        /// copy, paste and auto fit.
        /// </summary>
        private IDZConsumable CurrentSku
        {
            get { return ConsumableService.RelatedDZSKU; }
        }

        public SelectedObjectInfoCollection SelectedObjects
        {
            // Created on first read, so callers get a non-null collection.
            get { return _selectedObjects ?? (_selectedObjects = new SelectedObjectInfoCollection()); }
        }

        public SelectedTextInfoCollection SelectedTextContent
        {
            get => _selectedTextContent ?? (_selectedTextContent = new SelectedTextInfoCollection());
        }
        private DYMO.WPFCommon.Controls.SelectedObjectInfoCollection _selectedObjects;
        private DYMO.WPFCommon.Controls.SelectedTextInfoCollection _selectedTextContent;

        public LabelObject CurrentSelectedObject
        {
            get => _currentSelectedObject;
            // A non-null assignment names the object, adds it to the current label and focuses it,
            // all inside one bulk change.
            set
            {
                if (_currentSelectedObject != value)
                {
                    // Switching to a different object first takes every text object on the label
                    // out of edit mode.
                    foreach (TextObject o in CurrentLabel.LabelObjects.OfType<TextObject>().Where(x => x.InEditMode))
                        o.InEditMode = false;
                }
                _currentSelectedObject = value;
                if (_currentSelectedObject != null)
                {
                    BeginBulkChange();

                    // Appends a counter until the name is free, e.g. "TEXT" with "TEXT" and
                    // "TEXT1" present becomes "TEXT2".
                    _currentSelectedObject.Name = GetUniqueLabelObjectName(CurrentLabel, _currentSelectedObject.Name);
                    string barcodetype = SettingsService.GetStringValue(SettingsKeys.BARCODETYPE);
                    // Do auto fit
                    if (CurrentLabel is DieCutLabel)
                    {
                        // Die-cut labels place the object through the helper, using the printable
                        // area of the label type, the data mapping and the stock's die-cut flag.
                        LabelObjectHelpers.AddObjectsToLabel(_currentSelectedObject, CurrentLabel, DataMappingService.CurrentDataMapping, LabelType.PrintableArea,
                                                     new Point(0, 0), false, CurrentSku.IsDieCut, barcodetype);
                    }
                    if (CurrentLabel is ContinuousLabel)
                    {
                        var continuousLabel = CurrentLabel as ContinuousLabel;
                        // Continuous labels get the object in a new horizontal, auto-sized cell
                        // appended to the root cell.
                        continuousLabel.RootCell.Subcells.Add(new DYMO.DLS.Runtime.CellLayoutManager.Cell(DYMO.DLS.Runtime.CellLayoutManager.Orientation.Horizontal, DYMO.DLS.Runtime.CellLayoutManager.LengthMode.AutoSize, 0, _currentSelectedObject));
                    }

                    EndBulkChange();

                    // Focus is skipped when no edit frame mediator instance exists.
                    LabelEditFrameMediator.Instance?.SetObjectFocus(_currentSelectedObject.Name);
                }
            }
        }

        private DYMO.DLS.Runtime.LabelObject _currentSelectedObject;

        public DYMO.DLS.Runtime.Label CurrentLabel
        {
            get { return _label; }

            // Assigning a label equal to the current one does nothing; assigning null, or a
            // different label, runs the full swap and publishes both events.
            set
            {
                bool notifySubscribers = true;

                if (value != null &&
                    _label != null &&
                    _label.Equals(value))
                {
                    notifySubscribers = false;
                }

                if (notifySubscribers)
                {
                    if (_label != null)
                    {
                        // Detaching from the old label stops its edits from raising events after
                        // it is replaced.
                        _label.LabelLayoutChanged -= _layoutChangedHandler;
                        _label.LabelChanged -= _labelChangedHandler;
                    }

                    // Subscribers receive the outgoing label, or null if none was loaded, before
                    // the field changes.
                    LabelChangingEvent.Publish(_label);

                    _label = value;
                    if (_label != null)
                    {
                        _label.LabelLayoutChanged += _layoutChangedHandler;
                        _label.LabelChanged += _labelChangedHandler;
                    }

                    // Must follow the assignment, since UpdateResolutions reads CurrentLabel and
                    // returns early when it is null.
                    UpdateResolutions();

                    // Publishes the incoming label, which may be null.
                    LabelChangedEvent.Publish(_label);

                    Logger.Info("A new label has been loaded.");
                }
            }
        }

        public DYMO.WPFCommon.HelperClasses.ClipboardHelpers.ClipboardHelper CurrentClipboardHelper
        {
            get
            {
                var label = CurrentLabel;
                // Returns null when no label is loaded; every non-die-cut label uses the
                // continuous helper.
                return label == null
                    ? null
                    : label is DieCutLabel
                        ? (ClipboardHelper)_dieCutClipboardHelper
                        : _contClipboardHelper;
            }
        }

        public bool ReadyToCutCopy
        {
            get
            {
                // Selected text makes cut or copy possible on any label type; selected objects
                // only count when the label type offers toolbox items.
                if ((SelectedTextContent != null && SelectedTextContent.Count > 0) ||
               (SelectedObjects != null && SelectedObjects.Count > 0
                    && LabelType.ToolBoxItemList != ToolBoxItems.None))
                    return true;
                else return false;
            }
        }

        public bool ReadyToClear
        {
            get
            {
                // Clear should always be possible as this will ensure label is reset to current label type
                return true;
            }
        }
        /// <summary>
        /// Resets the label by re-applying the current label type, then clears data mappings and
        /// replaces the data table with a default one.
        /// </summary>
        public void ClearLabel()
        {
            BeginBulkChange();

            try
            {
                LabelTypeService.SetLabelType(LabelType, false);
                DataService.ClearAllMapping();
                DataService.CurrentDataTable = DataService.CreateDefaultDataTable();
                // Auto mapping follows whether the current label type supports it.
                DataMappingService.AutoMappingOn = LabelType.SupportsAutomapping;

                LabelClearedEvent.Publish(true);

                // Unlike CurrentSelectedObject, this accesses the mediator instance without a null
                // check.
                LabelEditFrameMediator.Instance.OpenPinnedBarsOnSet = true;
            }
            finally
            {
                // The end event is published even when a reset step throws, so every begin is
                // paired with an end.
                EndBulkChange();
            }
        }

        public bool ReadyToPaste
        {
            get
            {
                // Reads the system clipboard on each query, so the answer reflects data placed
                // there by any program.
                var dataObj = Clipboard.GetDataObject();

                if (dataObj != null && LabelType.ToolBoxItemList != ToolBoxItems.None)
                {
                    // Text content can be pasted only while focus is in a mapping edit box or a
                    // data grid cell; in that case object data on the clipboard is not considered.
                    if (dataObj.GetDataPresent(LabelContentDataList.Format))
                    {
                        var focused = Keyboard.FocusedElement;
                        return focused is MapEditBox || focused is OverFlowMapEditBox || focused is DataGridCell;
                    }
                    // Without text content, pasting depends only on whether label object data is
                    // present.
                    return dataObj.GetDataPresent(LabelObjectDataList.Format);
                }
                else
                {
                    // Label types without toolbox items accept only text content, and again only
                    // with focus in a mapping box or grid cell.
                    bool bfocus = false;
                    if (dataObj != null && dataObj.GetDataPresent(LabelContentDataList.Format))
                    {
                        var focused = Keyboard.FocusedElement;
                        bfocus = focused is MapEditBox || focused is OverFlowMapEditBox || focused is DataGridCell;
                    }
                    return bfocus;
                }
            }
        }

        /// <summary>
        /// Set when an editor change starts and cleared in ClearClipBoardForMapping.
        /// </summary>
        private bool IsLabelEditorChanging { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Begin and end calls are expected in pairs; callers place the end call in finally blocks.
        /// </summary>
        public void BeginBulkChange()
        {
            LabelLayoutBulkChangeBegin.Publish(true);
        }

        public void EndBulkChange()
        {
            LabelLayoutBulkChangeEnd.Publish(true);
        }

        /// <summary>
        /// Goes through the CurrentLabel setter, so the new label gets handlers, resolutions and
        /// change events.
        /// </summary>
        public void CreateLabel()
        {
            CurrentLabel = LabelType.Create();
        }

        /// <summary>
        /// Lets the current label type apply itself to the label now loaded.
        /// </summary>
        public void UpdateLabel()
        {
            LabelType.Update(CurrentLabel);
        }

        private void SetEditorStateChanging(string action)
        {
            IsLabelEditorChanging = true;
        }

        /// <summary>
        /// Finishing an editor change resets paste state and may drop clipboard data tied to data
        /// mappings.
        /// </summary>
        private void SetEditorStateChanged(string action)
        {
            ClearClipBoardForMapping();
        }
        #endregion Methods

        #region EventHandlers
        /// <summary>
        /// Adapter matching the PrinterChangedEvent signature; the printer argument is ignored.
        /// </summary>
        private void UpdateResolutions(IGenericPrinter<IConsumable> printer)
        {
            UpdateResolutions();
        }

        private void UpdateResolutions()
        {
            if (CurrentLabel == null)
                return;

            // Queried once and applied to every object that implements the resolution provider
            // interface; other objects are untouched.
            var currentResolution = PrinterService.GetCurrentPrinterResolution();

            // Get all renderers with resolution property - set to current resolution
            foreach (var renderer in CurrentLabel.LabelObjects.OfType<DYMO.Common.IRenderResolutionProvider>())
            {
                renderer.RenderResolution = currentResolution;
            }
        }
        #endregion EventHandlers

        #region Auto Fit

        /// <summary>
        /// Only die-cut labels are handled; for any other label the call does nothing.
        /// </summary>
        public void AddObjectsThatFit(IEnumerable<DieCutLabel.ObjectInfo> objectInfos)
        {
            if (CurrentLabel is DieCutLabel)
            {
                BeginBulkChange();
                try
                {
                    var dieCutLabel = CurrentLabel as DieCutLabel;
                    // The label is emptied first, then each object is added in sequence order only
                    // if it fits, so an empty sequence leaves an empty label.
                    dieCutLabel.Clear();
                    foreach (DieCutLabel.ObjectInfo objectInfo in objectInfos)
                    {
                        dieCutLabel.AddIfFits(objectInfo);
                    }
                }
                finally
                {
                    EndBulkChange();
                }
            }
        }
        #endregion Auto Fit

        #region Event Handlers for Label Changes

        private void LabelLayoutChanged(object sender, EventArgs e)
        {
            // Forwards layout changes with the current label rather than the sender.
            LabelLayoutChangedEvent.Publish(CurrentLabel);
        }

        private void LabelChanged(object sender, EventArgs e)
        {
            try
            {
                // Any label edit re-pushes the printer resolution, since edited or new objects may
                // not carry it yet.
                BeginBulkChange();
                UpdateResolutions();
            }
            finally
            {
                EndBulkChange();
            }
        }

        #endregion Event Handlers for Label Changes

        #region CutCopyPaste Related
        public void CutObjectsFromClipBoard()
        {
            BeginBulkChange();
            try
            {
            // The cutting will addd object to the clipboard - which is inherijently outside the
            // transaction log not matter what I do here - so instead let the clipboard helpers
            // alone deal with  cassette type info
            _cassetteTypeInfo = CurrentSku.Colors;

            // Selected text takes precedence over selected objects when both exist.
            if (SelectedTextContent != null && SelectedTextContent.Count > 0)
            {
                CurrentClipboardHelper.CutUIContentFromClipBoard(SelectedTextContent);
            }
            else if (SelectedObjects != null && SelectedObjects.Count > 0)
            {
                // Removes the selected objects from the label and places them on the clipboard;
                // the selection is then emptied.
                CurrentClipboardHelper.CutUIObjectsFromClipBoard(SelectedObjects, CurrentLabel, DataMappingService.CurrentDataMapping, LabelType.PrintableArea);
                SelectedObjects.Clear();
             }
            }
            finally
            {
                EndBulkChange();
            }
        }
        /// <summary>
        /// Records the stock colors before copying so a later paste can detect a stock change; as
        /// with cut, text selection takes precedence over objects.
        /// </summary>
        public void CopyObjectsToClipBoard()
        {
            // The copy must include the type ofstock from whjich objects are copied
            // For this reason the vclipboardhelpers are made selection awarea
            _cassetteTypeInfo = CurrentSku.Colors;

            if (SelectedTextContent != null && SelectedTextContent.Count > 0)
            {
                CurrentClipboardHelper.CopyContentToClipboard(SelectedTextContent);
            }
            else if (SelectedObjects != null && SelectedObjects.Count > 0)
            {
                CurrentClipboardHelper.CopyUIObjectToClipboard(SelectedObjects, LabelType.PrintableArea);
            }
        }
        /// <summary>
        /// Applies the label type's toolbox items to the clipboard helpers before pasting.
        /// </summary>
        public void PasteObjectsFromClipBoard()
        {
            // When paste is done, make sure the tool items are as selected in the label type
            ClipboardHelper.ToolBoxItemList = LabelTypeService.GetToolBoxItemList;

            // A paste will mainitain original type info - now if this is pasted to a different stoxck -
            // it cuold in theory cause mis-fits
            bool fitChanged = !CurrentSku.Colors.Equals(_cassetteTypeInfo);
            // Handle each case by type
            BeginBulkChange();
            try
            {
                // fitChanged is true when the current stock colors differ from those recorded at
                // the last cut or copy here, letting the helper adjust objects that may not fit.
                CurrentClipboardHelper.PasteDataObjectFromClipboard(CurrentLabel, LabelType.PrintableArea, CurrentSku.Colors, DataMappingService.CurrentDataMapping, SelectedObjects, fitChanged);
            }
            finally
            {
                EndBulkChange();
            }
        }
        /// <summary>
        /// Called after an editor change to reset paste state and drop clipboard data that depends
        /// on data mappings.
        /// </summary>
        public void ClearClipBoardForMapping()
        {
            // reset count for pasting to 1
            CurrentClipboardHelper.PasteCount = 1;
            IsLabelEditorChanging = false;
            var dataObj = Clipboard.GetDataObject();
            // Selected objects are kept only while label object data is still on the clipboard.
            if (dataObj == null || !dataObj.GetDataPresent(LabelObjectDataList.Format))
            {
                SelectedObjects.Clear(); //If selected obj from clipboard
            }
            // Everything below applies only when text content is on the clipboard.
            if (dataObj == null || !dataObj.GetDataPresent(LabelContentDataList.Format))
                return;
            if (SelectedTextContent.Count > 0)
            {
                // Selected text from a mapping field clears both the clipboard and the text
                // selection.
                if (SelectedTextContent.Any(sTInfo => (sTInfo.ObjContent is DataMappingFieldItem)))
                {
                    // data item: text cursor was in mapping edit box
                    Clipboard.Clear();
                    SelectedTextContent.Clear();
                }
            }
            else
            {
                // With no selected text, the clipboard is still cleared if any content entry
                // carries a mapping.
                if (dataObj.GetData(LabelContentDataList.Format, false) is LabelContentDataList lcdList)
                {
                    if (lcdList.Any(t => t.Mapping != null))
                    {
                        Clipboard.Clear();
                    }
                }
            }
        }
        #endregion CutCopyPaste Related


        #region ProposedChangesForLabelDesignerObjectNamesToBeUniqueInAllConditions
        /// <summary>
        /// Builds the taken names from the label's objects once, then tries curName, curName1,
        /// curName2 and so on until a free name is found.
        /// </summary>
        private string GetUniqueLabelObjectName(DYMO.DLS.Runtime.Label label, string curName)
        {
            int count = 0;
            string newName = curName;
            // Duplicate names in the list are fine; it is only searched with Contains.
            var allNames = label.LabelObjects.Select(lo => lo.Name).ToList();

            // A name not on the label is returned unchanged, e.g. "TEXT" on a label with no "TEXT"
            // stays "TEXT".
            while (allNames.Contains(newName))
            {
                newName = $"{curName}{++count}";
            }

            return newName;
        }
        #endregion ProposedChangesForLabelDesignerObjectNamesToBeUniqueInAllConditions

    }
}
