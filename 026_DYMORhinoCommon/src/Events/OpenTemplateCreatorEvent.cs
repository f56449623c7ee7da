/*
 * Event type carrying a string payload; it declares no members of its own.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Printer.Communication.Base.Enums;


namespace DYMO.Rhino.Common.Events
{
   
	public class OpenTemplateCreatorEvent : DYMOEvent<string>
	{
	}
}
