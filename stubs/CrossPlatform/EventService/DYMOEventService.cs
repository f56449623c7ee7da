// Stand-in for the maker's cross-platform library: the program's event service (one instance of each event type).
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
    /// <summary>The shared event service the locator hands out for IDYMOEventService.</summary>
    [DYMOServiceExport(typeof(IDYMOEventService))]
    public class DYMOEventService : EventAggregator, IDYMOEventService
    {
    }
}
