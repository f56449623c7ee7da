/*
 * Checks a server XML feed for desktop software, label template and printer firmware updates, and
 * drives the download and install. GetUpdateXml fetches the feed for the current UI language.
 * GetUpdateList turns a failed or empty fetch into a null list, showing an error on non-silent
 * checks, and ParseUpdateXml builds DesktopUpdate or PrinterUpdate objects from the feed. A chosen
 * update downloads on a background task while a modal progress dialog is open, and its ApplyUpdate
 * runs on the UI dispatcher once the download succeeds. _currentUpdate and _downloadVm carry the
 * update and the dialog between the UI thread and that task.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.CrossPlatform.Services.ServiceImplementations.ResourceService;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.ViewModels;
using System.Windows.Threading;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using DYMO.Rhino.Common.Misc;
using LocalizationResources = DYMO.Rhino.Main.Resources.LocalizationResources;

namespace DYMO.Rhino.Main.UpdateService
{
    /// <summary>
    /// Exported as the IUpdateService implementation. Because the constructor subscribes to
    /// PrinterConnectedEvent, creating an instance also starts automatic printer checks.
    /// </summary>
    [DYMOServiceExport(typeof(IUpdateService))]
    public class UpdateService : IUpdateService
    {
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IHttpService> _httpService = ServiceLocator.Instance.CreateServiceFromInterface<IHttpService>();
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        private const string SERVER_PATH = "/dymo/Software/DYMO ID/swupdate/";
        /// <summary>
        /// {0} is filled with the UI culture's IETF tag; for example, en-US gives
        /// DZUpdate.en-US.xml.
        /// </summary>
        private const string UPDATE_XML_NAME = "DZUpdate.{0}.xml";
        private const string DESKTOP_SW_XPATH = "/dz_updates/desktop_sw_update";
        private const string PRINTER_FW_XPATH = "/dz_updates/printer_updates/printer";
        /// <summary>
        /// Relative to the roaming application data folder; DownloadAndInstallUpdate combines the
        /// two.
        /// </summary>
        private const string DOWNLOAD_PATH = @"DYMO\XTL\Downloads\Updates";

        private IRhinoUserInteractionService InteractionService => _interactionService.Value;
        private IDYMOLogging LoggingService => _logger.Value;
        private IPrinterService PrinterService => _printerService.Value;
        private IDYMOEventService EventAggregator => _eventAggregator.Value;
        private IHttpService HttpService => _httpService.Value;
        private IApplicationSettings AppSettingsService => _applicationSettings.Value;

        /// <summary>
        /// Update being downloaded; the download task applies this field, not its own arguments,
        /// once the file is saved.
        /// </summary>
        private Update _currentUpdate;
        /// <summary>
        /// Non-null only while the download dialog is open. Progress reports, and the task's close
        /// call, do nothing while it is null.
        /// </summary>
        private DownloadViewModel _downloadVm;
        /// <summary>
        /// Token returned by the PrinterConnectedEvent subscription made in the constructor.
        /// </summary>
        private object _printerConnectedEventTicket;

        public UpdateService()
        {
            _printerConnectedEventTicket = EventAggregator.GetEvent<PrinterConnectedEvent>().Subscribe(HandlePrinterConnectedSelected);
        }

        /// <summary>
        /// Returns whether a newer desktop version exists. If a previous run started an installer
        /// (UPDATE_INITIATED), this run verifies it instead: the running assembly version is
        /// compared with the stored target, a success or retry dialog is shown, and the settings
        /// are reset. On failure the check repeats, non-silent when the retry dialog returned true,
        /// and it recurses only one level because UPDATE_INITIATED is cleared first.
        /// </summary>
        public bool CheckForSoftwareUpdates(bool silent)
        {
            bool updateAvailable = false;
            Version version = Assembly.GetExecutingAssembly().GetName().Version;

            // begin update application validation post update
            if (AppSettingsService.GetValue<bool>(SettingsKeys.UPDATE_INITIATED))
            {
                // check versions
                if (version.ToString().Equals(
                    AppSettingsService.GetValue<string>(SettingsKeys.UPDATE_TARGET_VERSION)))
                {
                    // show success message
                    SuccessfulUpdateViewModel vm = new SuccessfulUpdateViewModel(true);
                    InteractionService.ShowDialogWindow(vm, double.NaN, double.NaN, false);

                    // clear update setting keys
                    AppSettingsService.SetValue(SettingsKeys.UPDATE_INITIATED, false);
                    AppSettingsService.SetValue(SettingsKeys.UPDATE_TARGET_VERSION, version.ToString());
                }
                else
                {
                    // show try again message
                    UnsuccessfulUpdateViewModel vm = new UnsuccessfulUpdateViewModel(true);
                    bool? res = InteractionService.ShowDialogWindow(vm, double.NaN, double.NaN, false);

                    // clear update setting keys
                    AppSettingsService.SetValue(SettingsKeys.UPDATE_INITIATED, false);
                    AppSettingsService.SetValue(SettingsKeys.UPDATE_TARGET_VERSION, version.ToString());

                    updateAvailable = this.CheckForSoftwareUpdates(!res.GetValueOrDefault());
                }

                // update left menu view
                EventAggregator.GetEvent<UpdatesChangedEvent>().Publish();

                return updateAvailable;
            }

            // save application version to applicationsettings
            AppSettingsService.SetValue(SettingsKeys.UPDATE_TARGET_VERSION, version.ToString());

            // get update list
            List<DesktopUpdate> updateList = this.GetUpdateList<DesktopUpdate>(silent);

            if (updateList != null)
            {
                Update update = updateList.FirstOrDefault();

                this.LoggingService.Info("The current assembly version is " + Assembly.GetExecutingAssembly().GetName().Version);

                if (update != null && version < update.Version)
                {
                    updateAvailable = true;

                    UpdateAvailableViewModel vm = new UpdateAvailableViewModel(update);

                    // Silent checks only report availability; the dialog and the download happen
                    // only on non-silent ones.
                    if (!silent)
                    {
                        if (this.InteractionService.ShowDialogWindow(vm, double.NaN, double.NaN, false) == true)
                        {
                            this.DownloadAndInstallUpdate(update);
                        }
                    }
                }
                else if (!silent)
                {
                    this.InteractionService.ShowDialogWindow(new SuccessfulUpdateViewModel(), double.NaN, double.NaN, false);
                }
            }

            return updateAvailable;
        }

        public Version GetAvailableTemplateVersion(string labelTypeName)
        {
            XmlDocument doc;

            try
            {
                doc = this.GetUpdateXml();
            }
            catch
            {
                return null;
            }

            Version result = null;

            if (string.IsNullOrEmpty(doc.OuterXml))
            {
                result = new Version("0.0.0.0");
            }
            else
            {
                XmlNode node = doc.SelectSingleNode(DESKTOP_SW_XPATH);
                string attributeName = GetAttributeNameForLabelType(labelTypeName);

                if (node != null && !string.IsNullOrEmpty(attributeName))
                {
                    XmlAttribute v = node.Attributes[attributeName];

                    if (v != null)
                    {
                        result = new Version(v.Value);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Offers a firmware update for a selected, connected printer; printers that are not
        /// IPrinterCommunication, or that need locking, get false at once. A pending desktop update
        /// takes precedence: the user is asked about it, and false is returned without checking
        /// firmware. The result says whether an update was offered, not whether it was installed.
        /// </summary>
        public bool CheckForPrinterUpdate(IGenericPrinter<IConsumable> printer)
        {
            IPrinterCommunication? id = (printer as IPrinterCommunication);
            if (id == null || id.IsRequiredToLock)
            {
                return false;
            }

            bool updateAvailable = false;

            if (((ILegacyPrinterComAdapter)id.CommunicationLibrary).IsSelectedPrinter && printer.IsConnected)
            {
                if (this.CheckForSoftwareUpdates(true))
                {
                    var res = this.InteractionService.ShowInfoMessage(
                        LocalizationResources.UpdateLoc.UpdateWELLADEX,
                        LocalizationResources.UpdateLoc.LabelMakerUpdate,
                        MessageBoxButton.YesNo);
                    if (res == MessageBoxResult.Yes)
                    {
                        CheckForSoftwareUpdates(false);
                    }
                    return false;
                }

                int deviceVersion = this.PrinterService.GetDeviceVersion(printer);

                List<PrinterUpdate> updateList = this.GetUpdateList<PrinterUpdate>(true);
                if (updateList != null)
                {
                   
                    PrinterUpdate update = updateList.Cast<PrinterUpdate>().Where(update => update.DeviceVersion == deviceVersion).FirstOrDefault();

                    // get the printer that is connected
                    Version installedVer = this.PrinterService.GetPrinterVersion(printer, true);

                    // check version against update version
                    if (update != null && update.Version != null)
                    {
                        string av = update.Version.ToString();
                        LoggingService.Info($"Printer version: {installedVer}, Update version{av}");
                    }

                    // An installed major version of 0 suppresses the offer; for example, installed
                    // 1.2 against feed 1.3 is offered, while installed 0.9 is not.
                    if (update != null && installedVer.Major != 0 && installedVer < update.Version)
                    {
                        updateAvailable = true;

                        UpdateAvailableViewModel vm = new UpdateAvailableViewModel(update)
                        {
                            ShowPrinterMessage = true
                        };

                        if (this.InteractionService.ShowDialogWindow(vm, double.NaN, double.NaN, false) == true)
                        {
                            // The printer is attached only after the user accepts, because
                            // PrinterUpdate.ApplyUpdate reads it once the download finishes.
                            update.Printer = printer;
                            this.DownloadAndInstallUpdate(update);
                        }
                    }
                }
            }
            else
            {
                this.InteractionService.ShowWarnMessage(
                    string.Format(LocalizationResources.UpdateLoc.ConnectSelectPrinter, printer.PrinterName),
                    LocalizationResources.UpdateLoc.PrinterSWUpdate,
                    MessageBoxButton.OK);
            }

            return updateAvailable;
        }

        /// <summary>
        /// Returns the feed version for the printer's device id, or 0.0 when the feed is
        /// unavailable or has no matching entry; a matching entry without a version element gives
        /// null.
        /// </summary>
        public Version? GetAvailablePrinterVersion(IGenericPrinter<IConsumable> printer)
        {
            int deviceVersion = this.PrinterService.GetDeviceVersion(printer);

            List<PrinterUpdate> updateList = this.GetUpdateList<PrinterUpdate>(true);
            PrinterUpdate? update = updateList?.FirstOrDefault(update => update.DeviceVersion == deviceVersion);

            return update == null ? new Version("0.0") : update.Version;
        }

        /// <summary>
        /// Handler for the constructor's subscription; a check runs only when the printer is the
        /// current one, compared by reference, and is connected.
        /// </summary>
        private void HandlePrinterConnectedSelected(IGenericPrinter<IConsumable> printer)
        {
            if (ReferenceEquals(this.PrinterService.CurrentPrinter, printer) && printer.IsConnected)
            {
                this.CheckForPrinterUpdate(printer);
            }
        }

        /// <summary>
        /// Builds the feed URL from the configured server, the fixed path and the UI language, then
        /// loads it with DTD processing prohibited. When the HTTP service reports the URL
        /// unavailable, an empty document comes back, and callers read its empty OuterXml as no
        /// feed; load errors propagate as exceptions.
        /// </summary>
        private XmlDocument GetUpdateXml()
        {
            string updateXmlURL = GetServerURL() + SERVER_PATH +
                string.Format(UPDATE_XML_NAME, Thread.CurrentThread.CurrentUICulture.IetfLanguageTag);

            XmlDocument doc = new XmlDocument();

            if (this.HttpService.IsResourceAvailable(updateXmlURL))
            {
                using (XmlTextReader xtr = new XmlTextReader(updateXmlURL) { DtdProcessing = DtdProcessing.Prohibit })
                {
                    doc.Load(xtr);
                }
            }

            return doc;
        }

        /// <summary>
        /// Returns null when the fetch throws or gives an empty document, showing an error first on
        /// non-silent checks; otherwise returns the parsed list, which may be empty. Exceptions
        /// thrown while parsing are not caught here.
        /// </summary>
        [return: MaybeNull]
        private List<T> GetUpdateList<T>(bool silent) where T : Update
        {
            XmlDocument doc;

            try
            {
                doc = this.GetUpdateXml();
            }
            catch (Exception ex)
            {
                LoggingService.Exception(ex);
                ShowCheckUpdateError(silent);
                return null;
            }

            if (string.IsNullOrEmpty(doc.OuterXml))
            {
                ShowCheckUpdateError(silent);
                return null;
            }

            return this.ParseUpdateXml<T>(doc);
        }

        /// <summary>A check the user asked for tells when the update server could not be read.</summary>
        private void ShowCheckUpdateError(bool silent)
        {
            if (!silent)
            {
                this.InteractionService.ShowErrorMessage(UpdateLoc.CheckUpdateError, MainWindowLoc.NoUpdate, MessageBoxButton.OK);
            }
        }

        private string GetServerURL()
        {
            return AppSettingsService.GetValue<string>(SettingsKeys.UPDATE_SERVER_URL);
        }

        /// <summary>
        /// Chooses the XPath by the requested type, so the `as T` casts always match; any other T
        /// yields an empty list. For printers, device_id must be present and an integer, or the
        /// attribute lookup or Int32.Parse throws to the caller.
        /// </summary>
        private List<T> ParseUpdateXml<T>(XmlDocument doc) where T : Update
        {
            List<T> updateList = new List<T>();

            if (typeof(DesktopUpdate) == typeof(T))
            {
                XmlNodeList nodeList = doc.SelectNodes(DESKTOP_SW_XPATH);

                foreach (XmlNode node in nodeList)
                {
                    updateList.Add(new DesktopUpdate(node) as T);
                }
            }
            else if (typeof(PrinterUpdate) == typeof(T))
            {
                XmlNodeList nodeList = doc.SelectNodes(PRINTER_FW_XPATH);

                foreach (XmlNode node in nodeList)
                {
                    int deviceVersion = Int32.Parse(node.Attributes["device_id"].Value);
                    updateList.Add(new PrinterUpdate(node, deviceVersion) as T);
                }
            }

            return updateList;
        }


        /// <summary>
        /// Saves the file in the roaming application data folder under DOWNLOAD_PATH, named by the
        /// URL's last segment. The download runs on the thread pool while the modal dialog blocks
        /// here. The dialog closes either when the task's finally block closes it or when the user
        /// closes it; then _downloadVm is cleared and the token cancelled, which stops an
        /// unfinished download.
        /// </summary>
        private void DownloadAndInstallUpdate(Update update)
        {
            string downloadPath = Path.Combine(
              Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
              DOWNLOAD_PATH);

            update.DownloadPath = Path.Combine(downloadPath, Path.GetFileName(update.DownloadURL));

            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }

            _currentUpdate = update;
            _downloadVm = new DownloadViewModel(update);

            using CancellationTokenSource cts = new();
            CancellationToken ct = cts.Token;

            // Progress<T> posts OnDownloadProgress to the synchronization context captured here,
            // so updates reach the dialog on this thread.
            var progress = new Progress<DownloadProgressInfo>(OnDownloadProgress);

            // fire-and-forget download on a background thread - keep dialog open
            _ = Task.Run(() => ExecuteDownloadAsync(update.DownloadURL, update.DownloadPath, progress, ct));

            this.InteractionService.ShowDialogWindow(_downloadVm, double.NaN, double.NaN, false);
            _downloadVm = null;

            cts.Cancel();
        }
        /// <summary>
        /// Downloads with a 30-second stall timeout and a 3-second progress interval. A
        /// cancellation not requested through ct is reported as a download error, as is any other
        /// exception; one requested through ct, after the dialog closed, is silent. The dialog is
        /// closed in every case.
        /// </summary>
        private async Task ExecuteDownloadAsync(
            string url,
            string path,
            IProgress<DownloadProgressInfo> progress,
            CancellationToken ct)
        {
            bool succeeded = false;

            try
            {
                await HttpService.DownloadFileAsync(
                    url,
                    path,
                    progress,
                    stallTimeout: TimeSpan.FromSeconds(30),
                    progressInterval: TimeSpan.FromSeconds(3),
                    cancellationToken: ct);
                succeeded = true;
            }
            catch (OperationCanceledException) when (!ct.IsCancellationRequested)
            {
                Application.Current.Dispatcher.Invoke(() =>
                    this.InteractionService.ShowErrorMessage(
                        LocalizationResources.UpdateLoc.DownloadErrorMsg,
                        LocalizationResources.UpdateLoc.DownloadErrorTitle,
                        MessageBoxButton.OK));
            }
            catch(OperationCanceledException)
            {

            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(() =>
                    this.InteractionService.ShowErrorMessage(
                        LocalizationResources.UpdateLoc.DownloadErrorMsg,
                        LocalizationResources.UpdateLoc.DownloadErrorTitle,
                        MessageBoxButton.OK));
            }
            finally
            {
                Application.Current.Dispatcher.Invoke(() => _downloadVm?.Close());
            }

            if (succeeded)
            {
                // Runs only after a completed download, on the dispatcher, after the download
                // dialog has been told to close, so a PrinterUpdate's own dialog opens in its
                // place.
                Application.Current.Dispatcher.Invoke(() => _currentUpdate.ApplyUpdate());
            }
        }




        /// <summary>
        /// Maps a label type name to its feed attribute; for example, "Safety" maps to RightToKnow.
        /// Unknown names give null, and GetAvailableTemplateVersion then returns null.
        /// </summary>
        private string? GetAttributeNameForLabelType(string labelType)
        {
            string? attributeName;

            switch (labelType)
            {
                case "Patch Panel":
                    attributeName = "PatchPanel";
                    break;
                case "Asset Tracking":
                    attributeName = "AssetTracking";
                    break;
                case "Materials Management":
                    attributeName = "MaterialsManagement";
                    break;
                case "Safety":
                    attributeName = "RightToKnow";
                    break;
                case "Arc Flash":
                    attributeName = "ArcFlash";
                    break;
                default:
                    attributeName = null;
                    break;
            }

            return attributeName;
        }

        /// <summary>
        /// Runs for each progress report and ignores reports that arrive after the dialog closed.
        /// The fraction is shown only when the total size is known. Time remaining is elapsed /
        /// fraction minus elapsed, in whole seconds: for example, 30 s elapsed at 0.25 gives 120 −
        /// 30 = 90 s, formatted with Minutes as 1 and 30.
        /// </summary>
        private void OnDownloadProgress(DownloadProgressInfo downloadProgressInfo)
        {
            if (_downloadVm == null)
            {
                return;
            }

            if(downloadProgressInfo.TotalBytes > 0L)
            {
                _downloadVm.DownloadProgress = downloadProgressInfo.Fraction;
            }

            // With a zero fraction the estimate would divide by zero, so none is made until some
            // progress is reported.
            if (!(downloadProgressInfo.Fraction > 0.0))
            {
                return;
            }

            TimeSpan timeRemaining = TimeSpan.FromSeconds(
                (long)((int)(downloadProgressInfo.Elapsed.TotalSeconds / downloadProgressInfo.Fraction) - (int)downloadProgressInfo.Elapsed.TotalSeconds));

            // The largest non-zero unit picks the format: hours with minutes, minutes with
            // seconds, or seconds alone.
            if (timeRemaining.Hours > 0)
            {
                _downloadVm.TimeRemaining = string.Format(LocalizationResources.UpdateLoc.HoursMinutes, timeRemaining.Hours, timeRemaining.Minutes);
            }
            else if (timeRemaining.Minutes > 0)
            {
                _downloadVm.TimeRemaining = string.Format(LocalizationResources.UpdateLoc.Minutes, timeRemaining.Minutes, timeRemaining.Seconds);
            }
            else
            {
                _downloadVm.TimeRemaining = string.Format(LocalizationResources.UpdateLoc.Seconds, timeRemaining.Seconds);
            }
        }
    }
}
