// Stand-in for the WPFCommon library: walks the visual tree up (to a parent of a type or name) and down, and
// tells which part of an element an ancestor shows.
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class VisualTreeHelpers
    {
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var current = Parent(child);
            while (current != null && !(current is T))
            {
                current = Parent(current);
            }
            return current as T;
        }

        /// <summary>The nearest ancestor element with the given Name, or null.</summary>
        public static FrameworkElement FindVisualParent(this DependencyObject child, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var current = Parent(child);
            while (current != null)
            {
                if (current is FrameworkElement fe && fe.Name == name)
                {
                    return fe;
                }
                current = Parent(current);
            }
            return null;
        }

        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            return FindVisualChild<T>(parent, null);
        }

        /// <summary>The first descendant of type T (with the given Name, when one is given), depth first.</summary>
        public static T FindVisualChild<T>(this DependencyObject parent, string name) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (name == null || (child as FrameworkElement)?.Name == name))
                {
                    return found;
                }
                var deeper = FindVisualChild<T>(child, name);
                if (deeper != null)
                {
                    return deeper;
                }
            }
            return null;
        }

        private static DependencyObject Parent(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child);
            }
            return LogicalTreeHelper.GetParent(child);
        }

        /// <summary>
        /// The part of the element the ancestor shows, in the ancestor's coordinates: its bounds clipped by every
        /// element between that clips (scroll viewers among them) and by the ancestor. Empty when none is visible.
        /// </summary>
        public static Rect GetVisibleRect(this FrameworkElement element, FrameworkElement ancestor)
        {
            Rect visible = element.TransformToAncestor(ancestor).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null && parent != ancestor && !visible.IsEmpty)
            {
                var clipping = parent as FrameworkElement;
                if (clipping != null && (clipping.ClipToBounds || clipping is System.Windows.Controls.ScrollContentPresenter))
                {
                    visible.Intersect(clipping.TransformToAncestor(ancestor).TransformBounds(new Rect(0, 0, clipping.ActualWidth, clipping.ActualHeight)));
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            visible.Intersect(new Rect(0, 0, ancestor.ActualWidth, ancestor.ActualHeight));
            return visible;
        }
    }
}
