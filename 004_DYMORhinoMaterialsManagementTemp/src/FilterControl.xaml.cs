/*
 * WPF user control whose content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace DYMO.Rhino.MaterialsManagement.Templates {
    public partial class FilterControl : UserControl {
        public FilterControl() {
            // Loads the XAML elements; without it the control stays empty.
            this.InitializeComponent();
        }
    }
}
