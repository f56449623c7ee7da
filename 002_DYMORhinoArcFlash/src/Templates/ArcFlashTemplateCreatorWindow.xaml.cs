/*
 * Shows the given label type name both as the window title and in its text block, and closes
 * itself when the close handler runs.
 */
using System.Windows;

namespace DYMO.Rhino.ArcFlash.Templates
{
    public partial class ArcFlashTemplateCreatorWindow : Window
    {
        public ArcFlashTemplateCreatorWindow(string labelTypeName)
        {
            InitializeComponent();
            Title = labelTypeName;
            LabelTypeText.Text = labelTypeName;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
