/*
 * Manages job files in the PC folder held by Model and on the printer through PrinterModel, with
 * commands that take a list's SelectedItems. PC files are loaded at construction and again on
 * Browse or Refresh. After any action that may change the printer side,
 * PrinterModel.JobFilesOnPrinter is set to null, dropping the printer list PrinterModel held.
 * Transfers and printer deletes require file transfer enabled, a connected printer and a
 * selection; PC deletes need only a selection. Selected is shared with the image files view model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
    public class ManageJobFilesViewModel : BaseViewModel
    {
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private DelegateCommand<object> _copyToPrinterCommand;
        private DelegateCommand<object> _copyToComputerCommand;
        private DelegateCommand<object> _deletePCFilesCommand;
        private DelegateCommand<object> _deletePrinterFilesCommand;
        private DelegateCommand _browseCommand;
        private DelegateCommand _refreshCommand;

        public ManageJobFilesViewModel()
        {
            Model.LoadPCJobFiles();
        }

        /// <summary>The PC side: its folder and job files.</summary>
        public ManageJobFilesModel Model { get; } = new ManageJobFilesModel();

        /// <summary>The printer side: its job files, read again when the printer changes.</summary>
        public ManageFilesModel PrinterModel { get; } = ServiceLocator.Instance.CreateType<ManageFilesModel>();

        private IRhinoUserInteractionService InteractionService => _interactionService.Value;

        public ICommand CopyToPrinterCommand => _copyToPrinterCommand ?? (_copyToPrinterCommand = new DelegateCommand<object>(CopyToPrinter, CanTransfer));

        public ICommand CopyToComputerCommand => _copyToComputerCommand ?? (_copyToComputerCommand = new DelegateCommand<object>(CopyToComputer, CanTransfer));

        public ICommand DeletePCFilesCommand => _deletePCFilesCommand ?? (_deletePCFilesCommand = new DelegateCommand<object>(files => Delete(files, false), files => Selected(files).Any()));

        public ICommand DeletePrinterFilesCommand => _deletePrinterFilesCommand ?? (_deletePrinterFilesCommand = new DelegateCommand<object>(files => Delete(files, true), CanTransfer));

        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new DelegateCommand(Browse));

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(Refresh));

        /// <summary>The files selected in a list (the command parameter is the list's SelectedItems), copied as the list changes while they are handled.</summary>
        internal static List<FileType> Selected(object selectedItems)
        {
            // A parameter that is not an IList, including null, gives an empty list; an item that
            // is not a FileType makes Cast throw.
            return (selectedItems as IList)?.Cast<FileType>().ToList() ?? new List<FileType>();
        }

        private bool CanTransfer(object files)
        {
            return PrinterModel.EnabledFileTransfer && PrinterModel.IsCurrentPrinterConnected && Selected(files).Any();
        }

        private void CopyToPrinter(object files)
        {
            // The printer's current list is passed in before it is cleared on the next line.
            ManageJobFilesViewModelHelper.MoveFilesToPrinter(Selected(files), PrinterModel.JobFilesOnPrinter, Model, InteractionService);
            PrinterModel.JobFilesOnPrinter = null;
        }

        private void CopyToComputer(object files)
        {
            // The PC list is passed as the destination side; it is not reloaded here.
            ManageJobFilesViewModelHelper.MoveFilesFromPrinter(Selected(files), Model.PCJobFiles, Model, InteractionService);
        }

        private void Delete(object selectedItems, bool onPrinter)
        {
            var files = Selected(selectedItems);
            // Can-execute requires a non-empty selection, so First() exists; false or null from
            // the dialog cancels.
            if (InteractionService.ShowDialogWindow(new DeleteFileViewModel(files.Count, files.First(), onPrinter)) != true)
            {
                return;
            }

            try
            {
                // Only a FileManagementException is caught and logged; any other exception skips
                // the reset below.
                Model.DeleteFiles(files, onPrinter);
            }
            catch (FileManagementException ex)
            {
                Model.Logger.Exception(ex);
            }

            // Reset after a delete on either side, even after a logged failure.
            PrinterModel.JobFilesOnPrinter = null;
        }

        private void Browse()
        {
            // A cancel leaves the folder and the list as they were.
            if (InteractionService.OpenDirectoryDialog(Model.PCJobFilesLocation, out string folder))
            {
                Model.PCJobFilesLocation = folder;
                Model.LoadPCJobFiles();
            }
        }

        private void Refresh()
        {
            Model.LoadPCJobFiles();
            PrinterModel.JobFilesOnPrinter = null;
        }
    }
}
