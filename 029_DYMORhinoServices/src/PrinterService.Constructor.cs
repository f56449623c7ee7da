using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printing;
using DYMO.Rhino.Services.PrinterServiceStrategies;

namespace DYMO.Rhino.Services;

public partial class PrinterService
{
    /// <summary>
    /// The constructor the others hand on to: keeps the logger, event and settings services, finds the
    /// other services, the printer types and the printing strategies exported to the service locator,
    /// takes the events it publishes, reads the cached printer versions and sets up the printers.
    /// </summary>
    public PrinterService(Lazy<IDYMOLogging> logger, Lazy<IDYMOEventService> aggregator, Lazy<IApplicationSettings> appSettings)
    {
        _logger = logger;
        _eventAggregator = aggregator;
        _applicationSettings = appSettings;
        _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        _printerTypes = new Lazy<List<IGenericPrinter<IConsumable>>>(() =>
            ServiceLocator.Instance.CreateMany<IGenericPrinter<IConsumable>>().Select(p => p.Value).ToList());
        _printerStatusHelper = new PrinterStatusHelper();
        Strategies = ServiceLocator.Instance.CreateMany<IPrintingStrategy>().Select(s => s.Value).ToList();

        PrinterChangedEvent = EventAggregator.GetEvent<PrinterChangedEvent>();
        PrePrinterConnectedEvent = EventAggregator.GetEvent<PrePrinterConnectedEvent>();
        PrinterConnectedEvent = EventAggregator.GetEvent<PrinterConnectedEvent>();
        PrinterDisconnectedEvent = EventAggregator.GetEvent<PrinterDisconnectedEvent>();
        PrinterDeletedEvent = EventAggregator.GetEvent<PrinterDeletedEvent>();
        PrinterAddedEvent = EventAggregator.GetEvent<PrinterAddedEvent>();

        InitCachedVersions();
        Initialize();
    }
}
