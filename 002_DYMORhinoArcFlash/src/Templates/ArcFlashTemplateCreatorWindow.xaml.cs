/*
 * The template creator window the arc flash editor opens, named after the label type it creates
 * templates for; in its plainest form it shows that name and closes.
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
