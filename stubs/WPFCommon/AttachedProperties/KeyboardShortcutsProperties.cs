// Stand-in for the WPFCommon library: the attached property that puts a keyboard shortcut on a control.
using System.Windows;
using DYMO.WPFCommon.KeyboardShortcuts;

namespace DYMO.WPFCommon.AttachedProperties
{
    public static class KeyboardShortcutsProperties
    {
        public static readonly DependencyProperty InfoProperty =
            DependencyProperty.RegisterAttached("Info", typeof(IKeyboardShortcut), typeof(KeyboardShortcutsProperties),
                new PropertyMetadata(null, OnInfoChanged));

        public static IKeyboardShortcut GetInfo(FrameworkElement element)
        {
            return element?.GetValue(InfoProperty) as IKeyboardShortcut;
        }

        public static void SetInfo(FrameworkElement element, IKeyboardShortcut value)
        {
            element.SetValue(InfoProperty, value);
        }

        private static void OnInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ShortcutInfo info && info.Control == null)
            {
                info.Control = d as FrameworkElement;
            }
        }
    }
}
