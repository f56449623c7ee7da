/*
 * Contract for a named, typed property whose value an editor reads and writes.
 */
using System;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
    public interface IEditorProperty
    {
        String PropertyName { get; set; }
        Type PropertyType { get; }
        Object Value { get; set; }
    }
}
