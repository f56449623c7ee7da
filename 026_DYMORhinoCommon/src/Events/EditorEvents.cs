/*
 * Declares editor event types. EditorStateChangedEvent passes a whole EditorState, while
 * EditorStatePropertyChangedEvent passes an EditorStateChanges that pairs the state with the names
 * of the properties that changed. The bulk begin, bulk end and help display events carry a bool.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino.Common.Events
{
    public class EditorStateChanges
    {
        public EditorStateChanges(){}
        public EditorState EditorState { get; set; }

        /// <summary>
        /// Stays null until assigned; nothing here creates an empty list.
        /// </summary>
        public List<string> ChangedProperties { get; set; }
    }

    public class EditorStateChangedEvent : DYMOEvent<EditorState>
    {
    }

    public class EditorStatePropertyChangedEvent : DYMOEvent<EditorStateChanges>
    {
    }

    public class EditorStateBulkChangeBegin : DYMOEvent<bool>
    {
    }

    public class EditorStateBulkChangeEnd : DYMOEvent<bool>
    {
    }

    public class InContextHelpDisplayChangeEvent : DYMOEvent<bool>
    {
    }
}
