// Stand-in for the maker's cross-platform library (DYMO.CrossPlatform.Services.Interfaces): the event service contract.
using DYMO.CrossPlatform.Common.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    /// <summary>Hands out the one instance of each event type, so publishers and subscribers meet.</summary>
    public interface IDYMOEventService : IEventAggregator, IDYMOService
    {
    }
}
