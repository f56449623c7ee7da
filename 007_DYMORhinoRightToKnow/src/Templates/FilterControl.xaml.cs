/*
 * Code-behind for the template filter view; it only loads the content defined in XAML.
 */
using System.Windows.Controls;

namespace DYMO.Rhino.RightToKnow.Templates
{
    public partial class FilterControl : UserControl
    {
        public FilterControl()
        {
            this.InitializeComponent();
        }
    }
}
