/*
 * Keeps the data-mapping service's automatic mapping in step with the editor by building a text
 * style from the current auto-layout editor state and handing it to that service. Services are
 * resolved lazily through the service locator. The constructor that takes a flag switches
 * auto-mapping on or off and subscribes to consumable, auto-mapping and data-table events. Those
 * events then trigger a map rebuild or a colour update. Any caller that subscribes must later call
 * UnSubscribeToEvents, which removes the handlers using the tickets that subscription stored.
 */
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using System;

namespace DYMO.Rhino.Common.HelperClasses
{
    public class AutoMappingHelper
    {
        #region Declarations

        /// <summary>
        /// Tickets returned by Subscribe, kept so that UnSubscribeToEvents can remove exactly these
        /// handlers later.
        /// </summary>
        private object _consumableChangedEventTicket;
        private object _autoMappingChangeInitiatedEventTicket;
        private object _dataTableChangedEventTicket;

        System.Windows.Media.Color _foregroundColor;

        #region Services

        /// <summary>
        /// Each service is resolved on the first read of its property below, not when the helper is
        /// constructed.
        /// </summary>
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IDataMappingService> _dataMappingService =ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();        
        private readonly Lazy<IEditorStateService> _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();

        #endregion

        #endregion

        #region C-tors

        /// <summary>
        /// This constructor subscribes to no events and leaves AutoMappingOn as it is, so the
        /// instance only reacts to direct AutoMap or UpdateAutoMap calls unless SubscribeToEvents
        /// is called.
        /// </summary>
        public AutoMappingHelper()
        {
            ForegroundColor = ConsumableService.CurrentSKU.Colors.ForegroundColor;
        }

        public AutoMappingHelper(bool isMap)
        {
            // The flag is set on the shared mapping service, not on this instance, so it affects
            // every reader of that service.
            DataMappingService.AutoMappingOn = isMap;
            ForegroundColor = ConsumableService.CurrentSKU.Colors.ForegroundColor;
            SubscribeToEvents();
        }

        #endregion

        #region Services

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private IDataMappingService DataMappingService
        {
            get { return _dataMappingService.Value; }
        }

        private ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }       

        private IEditorStateService EditorStateService
        {
            get { return _editorStateService.Value; }
        }
       
        #endregion

        #region Methods

        public void AutoMap()
        {
            // When auto-mapping is off, this call does nothing; when it is on, it uses the current
            // style with both flags false, unlike the event handler below, which passes true as
            // the first flag.
            if (DataMappingService.AutoMappingOn)
            {
                DataMappingService.CreateAutoMap(CurrentStyle, false, false);
            }
        }

        public void UpdateAutoMap()
        {
            if (DataMappingService.AutoMappingOn)
            {
                DataMappingService.UpdateAutoMapping(CurrentStyle);
            }
        }

        public TextStyle GetCurrentTextStyle()
        {
            return CurrentStyle;
        }

        #endregion

        #region Properties

        private System.Windows.Media.Color ForegroundColor
        {
            // Each read refreshes the backing field from the current SKU, so the returned colour
            // always follows the consumable service at the moment of reading.
            get
            {
                _foregroundColor = ConsumableService.CurrentSKU.Colors.ForegroundColor;
                return _foregroundColor;
            }
            set
            {
                _foregroundColor = value;
            }
        }

        private EditorState EditorState
        {
            get { return EditorStateService.CurrentEditorState; }
        }

        private TextStyle CurrentStyle
        {
            // A new TextStyle is built on every read; callers that touch the property twice get
            // two separate objects.
            get
            {
                var state = EditorState;
                // No editor state yields null, which HandleAutoMappingChangeInitiated checks for
                // before mapping.
                if (state == null) { return null; }

                if (state is AutoLayoutEditorState textLayoutState)
                {
                    // The text colour blends the SKU foreground colour with its background colour
                    // using the state's ForeColorHueScale, and font auto-size selects ShrinkToFit
                    // instead of no fitting.
                    var currentStyle = new TextStyle(textLayoutState.FontInfo, DYMO.Common.Tools.BlendWithColor(ForegroundColor, ConsumableService.CurrentSKU.Colors.BackgroundColor, textLayoutState.ForeColorHueScale));
                    currentStyle.setFitmode(textLayoutState.FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None);
                    return currentStyle;
                }

                // Any editor state other than AutoLayoutEditorState makes AutoMap, UpdateAutoMap
                // and GetCurrentTextStyle throw NotSupportedException.
                throw new NotSupportedException();
            }
        }

        protected ConsumableChangedEvent ConsumableChangedEvent { get; set; }
        protected AutoMappingChangeInitiatedEvent AutoMappingChangeInitiatedEvent { get; set; }
        protected DataTableChangedEvent DataTableChangedEvent { get; set; }

        #endregion

        #region Events
        public void SubscribeToEvents()
        {
           ConsumableChangedEvent = EventAggregator.GetEvent<ConsumableChangedEvent>();
            _consumableChangedEventTicket = ConsumableChangedEvent.Subscribe(HandleCassetteChanged);

           AutoMappingChangeInitiatedEvent = EventAggregator.GetEvent<AutoMappingChangeInitiatedEvent>();
            _autoMappingChangeInitiatedEventTicket = AutoMappingChangeInitiatedEvent.Subscribe(HandleAutoMappingChangeInitiated);

           DataTableChangedEvent = EventAggregator.GetEvent<DataTableChangedEvent>();
           _dataTableChangedEventTicket = DataTableChangedEvent.Subscribe(HandleDataTableChanged);        
        }

        /// <summary>
        /// This must follow SubscribeToEvents, because it calls Unsubscribe on the event objects
        /// that method stores; before that they are null.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            ConsumableChangedEvent.Unsubscribe(_consumableChangedEventTicket);
            AutoMappingChangeInitiatedEvent.Unsubscribe(_autoMappingChangeInitiatedEventTicket);
            DataTableChangedEvent.Unsubscribe(_dataTableChangedEventTicket);
        }

        #endregion

        protected void HandleDataTableChanged(DataTableChanges changes)
        {
            if (RequiresAutoMap(changes)) { AutoMap(); }
        }

        private bool RequiresAutoMap(DataTableChanges changes)
        {
            if (!DataMappingService.AutoMappingOn)
            {
                return false;
            }

            // The differences value is a flag set, so a change carrying IsUpdate or IsReset among
            // other bits still counts; a change with neither bit set leaves the map alone.
            return (changes.DataTableDifferences & DataTableDifferences.IsUpdate) == DataTableDifferences.IsUpdate
                   || (changes.DataTableDifferences & DataTableDifferences.IsReset) == DataTableDifferences.IsReset;
        }

        private void HandleAutoMappingChangeInitiated(OldNewValuePair<bool> pairValues)
        {
            // The map is only created when the new value switches auto-mapping on; switching it
            // off does nothing here.
            if (pairValues.NewValue && CurrentStyle!= null)
            {
                DataMappingService.CreateAutoMap(CurrentStyle, true, false);
            }
        }

        private void HandleCassetteChanged(IConsumable cassette)
        {
            // A null consumable is ignored and leaves the stored colour unchanged.
            if (cassette != null)
            {
                 ForegroundColor = cassette.Colors.ForegroundColor;
            }
        }
    }
}
