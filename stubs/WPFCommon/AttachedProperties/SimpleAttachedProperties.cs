// Stand-in for the WPFCommon library: small attached properties views and code set on elements —
// a list item's own "selected" look, and closing a popup with the Escape key.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DYMO.WPFCommon.AttachedProperties
{
    public static class ListViewProperties
    {
        /// <summary>Marks a list item as selected for its style (kept apart from the list's own selection).</summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.RegisterAttached("IsItemSelected", typeof(bool), typeof(ListViewProperties), new PropertyMetadata(false));

        public static bool GetIsItemSelected(DependencyObject d) => (bool)d.GetValue(IsItemSelectedProperty);
        public static void SetIsItemSelected(DependencyObject d, bool value) => d.SetValue(IsItemSelectedProperty, value);
    }

    public static class PopupProperties
    {
        public static readonly DependencyProperty CloseOnEscProperty =
            DependencyProperty.RegisterAttached("CloseOnEsc", typeof(bool), typeof(PopupProperties), new PropertyMetadata(false, OnCloseOnEscChanged));

        public static bool GetCloseOnEsc(DependencyObject d) => (bool)d.GetValue(CloseOnEscProperty);
        public static void SetCloseOnEsc(DependencyObject d, bool value) => d.SetValue(CloseOnEscProperty, value);

        private static void OnCloseOnEscChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Popup popup)
            {
                popup.PreviewKeyDown -= OnPopupKeyDown;
                if ((bool)e.NewValue)
                {
                    popup.PreviewKeyDown += OnPopupKeyDown;
                }
            }
        }

        private static void OnPopupKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                ((Popup)sender).IsOpen = false;
                e.Handled = true;
            }
        }
    }
}
