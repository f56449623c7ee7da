/*
 * Builds the consumable service's state, then starts listening. The injected strategies are
 * wrapped in a Lazy list, so no strategy's Value is read until that list is first used. The
 * printer, label type and settings services come from the service locator. Order matters here.
 * LoadAllSkus must fill AllSKUs before AllSheet is taken from it, and the recent and available
 * SKUs are set up before the five subscriptions are made.
 */
using DYMO.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Services.ConsumableServiceStrategies;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DYMO.Rhino.Services
{
    public partial class ConsumableService
    {
        /// <summary>
        /// The constructor the others hand on to: keeps the event service and the strategies, finds the
        /// printer, label type and settings services, loads the consumables and the recently used ones,
        /// and listens for the events the handlers serve.
        /// </summary>
        public ConsumableService(Lazy<IDYMOEventService> eventAggregator, IEnumerable<Lazy<IConsumableServiceStrategy>> strategies)
        {
            _eventAggregator = eventAggregator;
            // Built on first use of _strategies.Value. The strategies enumerable is kept until
            // then.
            _strategies = new Lazy<List<IConsumableServiceStrategy>>(() => strategies.Select(s => s.Value).ToList());
            _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
            _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
            _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

            LoadAllSkus();
            // A copy holding only the ISheetConsumable entries of AllSKUs at this moment. Later
            // changes to AllSKUs do not reach it.
            AllSheet = new ObservableCollection<ISheetConsumable>(AllSKUs.OfType<ISheetConsumable>());
            LoadRecentSkus();
            SetAvailableSkus();

            // Each ticket is kept in a field of its own, one per subscribed event.
            _printerChangedEventTicket = EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(HandlePrinterChanged);
            _labelPrintedEventTicket = EventAggregator.GetEvent<LabelPrintedEvent>().Subscribe(HandleLabelPrinted);
            _jobFileSavedEventTicket = EventAggregator.GetEvent<JobFileSavedEvent>().Subscribe(HandleJobFileSaved);
            _labelTypeChangedEventTicket = EventAggregator.GetEvent<LabelTypeChangedEvent>().Subscribe(HandleLabelTypeChanged);
            _insertedCassetteChangedEventTicket = EventAggregator.GetEvent<InsertedCassetteChangedEvent>().Subscribe(HandleInsertedCassetteChanged);
        }
    }
}
