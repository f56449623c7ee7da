/*
 * Lets the user drag a DataGrid column header out as data instead of reordering the columns. A
 * preview mouse-down remembers the pressed header and the point. A preview mouse-move with the
 * left button held past the system drag distance then asks the caller for the data and shows the
 * header, through the template, as an adorner. It then runs a copy drag-and-drop, and afterwards
 * always removes the adorner and calls the end callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GridColumnHeaderControlBehavior
{
    public class ColumnHeaderDragBehavior
    {
        private readonly DataGrid _grid;
        private readonly DataTemplate _template;
        private readonly Func<DataGridColumn, DataObject> _beginDrag;
        private readonly Action _endDrag;
        private DataGridColumnHeader _pressedHeader;
        private Point _pressedAt;

        /// <summary>
        /// beginDrag gives the data dragged for a column (null: no drag); endDrag is called when the drag is over.
        /// </summary>
        public ColumnHeaderDragBehavior(DataGrid grid, DataTemplate template, Func<DataGridColumn, DataObject> beginDrag, Action endDrag)
        {
            _grid = grid;
            _template = template;
            _beginDrag = beginDrag;
            _endDrag = endDrag;
            // With column reordering off, the grid's own header drag does not run alongside this
            // one.
            grid.CanUserReorderColumns = false;
            grid.PreviewMouseLeftButtonDown += OnMouseDown;
            grid.PreviewMouseMove += OnMouseMove;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _pressedHeader = HeaderAt(e.OriginalSource as DependencyObject);
            _pressedAt = e.GetPosition(_grid);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            DataGridColumnHeader header = _pressedHeader;
            Vector moved = e.GetPosition(_grid) - _pressedAt;
            // A drag needs a pressed header that has a column, the left button still down, and
            // movement past the system minimum on at least one axis. For example, with minimums of
            // 4, a move of 2 pixels both ways does nothing yet.
            if (header?.Column == null || e.LeftButton != MouseButtonState.Pressed
                || (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }

            // Cleared before asking for data, so later moves cannot start a second drag until the
            // next press, even when no data is given.
            _pressedHeader = null;
            DataObject data = _beginDrag(header.Column);
            if (data == null)
            {
                return;
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(header);
            var adorner = new CaTemplatedAdorner(header, new ContentPresenter { Content = header.Column.Header, ContentTemplate = _template });
            layer?.Add(adorner);
            try
            {
                // DoDragDrop blocks until the drop is over, so the finally block runs only after
                // the drag ends, and it also runs if the drag throws.
                DragDrop.DoDragDrop(header, data, DragDropEffects.Copy);
            }
            finally
            {
                layer?.Remove(adorner);
                _endDrag();
            }
        }

        /// <summary>The column header the element lies in, or null (also on a header's resize grip).</summary>
        private static DataGridColumnHeader HeaderAt(DependencyObject element)
        {
            while (element != null && !(element is DataGridColumnHeader))
            {
                // A Thumb met on the way up is the header's resize grip, so pressing it starts no
                // drag.
                if (element is Thumb)
                {
                    return null;
                }

                // Elements that are not Visual, such as text content, are walked up through the
                // logical tree instead.
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            return (DataGridColumnHeader)element;
        }
    }
}
