/*
 * Copies label job files between the PC job-file folder and a connected printer in both
 * directions, and asks the user through a transfer dialog how to resolve each name clash.
 * MoveFilesToPrinter and MoveFilesFromPrinter walk the file lists and send non-clashing files
 * straight across. They hand each clashing file to PerformAction or PerformActionOnPC, with either
 * the dialog's answer or an answer remembered through "do for all". Both loops stop at the first
 * cancelled dialog or reported failure, and files already moved stay where they are.
 * ShowFileManagmentException turns FileManagementException failures from either direction into
 * user messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Models.HomePage;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.Controls;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    internal static class ManageJobFilesViewModelHelper
    {
        /// <summary>
        /// Uploads each compatible PC file to the printer, but only when pcFiles is non-empty and
        /// its first entry reports DeviceType Printer; otherwise it returns without doing anything.
        /// Incompatible files are skipped silently. A file with no counterpart on the printer is
        /// put directly, and one with a counterpart goes through the clash dialog or the remembered
        /// answer.
        /// </summary>
        public static void MoveFilesToPrinter(IEnumerable<FileType> pcFiles, IEnumerable<FileType> printerFiles, ManageJobFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            // doForAll and workAction carry the user's "apply to all" answer across loop
            // iterations; workAction is read only after doForAll has been set, so its Cancel start
            // value never reaches PerformAction.
            bool doForAll = false;
            var workAction = JobFileTransferViewModel.ETransferAction.Cancel;
            // changing files on the printer is not supported for Kratos printers, realtime printers(nl24), or printers other than printer 7
            if (pcFiles.Count() > 0 &&
               ((FileComponent)pcFiles.First()).DeviceType == EDeviceType.Printer)
            {
                foreach (var file in pcFiles)
                {
                    if (file.IsCompatible)
                    {
                        // Exact match on the file name with its extension, e.g. "Label1.lab" on
                        // both sides; null means no clash has been found yet.
                        var containsFileNameOnPrinter = printerFiles.FirstOrDefault(f => f.FileNameNoPath == file.FileNameNoPath);

                        //we are adding a line to a helper file with postfix - _row , so we need to account for that postfix 
                        if (containsFileNameOnPrinter == null && model.PrinterHasCommLib == true && model.CommEnabledPrinter.IsRequiredToLock == true)
                        {
                            // check if the file that has to be copied is a helper file, 
                            // that it has already been updated with a line and exists on the printer
                            // check the name of the file for {_row}
                            var beforeExtension = Path.GetFileNameWithoutExtension(file.FileNameNoPath);
                            // The extension keeps its dot, e.g. ".lab", and is compared with the
                            // FileExtension of the printer entries below.
                            var fExtension = Path.GetExtension(file.FileNameNoPath);
                            // Quick pre-check that any "_row" file with the same extension exists
                            // before searching for one tied to this particular file name.
                            if(printerFiles.Any(f=>f.FileNameWithoutExtension.Contains("_row") && f.FileExtension == fExtension))
                            {
                                // if there is a line added to this file on the printer, 
                                // the filename will append by an incremented number
                                // e.g. PrinterFile1_row_1.txt
                                // thus, we need to check if there's such file on the printer directory,                               
                                var temFileName = beforeExtension + "_row";
                                // Worked example: for "Label1.lab" the search text is
                                // "Label1_row", so a printer file named "Label1_row_1" with
                                // extension ".lab" counts as the clash; the test is a substring
                                // match, not a prefix match.
                                containsFileNameOnPrinter = printerFiles.FirstOrDefault(f => f.FileNameWithoutExtension.Contains("_row") && f.FileExtension == fExtension && f.FileNameWithoutExtension.Contains( temFileName));
                            }
                        }


                        // A clash, found either by exact name or through a "_row" file, is
                        // resolved by the user or by the remembered answer; once doForAll is set
                        // the dialog is no longer shown.
                        if (containsFileNameOnPrinter != null)
                        {
                            if (doForAll)
                            {
                                // A false return means an error has already been shown to the
                                // user, so the remaining files are not attempted.
                                if (!PerformAction(file, workAction, model, userInteractionService))
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // Suggested name for a kept-both copy: the base name plus the
                                // localized Copy text, without extension; PerformAction builds the
                                // same name again and appends the extension.
                                string copy = file.FileNameWithoutExtension + JobFileTransferViewLoc.Copy;
                                var vm = new JobFileTransferViewModel(file, copy,
                                                                      ManageFilesViewLoc.Label,
                                                                      ManageFilesViewLoc.Labels);

                                // Only an explicit false from the dialog cancels the rest of the
                                // batch; uploads already done are not undone.
                                var result = userInteractionService.ShowDialogWindow(vm);
                                if (result == false)
                                {
                                    break;
                                }
                                // Choosing "do for all" stores this answer, so later clashes in
                                // the same call reuse it without asking.
                                if (vm.DoForAll)
                                {
                                    doForAll = true;
                                    workAction = vm.TransferAction;
                                }

                                // The action chosen in this dialog is applied to the current file
                                // as well as being stored for later ones.
                                if (!PerformAction(file, vm.TransferAction, model, userInteractionService))
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                using (new WaitCursor())
                                {
                                    // The third PutFile argument is always false for a
                                    // non-clashing upload, whereas the replace path in
                                    // PerformAction passes the printer's lock requirement.
                                    model.PutFile(file.FileName, file.FileNameNoPath, false);
                                }
                            }
                            catch (System.IO.FileNotFoundException)
                            {
                                // A missing local file and an invalid operation both show the same
                                // cannot-be-read message and stop the batch.
                                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.CannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
                                break;
                            }
                            catch (InvalidOperationException)
                            {
                                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.CannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
                                break;
                            }
                            catch (FileManagementException ex)
                            {
                                // Printer-side file errors get a type-specific message, and then
                                // the batch stops.
                                ShowFileManagmentException(ex, model, userInteractionService);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies one clash decision to one upload and returns false only after an error has been
        /// shown, which tells the caller to stop. Cancel, or any other value, falls to default and
        /// returns true, so the batch continues with the next file.
        /// </summary>
        private static bool PerformAction(FileType file, JobFileTransferViewModel.ETransferAction action, ManageJobFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            bool res = true;

            try
            {
                // e.g. "Label1" becomes "Label1" followed by the localized Copy text; only
                // CopyKeepBoth uses it, after appending the extension.
                string copy = file.FileNameWithoutExtension + JobFileTransferViewLoc.Copy;

                switch (action)
                {
                    case JobFileTransferViewModel.ETransferAction.CopyAndReplace:
                        using (new WaitCursor())
                        {
                            try
                            {
                                // When the current printer does not implement
                                // IPrinterCommunication, the delete is skipped and the upload
                                // below still runs.
                                var printer = model.CurrentPrinter as IPrinterCommunication;
                                // Removes the existing LAB file of the same name so the upload
                                // takes its place. A not-found error, thrown directly or as the
                                // inner exception of a PrinterCommunicationException, is ignored;
                                // any other PrinterCommunicationException is rethrown past this
                                // inner handler.
                                printer?.CommunicationLibrary.DeleteFile(EPrinterFileType.LAB, file.FileNameNoPath);
                            }
                            catch (DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException)
                            {
                            }
                            catch (PrinterCommunicationException ex)
                            {
                                if (!(ex.InnerException is DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException))
                                {
                                    throw;
                                }
                            }
                            // Replacing passes true as the third argument only when the printer
                            // has a communication library and requires locking.
                            model.PutFile(file.FileName, file.FileNameNoPath, model.PrinterHasCommLib == true && model.CommEnabledPrinter.IsRequiredToLock == true);
                        }
                        break;

                    case JobFileTransferViewModel.ETransferAction.CopyKeepBoth:
                        using (new WaitCursor())
                        {
                            // e.g. base "Label1", then the Copy text, then ".lab" gives the name
                            // the copy is stored under on the printer.
                            string copyName = copy + file.FileExtension;

                            try
                            {
                                var printer = model.CurrentPrinter as IPrinterCommunication;
                                // Any earlier copy with that name is deleted first, with the same
                                // not-found handling as the replace case, so the new upload takes
                                // its place.
                                printer?.CommunicationLibrary.DeleteFile(EPrinterFileType.LAB, copyName);
                            }
                            catch (DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException)
                            {
                            }
                            catch (PrinterCommunicationException ex)
                            {
                                if (!(ex.InnerException is DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException))
                                {
                                    throw;
                                }
                            }

                            // The local file is uploaded under the copy name, and the printer's
                            // original is left untouched.
                            model.PutFile(file.FileName, copyName, false);
                        }
                        break;

                    default:
                        // If action is cancel, just break the modal window and continue
                        break;
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // These outer handlers cover both actions; each reports the error and returns
                // false so the caller ends its loop.
                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.CannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
                res = false;
            }
            catch (InvalidOperationException)
            {
                userInteractionService.ShowErrorMessage(ManageFilesViewLoc.CannotBeRead, UpdateLoc.ErrorMessage, MessageBoxButton.OK);
                res = false;
            }
            catch (FileManagementException ex)
            {
                ShowFileManagmentException(ex, model, userInteractionService);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Downloads printer files into PCJobFilesLocation and returns the full PC paths written,
        /// registering each with the model as it goes. Null means a precondition failed: no
        /// communication library, no PC folder, an empty printerFiles list, or a first entry whose
        /// DeviceType is Printer. An empty list means nothing was copied.
        /// </summary>
        public static List<string> MoveFilesFromPrinter(IEnumerable<FileType> printerFiles, IEnumerable<FileType> pcFiles, ManageJobFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            // if communication specification is absent, we just return out of the operation
            if (model.PrinterHasCommLib == false)
            {
                return null;
            }

            // we don't have working pc label location, return
            if (string.IsNullOrEmpty(model.PCJobFilesLocation))
            {
                return null;
            }

            bool doForAll = false;
            var workAction = JobFileTransferViewModel.ETransferAction.Cancel;

            // changing files on the printer is not supported for Kratos printers, realtime printers(nl24), or printer other than printer 7
            try
            {
                // First() on an empty sequence throws InvalidOperationException, which is caught
                // below, so an empty selection also returns null.
                if (((FileComponent)printerFiles.First()).DeviceType == EDeviceType.Printer)
                {
                    return null;
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }

            // Filled both by the direct-copy branch and by PerformActionOnPC, so it ends up
            // holding every destination path, including renamed copies.
            var destFilesPathes = new List<string>();

            // This wait cursor spans the whole batch, including the dialogs; the inner wait
            // cursors below nest inside it.
            using (new WaitCursor())
            {
                foreach (var file in printerFiles)
                {
                    // A clash here is an exact file-name match against the PC list; the
                    // printer-side "_row" lookup is not used in this direction.
                    if (pcFiles.FirstOrDefault(f => f.FileNameNoPath == file.FileNameNoPath) != null)
                    {
                        if (doForAll)
                        {
                            if (!PerformActionOnPC(file, workAction, model, userInteractionService, destFilesPathes))
                            {
                                break;
                            }
                        }
                        else
                        {
                            string copy = file.FileNameWithoutExtension + JobFileTransferViewLoc.Copy;
                            var vm = new JobFileTransferViewModel(file, copy,
                                                                  ManageFilesViewLoc.Label,
                                                                  ManageFilesViewLoc.Labels);

                            // As in the upload loop, an explicit false ends the batch and keeps
                            // the files already copied.
                            var result = userInteractionService.ShowDialogWindow(vm);
                            if (result == false)
                            {
                                break;
                            }
                            // The stored answer is applied to later clashes without showing the
                            // dialog again.
                            if (vm.DoForAll)
                            {
                                doForAll = true;
                                workAction = vm.TransferAction;
                            }

                            if (!PerformActionOnPC(file, vm.TransferAction, model, userInteractionService, destFilesPathes))
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        using (new WaitCursor())
                        {
                            try
                            {
                                // e.g. the PC folder combined with "Label1.lab" gives the target
                                // path, which keeps the printer's file name.
                                string destfile = Path.Combine(model.PCJobFilesLocation, file.FileNameNoPath);
                                // In case we need to lock, we are saving label by copying the file
                                if (model.PrinterHasCommLib == true && model.CommEnabledPrinter.IsRequiredToLock == true)
                                {
                                    // For printers that require locking, the file is copied from
                                    // the local path in FileName rather than fetched through the
                                    // communication library.
                                    SaveFileFromLegacyPrinter(file, destfile);
                                }
                                else
                                {
                                    // Otherwise the communication library fetches the LAB file by
                                    // name and writes it straight to the destination path.
                                    model.CommEnabledPrinter.CommunicationLibrary.GetFile(EPrinterFileType.LAB, file.FileNameNoPath, destfile);
                                }

                                // The path is registered and recorded only after the copy has
                                // succeeded.
                                model.AddPCJobFile(destfile);
                                destFilesPathes.Add(destfile);
                            }
                            catch (UnauthorizedAccessException ex)
                            {
                                // An access failure is logged and this file is skipped, but the
                                // batch continues.
                                model.Logger.Exception(ex);
                            }
                            catch (FileManagementException ex)
                            {
                                // File-management failures are logged, reported to the user and
                                // end the batch.
                                model.Logger.Exception(ex);
                                ShowFileManagmentException(ex, model, userInteractionService);
                                break;
                            }
                        }
                    }
                }
            }

            return destFilesPathes;
        }

        /// <summary>
        /// Applies one clash decision to one download and adds any written path to destFilesPathes.
        /// It returns false only when the printer has no communication library or after a
        /// file-management error has been shown; access errors are logged and still return true.
        /// Cancel matches no case and returns true.
        /// </summary>
        private static bool PerformActionOnPC(FileType file, JobFileTransferViewModel.ETransferAction alwaysAction, ManageJobFilesModelBase model, IRhinoUserInteractionService userInteractionService, List<string> destFilesPathes)
        {
            if (model.PrinterHasCommLib == false)
            {
                return false;
            }

            bool res = true;
            string copy = file.FileNameWithoutExtension + JobFileTransferViewLoc.Copy;

            switch (alwaysAction)
            {
                case JobFileTransferViewModel.ETransferAction.CopyAndReplace:
                    using (new WaitCursor())
                    {
                        // Replace targets the existing PC file of the same name.
                        var destfile = Path.Combine(model.PCJobFilesLocation, file.FileNameNoPath);
                        try
                        {
                            // The delete is needed because SaveFileFromLegacyPrinter uses
                            // File.Copy without overwrite. File.Delete does nothing when the file
                            // is absent, and a denied delete is only logged.
                            File.Delete(destfile);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // Logging instead of returning lets the fetch below still be tried.
                            model.Logger.Exception(ex);
                        }

                        try
                        {
                            // In case we need to lock, we are saving label by copying the file
                            if (model.CommEnabledPrinter.IsRequiredToLock == true)
                            {
                                // Same rule as the direct-copy branch: a printer that requires
                                // locking is read by copying the local path in FileName.
                                SaveFileFromLegacyPrinter(file, destfile);
                            }
                            else
                            {
                                model.CommEnabledPrinter.CommunicationLibrary.GetFile(EPrinterFileType.LAB, file.FileNameNoPath, destfile);
                            }

                            // The path is registered and recorded only when the fetch succeeded.
                            model.AddPCJobFile(destfile);
                            destFilesPathes.Add(destfile);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            model.Logger.Exception(ex);
                        }
                        catch (FileManagementException ex)
                        {
                            ShowFileManagmentException(ex, model, userInteractionService);
                            // A file-management error has already been shown, so false makes the
                            // caller stop its loop.
                            res = false;
                        }
                    }

                    break;

                case JobFileTransferViewModel.ETransferAction.CopyKeepBoth:
                    using (new WaitCursor())
                    {
                        // If we are going to duplicate file on the printer, so we have to duplicate it on PC, too
                        var destfile = Path.Combine(model.PCJobFilesLocation, copy + file.FileExtension);
                        // The destination is the PC folder plus the base name, the Copy text and
                        // the extension; any earlier copy there is deleted first, with the same
                        // handling as the replace case.
                        try
                        {
                            File.Delete(destfile);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            model.Logger.Exception(ex);
                        }

                        try
                        {
                            if (model.CommEnabledPrinter.IsRequiredToLock == true)
                            {
                                SaveFileFromLegacyPrinter(file, destfile);
                            }
                            else
                            {
                                // The printer file is read under its original name but written to
                                // the copy path, so the PC keeps both versions.
                                model.CommEnabledPrinter.CommunicationLibrary.GetFile(EPrinterFileType.LAB, file.FileNameNoPath, destfile);
                            }

                            model.AddPCJobFile(destfile);
                            destFilesPathes.Add(destfile);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // As in the replace case, access errors are logged and still count as
                            // success for the batch.
                            model.Logger.Exception(ex);
                        }
                        catch (FileManagementException ex)
                        {
                            ShowFileManagmentException(ex, model, userInteractionService);
                            res = false;
                        }
                    }
                    break;
            }

            return res;
        }

        /// <summary>
        /// Maps a file-management exception to a localized message box. The check compares full
        /// runtime type names, so only exact types match, and a subclass of one of them gets the
        /// generic cannot-be-read text. FileCountLimitReachedException returns without showing any
        /// message.
        /// </summary>
        private static void ShowFileManagmentException(FileManagementException ex, ManageJobFilesModelBase model, IRhinoUserInteractionService userInteractionService)
        {
            string name = ex.GetType().ToString();
            string msg = ManageFilesViewLoc.CannotBeRead;
            if (name.Equals(typeof(InvalidFileNameException).ToString()))
            {
                // Cannot create file with specified name
                msg = ManageFilesViewLoc.InvalidFileName;
            }
            else if (name.Equals(typeof(OutOfDiskspaceException).ToString()))
            {
                // Not enought space
                msg = string.Format(ManageFilesViewLoc.MemoryIsFull, model.CurrentPrinter.DisplayName);
            }
            else if (name.Equals(typeof(FileCountLimitReachedException).ToString()))
            {
                // Ignore this exception, nothing can be done
                return;
            }
            else if (name.Equals(typeof(PrinterAccessViolationException).ToString()))
            {
                // Both the disk-full message and the access-violation message insert the current
                // printer's DisplayName.
                msg = string.Format(ManageFilesViewLoc.NoPermission, model.CurrentPrinter.DisplayName);
            }

            // Every other case, including the default cannot-be-read text, is shown under the
            // CopyingFiles caption.
            userInteractionService.ShowErrorMessage(msg, ManageFilesViewLoc.CopyingFiles, MessageBoxButton.OK);
        }

        /// <summary>
        /// Copies the local file at file.FileName to destFilePath and returns that path, which the
        /// callers in this class ignore. File.Copy without overwrite throws IOException when
        /// destFilePath already exists, so the PC-side actions delete the destination first.
        /// </summary>
        private static string SaveFileFromLegacyPrinter(FileType file, string destFilePath)
        {
            File.Copy(file.FileName, destFilePath);
            return destFilePath;
        }
    }
}
