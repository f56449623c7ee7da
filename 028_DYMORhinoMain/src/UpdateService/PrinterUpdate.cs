/*
 * Installs a downloaded printer firmware package. ApplyUpdate starts a BackgroundWorker and then
 * blocks in a modal progress dialog. Meanwhile bw_DoWork extracts the zip at DownloadPath into a
 * folder beside it, sends each extracted file to the printer through its communication library,
 * and reboots the printer. bw_RunWorkerCompleted closes the progress window and shows a success or
 * failure dialog. The worker and the completion handler share _completedSuccessfully, which only
 * the final step of bw_DoWork sets, and _updateVm, into which the worker writes its progress text.
 */
using System.ComponentModel;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.ViewModels;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Xml;
using LocalizationResources = DYMO.Rhino.Main.Resources.LocalizationResources;

namespace DYMO.Rhino.Main.UpdateService
{
    public class PrinterUpdate : Update
    {
        /// <summary>
        /// Device id this package targets, taken from the printer element's device_id attribute by
        /// UpdateService and matched there against the printer's device version.
        /// </summary>
        public int DeviceVersion { get; private set; }
        /// <summary>
        /// Printer to flash; UpdateService assigns it only after the user accepts, and ApplyUpdate
        /// reads its name, so it must be set before ApplyUpdate runs.
        /// </summary>
        public IGenericPrinter<DYMO.DLS.Runtime.IConsumable> Printer { get; set; }

        [AllowNull]
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();

        [AllowNull]
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();

        private BackgroundWorker _backgroundWorker;
        private PrinterUpdateViewModel _updateVm;
        /// <summary>
        /// Set true only after the reboot at the end of bw_DoWork; every early return leaves it
        /// false, and the completion handler then reports failure.
        /// </summary>
        private bool _completedSuccessfully;

        public PrinterUpdate(XmlNode node, int deviceVersion) : base(node)
        {
            this.DeviceVersion = deviceVersion;
        }

        private IRhinoUserInteractionService UserInteractionService { get => _interactionService.Value; }
        private IDYMOLogging Logger { get => _logger.Value; }

        /// <summary>
        /// Only requests a stop; bw_DoWork notices it at its next cancellation check, so a file
        /// transfer already under way runs to its end first.
        /// </summary>
        public void Cancel()
        {
            _backgroundWorker.CancelAsync();
        }

        /// <summary>
        /// The worker starts before the dialog is shown, so the work runs while the modal window
        /// blocks this call; bw_RunWorkerCompleted closes that window.
        /// </summary>
        public override void ApplyUpdate()
        {
            Logger.Info("Initializing background thread for printer update");

            _completedSuccessfully = false;
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += bw_DoWork;
            _backgroundWorker.RunWorkerCompleted += bw_RunWorkerCompleted;
            _backgroundWorker.WorkerSupportsCancellation = true;

            Logger.Info("Creating printer update view model");
            _updateVm = new PrinterUpdateViewModel(this);

            Logger.Info("Starting background thread");
            // The printer name becomes e.Argument, which bw_DoWork uses only in its log lines.
            _backgroundWorker.RunWorkerAsync(this.Printer.PrinterName);

            UserInteractionService.ShowDialogWindow(_updateVm, double.NaN, double.NaN, false, _updateVm.CancelCommand);
        }

        /// <summary>
        /// Runs once the worker ends. A cancelled run returns at once, leaving the progress window
        /// open and showing no result dialog. An error or a disconnected printer turns the result
        /// into failure even if the worker had set success.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                this._completedSuccessfully = false;
                return;
            }

            if (e.Error != null)
            {
                Logger.Exception(e.Error);
                this._completedSuccessfully = false;
            }

            if (!this.Printer.IsConnected)
            {
                _completedSuccessfully = false;
            }

            // The progress window is found among the open windows by a Title equal to the view
            // model's Title; if none matches, nothing is closed.
            Window printerUpdateWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.Title == this._updateVm.Title);
            printerUpdateWindow?.Close();

            if (this._completedSuccessfully)
            {
               // On success the main window's view model, when there is one, stops offering an
               // update for this printer.
               MainWindowViewModel? viewModel = ((Application.Current.MainWindow?.DataContext) as MainWindowViewModel);
               viewModel?.MarkUpdateAsNotAvailable(this.Printer);

                SuccessfulUpdateViewModel vm = new SuccessfulUpdateViewModel(false);
                UserInteractionService.ShowDialogWindow(vm, double.NaN, double.NaN, false);
            }
            else
            {
                UnsuccessfulUpdateViewModel vm = new UnsuccessfulUpdateViewModel(false);
                UserInteractionService.ShowDialogWindow(vm, double.NaN, double.NaN, false);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Cancellation is checked at the start, after extraction,
        /// before each file and after the loop. A printer that is not IPrinterCommunication, or
        /// that is not connected, ends the work without setting success.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            if (!(this.Printer is IPrinterCommunication))
            {
                return;
            }

            IPrinterCommunication printer = (IPrinterCommunication)this.Printer;

            // unzip updates package
            Logger.Info($"Beginning update of printer {e.Argument}");

            this._updateVm.DetailedProgressMessage = LocalizationResources.UpdateLoc.UnzipMesssage;

            // The extraction folder sits next to the package and is named after it; for example,
            // ...\Updates\pkg.zip extracts into ...\Updates\pkg.
            string unzipPath = Path.GetFileNameWithoutExtension(this.DownloadPath);
            unzipPath = Path.Combine(Path.GetDirectoryName(this.DownloadPath)!, unzipPath);

            // A folder left from an earlier run is removed first, because ExtractToDirectory
            // throws when a target file already exists.
            if (Directory.Exists(unzipPath))
            {
                Logger.Info($"Deleting extract folder: {unzipPath}");
                Directory.Delete(unzipPath, true);
            }

            Logger.Info($"Begin printer update package unzip");
            using (ZipArchive archive = ZipFile.OpenRead(this.DownloadPath))
            {
                archive.ExtractToDirectory(unzipPath);
            }
            Logger.Info($"Printer update package successfully unzipped");

            if (_backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // connect to printer
            if (printer.IsRequiredToLock)
            {
                ((ILegacyPrinterComAdapter)printer.CommunicationLibrary).Connect(null);
            }

            // Whether or not Connect was called, the adapter must report a connection before any
            // file is sent.
            if (!((ILegacyPrinterComAdapter)printer.CommunicationLibrary).IsPrinterConnected)
            {
                return;
            }

            // transfer files
            Logger.Info("Begin printer update file transfers");
            this._updateVm.DetailedProgressMessage = LocalizationResources.UpdateLoc.TransferringFiles;
            DirectoryInfo d = new DirectoryInfo(unzipPath);

            // GetFiles lists only the folder's top-level files, in no guaranteed order, and each
            // file is sent with one ApplyUpdate call.
            FileInfo[] Files = d.GetFiles();

            // Starts false, so an empty extraction folder means no reboot and a failure result.
            // Because the first failed transfer breaks out of the loop, the flag ends true only if
            // every file transferred.
            bool success = false;
            // begin transfers
            for (int i = 0; i < Files.Length; i++)
            {
                if (_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // check if printer disconnected
                if (!((ILegacyPrinterComAdapter)printer.CommunicationLibrary).IsPrinterConnected)
                {
                    return;
                }

                Logger.Info($"Transferring file {Files[i].Name}");
                // The progress text uses a 1-based index; for example, the first of 3 files is
                // formatted with 1 and 3.
                this._updateVm.DetailedProgressMessage = string.Format(LocalizationResources.UpdateLoc.InstallingFiles, i + 1, Files.Length);
                // begin transfer
                if (!printer.CommunicationLibrary.ApplyUpdate(Files[i].FullName))
                {
                    success = false;
                    Logger.Info($"File {Files[i].Name} was not successfully transferred");
                    break;
                }
                
              Logger.Info($"File {Files[i].Name} successfully transferred");
                    success = true;
      
            }
            Logger.Info("End printer update file transfers");
            if (_backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // reset printer
            if (!((ILegacyPrinterComAdapter)printer.CommunicationLibrary).IsPrinterConnected || !success)
            {
                Logger.Info("Update was unsuccessful");
                return;
            }

            // Reached only when every file transferred and the printer is still connected.
            Logger.Info($"Rebooting {e.Argument}");
            printer.CommunicationLibrary.Reboot();
            Logger.Info("Reboot successful");

            _completedSuccessfully = true;

            Logger.Info("End printer update");
        }




    }
}
