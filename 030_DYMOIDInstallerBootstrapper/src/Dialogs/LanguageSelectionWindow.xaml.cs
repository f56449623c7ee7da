/*
 * Code-behind for the language selection window; its constructor only loads the content defined in
 * the XAML.
 */
using System.Windows;

namespace DYMO.ID.Installer.Bootstrapper.Dialogs
{
    /// <summary>
    /// Interaction logic for LanguageSelectionWindow.xaml.
    /// </summary>
    public partial class LanguageSelectionWindow : Window
    {
        public LanguageSelectionWindow()
        {
            InitializeComponent();
        }
    }
}
