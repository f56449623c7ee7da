/*
 * Declares two event types, for printer added and printer deleted, each carrying a generic printer
 * of consumables.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Events
{
   
	public class PrinterAddedEvent : DYMOEvent<IGenericPrinter<IConsumable>>
	{
	}

    public class PrinterDeletedEvent : DYMOEvent<IGenericPrinter<IConsumable>>
    {
    }
}
