/*
 * Event type whose subscribers receive a string; it adds no members.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Rhino.Common.Events
{
    public class DisplayPrinterPropertiesEvent : DYMOEvent<string>
    {
    }
}
