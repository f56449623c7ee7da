/*
 * Declares a single event type that carries a bool payload.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Rhino.Common.Events
{
    public class KeyboardShortcutTileStateChangedEvent : DYMOEvent<bool>
    {
    }
}
