using System.ComponentModel;
using System.Windows;

namespace DYMO.ID.Installer.Bootstrapper.Dialogs
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml.
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing from the title bar is suppressed.
        /// </summary>
        private void ProgressWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
