/*
 * Declares label event types. The changing, changed and layout events pass the Label, and the bulk
 * layout begin, bulk layout end and cleared events pass a bool. A type change passes an
 * ILabelType, a printer change passes an IGenericPrinter<IConsumable>, and the editor change
 * events pass a string.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Events
{
    public class LabelChangingEvent : DYMOEvent<Label>
    {
    }

    public class LabelChangedEvent : DYMOEvent<Label>
    {
    }

    public class LabelLayoutChangedEvent : DYMOEvent<Label>
    {
    }

    public class LabelLayoutBulkChangeBegin : DYMOEvent<bool>
    {
    }

    public class LabelLayoutBulkChangeEnd : DYMOEvent<bool>
    {
    }

    public class LabelClearedEvent : DYMOEvent<bool>
    {
    }

    public class LabelTypeChangedEvent : DYMOEvent<ILabelType>
    {
    }

    /// <summary>
    /// Uses the same payload type as the connection events in the printer events, so one handler
    /// signature can serve both.
    /// </summary>
    public class PrinterChangedEvent : DYMOEvent<IGenericPrinter<IConsumable>>
    {
    }

    public class LabelEditorChangeInitiatedEvent : DYMOEvent<string>
    {
    }

    public class LabelEditorChangedEvent : DYMOEvent<string>
    {
    }
}
