/*
 * Moves bitmap image files between the PC and the printer's communication library in both
 * directions, and lists the printer's images by keeping local copies in a temp folder. Each
 * transfer walks the given files in order. When a file name already exists at the destination, a
 * dialog asks whether to replace it, keep both under a copy name, or stop, and its "do for all"
 * choice carries over to later files through ref parameters shared by the loop and its conflict
 * helper. Most failures become error dialogs or log entries rather than exceptions, so one bad
 * file does not end the batch. Every method reaches the printer, folders and logger through the
 * passed model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Models.HomePage;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.WPFCommon.Controls;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    internal static class ManageImageFilesViewModelHelper
    {
        #region send images to printer

        /// <summary>
        /// Returns false at once when the printer is not connected or has no communication library.
        /// Otherwise it returns true unless a new file hit OutOfDiskspaceException or
        /// FileCountLimitReachedException. A user stopping the batch at the conflict dialog ends
        /// the loop but still returns true.
        /// </summary>
        public static bool TransferImageToPrinter(IEnumerable<FileType> files, ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            bool continueTransfer = true;
            try
            {
                if (!model.CurrentPrinter.IsConnected || model.PrinterHasCommLib == false)
                {
                    return false;
                }

                // These start as "no choice yet" and Cancel. SendImageToPrinter overwrites both
                // from the dialog the first time a conflict appears. Once DoForAll is set, later
                // conflicts reuse the stored action without asking.
                bool bDoForAll = false;
                JobFileTransferViewModel.ETransferAction alwaysAction = 
                    JobFileTransferViewModel.ETransferAction.Cancel;
                // The wait cursor covers the whole batch, including any conflict dialogs shown
                // inside it.
                using (new WaitCursor())
                {
                    foreach (FileType file in files)
                    {
                        // first test that this file is not on the printer yet
                        if (model.CommEnabledPrinter.CommunicationLibrary.ImageFiles.FirstOrDefault(f => f.FileNameNoPath == file.FileNameNoPath) != null)
                        {
                            // A file counts as a conflict when its FileNameNoPath matches, even if
                            // the contents differ. A false result means the user answered the
                            // dialog with false, and the remaining files are skipped.
                            if (SendImageToPrinter(file, model, userInteractionService, ref bDoForAll, ref alwaysAction) == false)
                                break;
                        }
                        else
                        {
                            // The file is sent to the printer first and then copied into the temp
                            // folder with overwrite, so the local copies match what
                            // GetPrinterImages lists. If PutFile throws, the local copy is not
                            // made.
                            try
                            {
                                // put it to the printer
                                model.CommEnabledPrinter.CommunicationLibrary.PutFile(Printer.Communication.Base.Enums.EPrinterFileType.bitmap, file.FileName, file.FileNameNoPath);
                                // and to the temp folder on the pc             
                                File.Copy(file.FileName, Path.Combine(model.TempPrinterImageLocation, file.FileNameNoPath), true);
                            }
                            catch (System.IO.FileNotFoundException)
                            {
                                // Both read failures show the same message, and the loop moves on
                                // to the next file.
                                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.ImageCannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
                            }
                            catch (InvalidOperationException)
                            {
                                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.ImageCannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
                            }
                            catch (UnauthorizedAccessException ex)
                            {
                                // Access errors are only logged; the user sees nothing and the
                                // loop continues.
                                model.Logger.Exception(ex);
                            }
                            catch (FileManagementException ex)
                            {
                                // For OutOfDiskspaceException and FileCountLimitReachedException,
                                // the batch ends and the method returns false. Any other
                                // FileManagementException only shows a message.
                                // FileCountLimitReachedException shows no dialog at all, because
                                // ShowImageManagmentException returns early for it.
                                ShowImageManagmentException(ex, model, userInteractionService);
                                if (ex as OutOfDiskspaceException != null || ex as FileCountLimitReachedException != null)
                                {
                                    continueTransfer = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                bDoForAll = false;
            }
            catch (System.IO.FileNotFoundException)
            {
                // These outer handlers catch exceptions raised outside the inner try, such as from
                // the ImageFiles lookup. After them the method returns continueTransfer, which is
                // still true.
                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.ImageCannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
            }
            catch (UnauthorizedAccessException ex)
            {
                model.Logger.Exception(ex);
            }
            catch (InvalidOperationException)
            {
                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.ImageCannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
            }

            return continueTransfer;
        }

        /// <summary>
        /// Resolves a name conflict for one file going to the printer. altFileName is the bare file
        /// name plus the localized Copy suffix; PerformActionOnPrinter appends the extension later.
        /// </summary>
        private static bool SendImageToPrinter(FileType file, ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService, ref bool bDoForAll, ref JobFileTransferViewModel.ETransferAction alwaysAction)
        {
            bool continueTransfer = true;
            string altFileName = file.FileNameWithoutExtension + JobFileTransferViewLoc.Copy;
            if (bDoForAll == false)
            {
                JobFileTransferViewModel viewModel = new JobFileTransferViewModel(file, altFileName, ManageFilesViewLoc.Image, ManageFilesViewLoc.Images);
                bool? transferAnswer = userInteractionService.ShowDialogWindow(viewModel, double.NaN, double.NaN, false);
                // update according to view model settings (these vars are referenced)
                alwaysAction = viewModel.TransferAction;
                bDoForAll = viewModel.DoForAll;

                // ShowDialogWindow returns a nullable bool, and only an explicit false stops the
                // batch. A null result proceeds with whatever TransferAction the view model holds.
                if (transferAnswer == false)
                {
                    continueTransfer = false;
                }
                else
                {
                    // otherwise perform the action on the printer
                    PerformActionOnPrinter(file, alwaysAction, altFileName, model, userInteractionService);
                }
            }
            else
            {
                // After "do for all" was chosen, no dialog appears and this path always returns
                // true, so the batch never stops here.
                PerformActionOnPrinter(file, alwaysAction, altFileName, model, userInteractionService);
            }
            return continueTransfer;
        }

        /// <summary>
        /// Only CopyAndReplace and CopyKeepBoth do anything. Cancel or any other value falls
        /// through the switch, which skips this file without stopping the batch. Errors are handled
        /// here, so even a full-memory error does not end the batch on this path.
        /// </summary>
        private static void PerformActionOnPrinter(FileType file, JobFileTransferViewModel.ETransferAction action, string altFileName, ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            if (model.PrinterHasCommLib == false)
                return;

            try
            {
                switch (action)
                {
                   case JobFileTransferViewModel.ETransferAction.CopyAndReplace:
                        using (new WaitCursor())
                        {
                            // Replace sends the file under its existing name and refreshes the
                            // temp copy under that same name.
                            model.CommEnabledPrinter.CommunicationLibrary.PutFile(Printer.Communication.Base.Enums.EPrinterFileType.bitmap, file.FileName, file.FileNameNoPath);
                            File.Copy(file.FileName, Path.Combine(model.TempPrinterImageLocation, file.FileNameNoPath), true);
                        }
                        break;
                   case JobFileTransferViewModel.ETransferAction.CopyKeepBoth:
                        using (new WaitCursor())
                        {
                            // Keep both uses the alt name plus the original extension, both on the
                            // printer and in the temp folder.
                            string altFileNameWithExt = altFileName + file.FileExtension;
                            model.CommEnabledPrinter.CommunicationLibrary.PutFile(Printer.Communication.Base.Enums.EPrinterFileType.bitmap, file.FileName, altFileNameWithExt);
                            File.Copy(file.FileName, Path.Combine(model.TempPrinterImageLocation, altFileNameWithExt), true);
                        }
                        break;
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.ImageCannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
            }
            catch (UnauthorizedAccessException ex)
            {
                model.Logger.Exception(ex);
            }
            catch (InvalidOperationException)
            {
                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.ImageCannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
            }
            catch (FileManagementException ex)
            {
                ShowImageManagmentException(ex, model, userInteractionService);
            }
        }

        #endregion

        #region get images from printer
        /// <summary>
        /// Returns null when there is no communication library. Otherwise it returns the PC paths
        /// actually written, which may be an empty list. Unlike the upload path, it does not check
        /// IsConnected. It stops early only when the user answers a conflict dialog with false.
        /// </summary>
        public static List<string> TransferImageFromPrinter(IEnumerable<FileType> files, ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            if (model.PrinterHasCommLib == false)
                return null;

            bool bDoForAll = false;
            JobFileTransferViewModel.ETransferAction alwaysAction =
                JobFileTransferViewModel.ETransferAction.Cancel;
            List<string> destFilesPathes = new List<string>();
            using (new WaitCursor())
            {
                foreach (FileType file in files)
                {
                    // first test that this file is not on the pc yet
                    if (model.PCImageFileExists(file.FileName))
                    {
                        if (SendImageToPC(file, model, userInteractionService, destFilesPathes, ref bDoForAll, ref alwaysAction) == false)
                            break;
                    }
                    else
                    {
                        try
                        {
                            // put it to the image folder on the pc         
                            string dstFileName = Path.Combine(model.PCImageFilesLocation, file.FileNameNoPath);
                            // Downloads into the PC image folder under the same name. If GetFile
                            // throws, the file is neither registered with the model nor added to
                            // the returned list.
                            model.CommEnabledPrinter.CommunicationLibrary.GetFile(Printer.Communication.Base.Enums.EPrinterFileType.bitmap, file.FileNameNoPath, dstFileName);
                            model.AddPCImageFile(dstFileName);
                            destFilesPathes.Add(dstFileName);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // Download errors here, including full-disk types, never stop the
                            // loop.
                            model.Logger.Exception(ex);
                        }
                        catch (FileManagementException ex)
                        {
                            ShowImageManagmentException(ex, model, userInteractionService);
                        }
                    }
                }
            }
            return destFilesPathes;
        }

        /// <summary>
        /// Mirrors SendImageToPrinter but passes destFilesPathes along, so downloads made after a
        /// conflict are also reported to the caller.
        /// </summary>
        private static bool SendImageToPC(FileType file, ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService, List<string> destFilesPathes, ref bool bDoForAll, ref JobFileTransferViewModel.ETransferAction alwaysAction)
        {
            bool continueTransfer = true;
            string altFileName = file.FileNameWithoutExtension + JobFileTransferViewLoc.Copy;
            if (bDoForAll == false)
            {
                JobFileTransferViewModel viewModel = new JobFileTransferViewModel(file, altFileName, ManageFilesViewLoc.Image, ManageFilesViewLoc.Images);
                bool? transferAnswer = userInteractionService.ShowDialogWindow(viewModel, double.NaN, double.NaN, false);

                // update according to view model settings (these vars are referenced)
                alwaysAction = viewModel.TransferAction;
                bDoForAll = viewModel.DoForAll;

                if (transferAnswer == false)
                {
                    continueTransfer = false;
                }
                else
                {
                    // otherwise perform the action on the pc
                    PerformAction(file, alwaysAction, altFileName, model, userInteractionService, destFilesPathes);
                }
            }
            else
            {
                PerformAction(file, alwaysAction, altFileName, model, userInteractionService, destFilesPathes);
            }
            return continueTransfer;
        }

        /// <summary>
        /// Only UnauthorizedAccessException and FileManagementException are caught here. Other
        /// exceptions pass up through SendImageToPC and out of TransferImageFromPrinter, since that
        /// loop has no surrounding try.
        /// </summary>
        private static void PerformAction(FileType file, JobFileTransferViewModel.ETransferAction action, string altFileName, ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService, List<string> destFilesPathes)
        {
            if (model.PrinterHasCommLib == false)
                return;

            switch (action)
            {
               case JobFileTransferViewModel.ETransferAction.CopyAndReplace:
                    using (new WaitCursor())
                    {
                        // The existing PC file is deleted before downloading to the same path.
                        // File.Delete does not throw for a missing file. An access error on delete
                        // is logged and the download is still attempted.
                        string fileToDelete = Path.Combine(model.PCImageFilesLocation, file.FileNameNoPath);
                        try
                        {
                            File.Delete(fileToDelete);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            model.Logger.Exception(ex);
                        }
                        try
                        {
                            string dstFileName = Path.Combine(model.PCImageFilesLocation, file.FileNameNoPath);
                            model.CommEnabledPrinter.CommunicationLibrary.GetFile(Printer.Communication.Base.Enums.EPrinterFileType.bitmap, file.FileNameNoPath, dstFileName);
                            model.AddPCImageFile(dstFileName);
                            destFilesPathes.Add(dstFileName);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            model.Logger.Exception(ex);
                        }
                        catch (FileManagementException ex)
                        {
                            ShowImageManagmentException(ex, model, userInteractionService);
                        }
                    }
                    break;
                case JobFileTransferViewModel.ETransferAction.CopyKeepBoth:
                    using (new WaitCursor())
                    {
                        string altFileNameWithExt = altFileName + file.FileExtension;
                        try
                        {
                            // Any earlier file with the alt name is deleted first. A second
                            // keep-both of the same image therefore replaces the previous copy
                            // instead of adding another one.
                            File.Delete(Path.Combine(model.PCImageFilesLocation, altFileName + file.FileExtension));
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            model.Logger.Exception(ex);
                        }
                        try
                        {
                            string dstFileName = Path.Combine(model.PCImageFilesLocation, altFileNameWithExt);
                            model.CommEnabledPrinter.CommunicationLibrary.GetFile(Printer.Communication.Base.Enums.EPrinterFileType.bitmap, file.FileNameNoPath, dstFileName);
                            model.AddPCImageFile(dstFileName);
                            destFilesPathes.Add(dstFileName);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            model.Logger.Exception(ex);
                        }
                        catch (FileManagementException ex)
                        {
                            ShowImageManagmentException(ex, model, userInteractionService);
                        }
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Returns an empty collection unless the printer is connected, has a communication
        /// library, and both the library and its ImageFiles are non-null. The temp folder is
        /// created when absent so the later File.Exists and GetFile calls have a directory to work
        /// in.
        /// </summary>
        public static ObservableCollection<FileType> GetPrinterImages(ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            ObservableCollection<FileType> files = new ObservableCollection<FileType>();

            if (model.CurrentPrinter.IsConnected && model.PrinterHasCommLib &&
                model.CommEnabledPrinter.CommunicationLibrary != null &&
                model.CommEnabledPrinter.CommunicationLibrary.ImageFiles != null)
            {
                using (new WaitCursor())
                {
                    if (!Directory.Exists(model.TempPrinterImageLocation))
                    {
                        Directory.CreateDirectory(model.TempPrinterImageLocation);
                    }
                    string[] tempFiles = Directory.GetFiles(model.TempPrinterImageLocation);
                    foreach (FileType file in model.CommEnabledPrinter.CommunicationLibrary.ImageFiles)
                    {
                        try
                        {
                            // A file already in the temp folder is reused without being downloaded
                            // again. Otherwise it is fetched only when its lowercased extension
                            // appears in ImageFileExtension.
                            if (!File.Exists(Path.Combine(model.TempPrinterImageLocation, file.FileNameNoPath)))
                            {
                                // Only the printer-side extension is lowercased, so
                                // ImageFileExtension needs lowercase entries to match.
                                if (model.ImageFileExtension.Contains(file.FileExtension.ToLower()))
                                {
                                    model.CommEnabledPrinter.CommunicationLibrary.GetFile(
                                        Printer.Communication.Base.Enums.EPrinterFileType.bitmap,
                                        file.FileNameNoPath,
                                        Path.Combine(model.TempPrinterImageLocation, file.FileNameNoPath));
                                }
                            }
                            // The entry is added whether or not a download happened. It is skipped
                            // only when an exception was caught above.
                            files.Add(new FileType(Path.Combine(model.TempPrinterImageLocation, file.FileNameNoPath)));
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            model.Logger.Exception(ex);
                        }
                        catch (FileManagementException ex)
                        {
                            ShowImageManagmentException(ex, model, userInteractionService);
                        }
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// Compares the exception's exact runtime type name, so subclasses of these types get the
        /// generic message. OutOfDiskspaceException shows MemoryIsFull formatted with the printer's
        /// DisplayName. FileCountLimitReachedException shows nothing. Every other type shows
        /// ImageCannotBeRead, and all dialogs use the CopyingImages title.
        /// </summary>
        private static void ShowImageManagmentException(FileManagementException ex, ManageImageFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            string exceptionName = ex.GetType().ToString();
            string message = ManageFilesViewLoc.ImageCannotBeRead;

            if (exceptionName.Equals(typeof(OutOfDiskspaceException).ToString()))
            {
                message = string.Format(ManageFilesViewLoc.MemoryIsFull, model.CurrentPrinter.DisplayName);
            }
            else if (exceptionName.Equals(typeof(FileCountLimitReachedException).ToString()))
            {
                return;
            }
            userInteractionService.ShowErrorMessage(message, ManageFilesViewLoc.CopyingImages, MessageBoxButton.OK);
        }
    }
}
