// Stand-in for the WPFCommon library: the three sides of a typed drag and drop — the data carried,
// the element that hands it out when a drag starts, and the one that takes it when dropped.
using System.Windows;

namespace DYMO.WPFCommon.HelperClasses.DragDropHelpers
{
    public interface IDragDropData<T>
    {
        T Data { get; set; }
    }

    public interface ISetDragData<T>
    {
        /// <summary>The data to drag from source, or null to start no drag.</summary>
        IDragDropData<T> SetDragData(UIElement source);
    }

    public interface IUseDragData<T>
    {
        void UseDragData(UIElement target, IDragDropData<T> dragData);
    }
}
