/*
 * Drag-drop payload that carries a list of label templates together with an EditorIcon image; both
 * are plain settable properties.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;

namespace DYMO.Rhino.Common.Templates
{
    public class TemplateDragDropData : IDragDropData<List<LabelTemplate>>
    {
        public List<LabelTemplate> Data { get; set; }
        public ImageSource EditorIcon { get; set; }
    }
}
