/*
 * Event type carrying a LabelTemplate payload; it declares no members.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.Common.Events
{
	public class TemplateChangedEvent : DYMOEvent<LabelTemplate>
	{
	}
}
