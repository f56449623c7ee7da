/*
 * Manages image files on two sides: the PC folder held by Model and the printer's images, which
 * are shown from copies read through a helper. Commands take a list's SelectedItems, copy them
 * with ManageJobFilesViewModel.Selected, and hand them to helpers or the model. Each action that
 * can change the printer side reloads PrinterImageFiles afterwards. The printer list is loaded at
 * construction and again whenever Model reports a new current printer. Transfers and printer
 * deletes need image transfer enabled, a connected printer and a selection; PC deletes need only a
 * selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Models.HomePage;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public class ManageImageFilesViewModel : BaseViewModel
    {
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private ObservableCollection<FileType> _printerImageFiles;
        private DelegateCommand<object> _copyToPrinterCommand;
        private DelegateCommand<object> _copyToComputerCommand;
        private DelegateCommand<object> _deletePCFilesCommand;
        private DelegateCommand<object> _deletePrinterFilesCommand;
        private DelegateCommand _browseCommand;
        private DelegateCommand _refreshCommand;

        public ManageImageFilesViewModel()
        {
            // the printer's images are listed from their copies in the printer's own PC folder, known once the model has the new printer
            Model.PropertyChanged += (sender, args) =>
            {
                // Other property changes of Model are ignored here.
                if (args.PropertyName == nameof(Model.CurrentPrinter))
                {
                    LoadPrinterImageFiles();
                }
            };
            // Reads the PC folder and the printer images once at start.
            Refresh();
        }

        /// <summary>The PC side: its folder and images.</summary>
        public ManageImageFilesModel Model { get; } = new ManageImageFilesModel();

        /// <summary>Whether the printer takes images.</summary>
        public ManageFilesModel PrinterModel { get; } = ServiceLocator.Instance.CreateType<ManageFilesModel>();

        /// <summary>The printer's images, as copies on the PC.</summary>
        public ObservableCollection<FileType> PrinterImageFiles
        {
            get => _printerImageFiles;
            private set
            {
                _printerImageFiles = value;
                OnPropertyChanged(nameof(PrinterImageFiles));
            }
        }

        private IRhinoUserInteractionService InteractionService => _interactionService.Value;

        /// <summary>
        /// Commands are created on first read and reused after that.
        /// </summary>
        public ICommand CopyToPrinterCommand => _copyToPrinterCommand ?? (_copyToPrinterCommand = new DelegateCommand<object>(CopyToPrinter, CanTransfer));

        public ICommand CopyToComputerCommand => _copyToComputerCommand ?? (_copyToComputerCommand = new DelegateCommand<object>(CopyToComputer, CanTransfer));

        public ICommand DeletePCFilesCommand => _deletePCFilesCommand ?? (_deletePCFilesCommand = new DelegateCommand<object>(files => Delete(files, false), files => ManageJobFilesViewModel.Selected(files).Any()));

        public ICommand DeletePrinterFilesCommand => _deletePrinterFilesCommand ?? (_deletePrinterFilesCommand = new DelegateCommand<object>(files => Delete(files, true), CanTransfer));

        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new DelegateCommand(Browse));

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(Refresh));

        private bool CanTransfer(object files)
        {
            // All three conditions must hold; an empty or missing selection disables the command.
            return PrinterModel.EnableImageTransfer && PrinterModel.IsCurrentPrinterConnected && ManageJobFilesViewModel.Selected(files).Any();
        }

        private void LoadPrinterImageFiles()
        {
            // Replaces the whole collection, which the setter announces, rather than editing it in
            // place.
            PrinterImageFiles = ManageImageFilesViewModelHelper.GetPrinterImages(Model, InteractionService);
        }

        private void CopyToPrinter(object files)
        {
            ManageImageFilesViewModelHelper.TransferImageToPrinter(ManageJobFilesViewModel.Selected(files), Model, InteractionService);
            // Reloaded afterwards so the printer side shows the newly sent images.
            LoadPrinterImageFiles();
        }

        private void CopyToComputer(object files)
        {
            // Only the PC side can change here, and it is not reloaded.
            ManageImageFilesViewModelHelper.TransferImageFromPrinter(ManageJobFilesViewModel.Selected(files), Model, InteractionService);
        }

        private void Delete(object selectedItems, bool onPrinter)
        {
            var files = ManageJobFilesViewModel.Selected(selectedItems);
            // The can-execute checks guarantee at least one file, so First() has an element; a
            // dialog result of false or null cancels.
            if (InteractionService.ShowDialogWindow(new DeleteFileViewModel(files.Count, files.First(), onPrinter)) != true)
            {
                return;
            }

            try
            {
                // Only a FileManagementException is logged and swallowed; any other exception
                // leaves this method before the reload.
                Model.DeleteFiles(files, onPrinter);
            }
            catch (FileManagementException ex)
            {
                Model.Logger.Exception(ex);
            }

            // Reloaded whether the delete succeeded or its failure was logged.
            LoadPrinterImageFiles();
        }

        private void Browse()
        {
            // The dialog starts at the current folder; a cancel leaves the folder and the list
            // unchanged.
            if (InteractionService.OpenDirectoryDialog(Model.PCImageFilesLocation, out string folder))
            {
                Model.PCImageFilesLocation = folder;
                Model.LoadPCImageFiles();
            }
        }

        private void Refresh()
        {
            Model.LoadPCImageFiles();
            LoadPrinterImageFiles();
        }
    }
}
