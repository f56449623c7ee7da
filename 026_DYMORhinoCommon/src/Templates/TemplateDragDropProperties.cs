/*
 * Binds the generic drag-drop data properties to lists of label templates.
 */
using System.Collections.Generic;
using DYMO.WPFCommon.AttachedProperties;

namespace DYMO.Rhino.Common.Templates
{
    public class TemplateDragDropProperties : DragDropDataProperties<List<LabelTemplate>>
    {
    }
}
