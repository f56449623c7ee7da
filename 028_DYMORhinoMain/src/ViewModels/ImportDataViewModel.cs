/*
 * Hosts the two import pages as one dialog content. Pages lists the file page first, and
 * SelectedPage starts there. Switching pages uninitializes the old page before initializing the
 * new one, and CanExecute asks the selected page whether it has data to import.
 */
using System.Collections.Generic;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels
{
    public class ImportDataViewModel : BaseViewModel, IDialogContent
    {
        private IImportDataViewModel _selectedPage;

        public ImportDataViewModel()
        {
            // The property initializers have already run, so both pages exist here. Setting
            // SelectedPage from null initializes the file page at once.
            Pages = new List<IImportDataViewModel> { FromFile, FromFluke };
            SelectedPage = FromFile;
        }

        public ImportDataFromFileViewModel FromFile { get; } = new ImportDataFromFileViewModel();

        public ImportDataFromFlukeViewModel FromFluke { get; } = new ImportDataFromFlukeViewModel();

        public List<IImportDataViewModel> Pages { get; }

        public IImportDataViewModel SelectedPage
        {
            get => _selectedPage;
            set
            {
                // Selecting the same page again is ignored, so its UnInitialize and Initialize do
                // not run a second time.
                if (value == _selectedPage)
                {
                    return;
                }

                _selectedPage?.UnInitialize();
                _selectedPage = value;
                _selectedPage?.Initialize();
                OnPropertyChanged(nameof(SelectedPage));
            }
        }

        public string Title => ImportDataLoc.WindowTitle;

        public string ActionName => ImportDataLoc.ImportAction;

        public string CancelName => ImportDataLoc.Cancel;

        public string LearnMoreLink => null;

        public bool CanExecute()
        {
            return SelectedPage == FromFluke ? FromFluke.DataTable != null : FromFile.CanExecute();
        }
    }
}
