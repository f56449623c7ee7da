/*
 * Code-behind for the import view. It copies the PasswordBox's password, which cannot be bound, to
 * and from the view model, and drives lazy loading of the project tree. Expanding a project item
 * loads its children, and selecting a project stores it on the view model and reads it.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.Rhino.Main.ViewModels;

namespace DYMO.Rhino.Main.Views
{
    public partial class ImportDataFromFlukeView : UserControl
    {
        public ImportDataFromFlukeView()
        {
            InitializeComponent();
            // On load the box is filled from the view model. A missing view model or a null
            // password gives an empty box.
            Loaded += (s, e) => password.Password = ViewModel?.Password ?? string.Empty;
        }

        private ImportDataFromFlukeViewModel ViewModel => DataContext as ImportDataFromFlukeViewModel;

        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Password = password.Password;
            }
        }

        private async void Project_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up from nested items, so OriginalSource is the item that was
            // actually expanded.
            if ((e.OriginalSource as TreeViewItem)?.DataContext is LazyLoadingFlukeProject project)
            {
                await project.Expand();
            }
        }

        private async void Projects_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The view model is read once into a local, so the same instance is used after the
            // await even if DataContext changes.
            var viewModel = ViewModel;
            if (viewModel != null && e.NewValue is LazyLoadingFlukeProject project)
            {
                viewModel.SelectedProject = project;
                await viewModel.ReadSelectedProject();
            }
        }
    }
}
