// Stand-in for the WPFCommon library: attached properties that make an element a drag source
// (AllowDrag + DragHandler hands out the data) or a drop target (DropHandler takes it), for data of type T.
using System;
using System.Windows;
using System.Windows.Input;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class DragDropDataProperties<T>
    {
        private static readonly string DataFormat = "DYMO.DragDropData." + typeof(T).FullName;
        private static Point? _dragStart;

        public static readonly DependencyProperty AllowDragProperty =
            DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(DragDropDataProperties<T>),
                new PropertyMetadata(false, OnAllowDragChanged));

        public static readonly DependencyProperty DragHandlerProperty =
            DependencyProperty.RegisterAttached("DragHandler", typeof(ISetDragData<T>), typeof(DragDropDataProperties<T>),
                new PropertyMetadata(null));

        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IUseDragData<T>), typeof(DragDropDataProperties<T>),
                new PropertyMetadata(null, OnDropHandlerChanged));

        /// <summary>Template of what is shown while dragging (kept for the view; the system cursor shows the drag here).</summary>
        public static readonly DependencyProperty DragDropTemplateProperty =
            DependencyProperty.RegisterAttached("DragDropTemplate", typeof(DataTemplate), typeof(DragDropDataProperties<T>),
                new PropertyMetadata(null));

        public static readonly DependencyProperty DragDropTemplateHeightProperty =
            DependencyProperty.RegisterAttached("DragDropTemplateHeight", typeof(double), typeof(DragDropDataProperties<T>),
                new PropertyMetadata(double.NaN));

        public static bool GetAllowDrag(DependencyObject d) => (bool)d.GetValue(AllowDragProperty);
        public static void SetAllowDrag(DependencyObject d, bool value) => d.SetValue(AllowDragProperty, value);
        public static ISetDragData<T> GetDragHandler(DependencyObject d) => (ISetDragData<T>)d.GetValue(DragHandlerProperty);
        public static void SetDragHandler(DependencyObject d, ISetDragData<T> value) => d.SetValue(DragHandlerProperty, value);
        public static IUseDragData<T> GetDropHandler(DependencyObject d) => (IUseDragData<T>)d.GetValue(DropHandlerProperty);
        public static void SetDropHandler(DependencyObject d, IUseDragData<T> value) => d.SetValue(DropHandlerProperty, value);
        public static DataTemplate GetDragDropTemplate(DependencyObject d) => (DataTemplate)d.GetValue(DragDropTemplateProperty);
        public static void SetDragDropTemplate(DependencyObject d, DataTemplate value) => d.SetValue(DragDropTemplateProperty, value);
        public static double GetDragDropTemplateHeight(DependencyObject d) => (double)d.GetValue(DragDropTemplateHeightProperty);
        public static void SetDragDropTemplateHeight(DependencyObject d, double value) => d.SetValue(DragDropTemplateHeightProperty, value);

        private static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
            {
                return;
            }
            element.PreviewMouseLeftButtonDown -= OnMouseDown;
            element.PreviewMouseMove -= OnMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnMouseDown;
                element.PreviewMouseMove += OnMouseMove;
            }
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = e.GetPosition(null);
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            if (e.LeftButton != MouseButtonState.Pressed || _dragStart == null || !GetAllowDrag(element))
            {
                return;
            }
            Vector moved = e.GetPosition(null) - _dragStart.Value;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            _dragStart = null;
            var data = GetDragHandler(element)?.SetDragData(element);
            if (data != null)
            {
                DragDrop.DoDragDrop(element, new DataObject(DataFormat, data), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        private static void OnDropHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
            {
                return;
            }
            element.Drop -= OnDrop;
            element.DragOver -= OnDragOver;
            if (e.NewValue != null)
            {
                element.AllowDrop = true;
                element.Drop += OnDrop;
                element.DragOver += OnDragOver;
            }
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = e.Data.GetDataPresent(DataFormat) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var element = (UIElement)sender;
            if (e.Data.GetData(DataFormat) is IDragDropData<T> data)
            {
                GetDropHandler(element)?.UseDragData(element, data);
                e.Handled = true;
            }
        }
    }
}
