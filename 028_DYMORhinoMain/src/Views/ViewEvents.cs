/*
 * Attached properties that turn element events into command calls. Setting one of the four
 * properties hooks its event once per element, recorded as a bit in a private attached int. The
 * handler reads the property's value at event time, so rebinding or clearing the command needs no
 * rehooking. A null command, or one whose CanExecute is false, does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.Rhino.Main.Views
{
    /// <summary>
    /// Runs a view model's command when a view element raises the event the command stands for:
    /// Loaded/Unloaded (no parameter), and a text box's TextChanged/LostKeyboardFocus (the text box
    /// as parameter, as the range-checking commands read its text).
    /// </summary>
    public static class ViewEvents
    {
        /// <summary>
        /// The change callback runs on every change, including back to null, but Hook's bit (1
        /// here) lets only the first change attach a handler.
        /// </summary>
        public static readonly DependencyProperty LoadedCommandProperty =
            DependencyProperty.RegisterAttached("LoadedCommand", typeof(ICommand), typeof(ViewEvents),
                new PropertyMetadata(null, (d, e) => Hook(d, 1, el => el.Loaded += (s, a) => Run(GetLoadedCommand(el), null))));

        public static readonly DependencyProperty UnloadedCommandProperty =
            DependencyProperty.RegisterAttached("UnloadedCommand", typeof(ICommand), typeof(ViewEvents),
                new PropertyMetadata(null, (d, e) => Hook(d, 2, el => el.Unloaded += (s, a) => Run(GetUnloadedCommand(el), null))));

        /// <summary>
        /// Only for a TextBox: on any other FrameworkElement the cast throws InvalidCastException
        /// when the property is first set.
        /// </summary>
        public static readonly DependencyProperty TextChangedCommandProperty =
            DependencyProperty.RegisterAttached("TextChangedCommand", typeof(ICommand), typeof(ViewEvents),
                new PropertyMetadata(null, (d, e) => Hook(d, 4, el => ((TextBox)el).TextChanged += (s, a) => Run(GetTextChangedCommand(el), el))));

        /// <summary>
        /// Bit 8. The handler passes the element itself, so the command sees the text as it was
        /// when focus left.
        /// </summary>
        public static readonly DependencyProperty LostKeyboardFocusCommandProperty =
            DependencyProperty.RegisterAttached("LostKeyboardFocusCommand", typeof(ICommand), typeof(ViewEvents),
                new PropertyMetadata(null, (d, e) => Hook(d, 8, el => el.LostKeyboardFocus += (s, a) => Run(GetLostKeyboardFocusCommand(el), el))));

        public static ICommand GetLoadedCommand(DependencyObject d) { return (ICommand)d.GetValue(LoadedCommandProperty); }
        public static void SetLoadedCommand(DependencyObject d, ICommand value) { d.SetValue(LoadedCommandProperty, value); }

        public static ICommand GetUnloadedCommand(DependencyObject d) { return (ICommand)d.GetValue(UnloadedCommandProperty); }
        public static void SetUnloadedCommand(DependencyObject d, ICommand value) { d.SetValue(UnloadedCommandProperty, value); }

        public static ICommand GetTextChangedCommand(DependencyObject d) { return (ICommand)d.GetValue(TextChangedCommandProperty); }
        public static void SetTextChangedCommand(DependencyObject d, ICommand value) { d.SetValue(TextChangedCommandProperty, value); }

        public static ICommand GetLostKeyboardFocusCommand(DependencyObject d) { return (ICommand)d.GetValue(LostKeyboardFocusCommandProperty); }
        public static void SetLostKeyboardFocusCommand(DependencyObject d, ICommand value) { d.SetValue(LostKeyboardFocusCommandProperty, value); }

        // Which events of an element are hooked (one bit each), so each is hooked once whatever the command
        // bindings go through; the handler reads the element's current command.
        private static readonly DependencyProperty HookedProperty =
            DependencyProperty.RegisterAttached("Hooked", typeof(int), typeof(ViewEvents), new PropertyMetadata(0));

        /// <summary>
        /// Example: with Loaded (1) and TextChanged (4) hooked the mask is 5. LostKeyboardFocus (8)
        /// passes since 5 &amp; 8 is 0, and 13 is stored. A non-FrameworkElement is neither hooked
        /// nor flagged. Handlers are never removed.
        /// </summary>
        private static void Hook(DependencyObject d, int flag, System.Action<FrameworkElement> hook)
        {
            int hooked = (int)d.GetValue(HookedProperty);
            if (d is FrameworkElement element && (hooked & flag) == 0)
            {
                d.SetValue(HookedProperty, hooked | flag);
                hook(element);
            }
        }

        /// <summary>
        /// CanExecute gets the same parameter that Execute will receive.
        /// </summary>
        private static void Run(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
