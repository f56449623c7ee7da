/*
 * An adorner that hosts a single FrameworkElement over the adorned element. It measures the hosted
 * element with the available size and arranges it to fill the adorner's final size from its
 * top-left corner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GridColumnHeaderControlBehavior
{
    class CaTemplatedAdorner : Adorner
    {
        FrameworkElement _frameworkElementAdorner;

        public CaTemplatedAdorner(UIElement adornedElement, FrameworkElement frameworkElementAdorner)
            : base(adornedElement)
        {
            _frameworkElementAdorner = frameworkElementAdorner;

            // Registering the element as both visual and logical child lets it render and inherit
            // resources and data context.
            AddVisualChild(_frameworkElementAdorner);
            AddLogicalChild(_frameworkElementAdorner);
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because VisualChildrenCount is always 1.
            return _frameworkElementAdorner;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            _frameworkElementAdorner.Measure(availableSize);
            return _frameworkElementAdorner.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _frameworkElementAdorner.Arrange(new Rect(new Point(0,0), finalSize));
            return finalSize;
        }
    }
}
