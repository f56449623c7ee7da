/*
 * A window that only loads its XAML markup, which declares no content.
 */
using System.Windows;


namespace DYMO.Rhino.PatchPanel.TemplateCreator
{
    /// <summary>
    /// Interaction logic for DummyTemplateCreatorView.xaml
    /// </summary>
    public partial class DummyTemplateCreatorView : Window
    {
        public DummyTemplateCreatorView()
        {
            InitializeComponent();
          
        }
    }
}
