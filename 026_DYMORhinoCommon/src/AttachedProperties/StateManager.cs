/*
 * Attached string property that sends a FrameworkElement, with transitions, into the visual state
 * of that name each time the value changes. Objects that are not framework elements and null
 * values are ignored. Setting the same string again raises no change, so the state is not
 * re-entered.
 */
using System.Windows;

namespace DYMO.Rhino.Common.AttachedProperties {
    public class StateManager {
        public static readonly DependencyProperty VisualStatePropertyProperty =
            DependencyProperty.RegisterAttached("VisualStateProperty", typeof(string), typeof(StateManager),
                new PropertyMetadata(OnVisualStateChanged));

        public static string GetVisualStateProperty(DependencyObject obj) {
            return (string) obj.GetValue(VisualStatePropertyProperty);
        }

        public static void SetVisualStateProperty(DependencyObject obj, string value) {
            obj.SetValue(VisualStatePropertyProperty, value);
        }

        private static void OnVisualStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            var frameworkElement = obj as FrameworkElement;

            if (frameworkElement == null) {
                return;
            }

            if ((string) args.NewValue == null) {
                return;
            }

            VisualStateManager.GoToElementState(frameworkElement, (string) args.NewValue, true);
        }
    }
}
