// Stand-in for the Extended WPF Toolkit's MessageBox (Xceed.Wpf.Toolkit): hands each call on to System.Windows.MessageBox.
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
    public static class MessageBox
    {
        /// <summary>Shows the message owned by the given window (or unowned when it is null).</summary>
        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button)
        {
            return owner == null
                ? System.Windows.MessageBox.Show(messageText, caption, button)
                : System.Windows.MessageBox.Show(owner, messageText, caption, button);
        }

        /// <summary>Shows the message with an icon, owned by the given window (or unowned when it is null).</summary>
        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return owner == null
                ? System.Windows.MessageBox.Show(messageText, caption, button, icon)
                : System.Windows.MessageBox.Show(owner, messageText, caption, button, icon);
        }
    }
}
