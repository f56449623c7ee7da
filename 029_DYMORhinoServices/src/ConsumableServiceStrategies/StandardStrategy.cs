/*
 * Consumable strategy of the Standard type. It brackets a real cassette change with bulk-change
 * begin and end events, logs the change, runs the margin callback and stores the chosen label ID
 * in settings. Change events are suppressed while a job file loads with an editor switch; that
 * state is tracked from the loading and loaded events, which only the parameterless constructor
 * subscribes to. Both cassette methods compare against the consumable from the previous
 * PostCassetteChanged call, so a Pre and Post pair with the same value gives matching begin and
 * end events. The class also filters a printer's compatible consumables by layout and by the label
 * type's exclusions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Settings;

namespace DYMO.Rhino.Services.ConsumableServiceStrategies
{
    [DYMOExport(typeof(IConsumableServiceStrategy), false)]
    public class StandardStrategy : IConsumableServiceStrategy
    {
        /// <summary>
        /// Only this constructor subscribes to the job-file events. Instances built through the
        /// public logger and event-service constructor never set _isJobFileChangingEditors, so they
        /// always publish change events.
        /// </summary>
        public StandardStrategy() : this(ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>(), ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>())
        {
            _jobFileLoadingEventTicket = EventAggregator.GetEvent<JobFileLoadingEvent>().Subscribe(HandleJobFileLoading);
            _jobFileLoadedEventTicket = EventAggregator.GetEvent<JobFileLoadedEvent>().Subscribe(HandleJobFileLoaded);
        }

        /// <summary>
        /// Wraps services that already exist in Lazy, so both public constructors share the private
        /// one.
        /// </summary>
        public StandardStrategy(IDYMOLogging logger, IDYMOEventService eventAggregator) : this(
            new Lazy<IDYMOLogging>(() => logger),
            new Lazy<IDYMOEventService>(() => eventAggregator))
        {
        }

        #region IConsumableServiceStrategy

        /// <summary>
        /// Consumable from the last PostCassetteChanged call, compared by reference to decide
        /// whether a change is real; it is null until the first call.
        /// </summary>
        private DYMO.DLS.Runtime.IConsumable _lastConsumable;
        /// <summary>
        /// True between a JobFileLoadingEvent and a JobFileLoadedEvent that both carry
        /// changingEditors=true; while it is set, no consumable change events are published.
        /// </summary>
        private bool _isJobFileChangingEditors;
        private object _jobFileLoadingEventTicket;
        private object _jobFileLoadedEventTicket;

        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly Lazy<IDYMOLogging> _logger;
        private readonly Lazy<IDYMOEventService> _eventAggregator;

        private IDYMOLogging Logger => _logger.Value;
        private IApplicationSettings SettingsService => _applicationSettings.Value;
        private IDYMOEventService EventAggregator => _eventAggregator.Value;

        private StandardStrategy(Lazy<IDYMOLogging> logger, Lazy<IDYMOEventService> eventAggregator)
        {
            _logger = logger;
            _eventAggregator = eventAggregator;
        }

        private void HandleJobFileLoading(bool changingEditors)
        {
            // A false argument leaves the flag unchanged rather than clearing it.
            if (changingEditors)
                _isJobFileChangingEditors = true;
        }

        private void HandleJobFileLoaded(bool changingEditors)
        {
            if (changingEditors)
                _isJobFileChangingEditors = false;
        }

        public EConsumableStrategyType StrategyType => EConsumableStrategyType.Standard;

        public void PreCassetteChanged(IConsumable value)
        {
            if (!_isJobFileChangingEditors)
            {
                // Selecting the same reference again, including null after null, publishes
                // nothing.
                if (_lastConsumable != value)
                {
                    // Begin is published before ConsumableChangeInitiated; PostCassetteChanged
                    // publishes the matching end after ConsumableChanged.
                    EventAggregator.GetEvent<ConsumableBulkChangeBeginEvent>().Publish(true);
                    EventAggregator.GetEvent<ConsumableChangeInitiatedEvent>().Publish(value);
                }
            }
        }

        public void PostCassetteChanged(DYMO.DLS.Runtime.IConsumable value, Action marginCallback)
        {
            // Logging and the margin callback run even during editor-switching loads and even when
            // the value did not change.
            if (value != null)
            {
                String msg = "Label SKU changed to: " + value.DisplayName;
                Logger.Info(msg);
                if (marginCallback != null)
                {
                    marginCallback();
                }
            }

            if (!_isJobFileChangingEditors)
            {
                // This compares against the previous value because _lastConsumable is only updated
                // at the end; updating it earlier would suppress these events.
                if (_lastConsumable != value)
                {
                    EventAggregator.GetEvent<ConsumableChangedEvent>().Publish(value);
                    EventAggregator.GetEvent<ConsumableBulkChangeEndEvent>().Publish(true);
                }
            }

            if (SettingsService != null && value != null)
            {
                // Only a non-null selection is saved, so clearing the cassette keeps the last
                // saved label ID.
                SettingsService.SetValue(SettingsKeys.INI_CASSETTE_SELECTION, value.LabelID);
            }

            // Updated even when events were suppressed, so after an editor-switching load the
            // loaded consumable becomes the baseline for the next comparison.
            _lastConsumable = value;
        }

        public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer)
        {
            ELabelLayoutType layoutType = type.LabelLayout;

            // CassetteHelper.IsSheetLabel - will match for sheetroll and sheet, we only want it for sheetroll
            if (printer is ISheetPrinter && type.LabelLayout == ELabelLayoutType.SheetRoll)
            {
                // Example: a sheet printer with a SheetRoll label type filters with Sheet instead;
                // any other printer keeps the type's own layout.
                layoutType = ELabelLayoutType.Sheet;
            }

            // HasFlag keeps a SKU whose layout flags are all set in the possibly remapped layout.
            // A SKU is dropped if its label ID is excluded, and every SKU is dropped if this
            // printer's driver name is excluded.
            var r = printer.CompatibleConsumables.Where(sku => sku.InternalPaperInfo != null && layoutType.HasFlag(sku.LabelLayoutType) && !type.ExcludedSKUs.Contains(sku.LabelID) && !type.ExcludedPrinters.Contains(printer.DriverName));
            return new ObservableCollection<IConsumable>(r);
        }

        #endregion
    }
}
