/*
 * Manages a Rhino label printer's stored label and template files through a legacy communication
 * library that is loaded on first use. Connect opens the printer and marks file management busy.
 * When a progress handler was supplied, it also uploads, copies each device file into a local
 * temporary folder, builds the file lists and reads the free space. PutFile and DeleteFile change
 * the device and the in-memory lists together, recording each change in RhinoFileChangesMonitor.
 * Disconnect downloads only when that monitor holds changes, then closes the library, clears
 * session state and deletes the temporary folder. One-off queries go through OpenCommLib.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common;
using DYMO.Prism.Common.Interfaces;
using DYMO.Printer.Communication.Base;
using DYMO.Printer.Communication.Base.Enums;
using TapeCutMode = DYMO.Printer.Communication.Base.Enums.TapeCutMode;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Printer.Communication.Base.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printers.Rhino6000ComConverters;
using DYMO.Common;

namespace DYMO.Rhino.Common.Printers.PrinterCommunication
{
    // Implements ILegacyPrinterComAdapter using strategy pattern
    public class RhinoPrinterCommStrategy : IPrinterCommunicationAdapter, ILegacyPrinterComAdapter
    {
        #region Variables

        /// <summary>
        /// Total device storage in bytes, used by UsedSpaceKB. Example: with 1048576 bytes free,
        /// (4207104 - 1048576) / 1024 = 3084 KB used, the fraction dropped by integer division.
        /// </summary>
        private const ulong PrinterCapacity = 4207104UL;
        private readonly string _comAssemblyName;
        private readonly string _printerName;

        /// <summary>
        /// Free bytes as of the last CheckSpace. It stays zero until then, so PutFile rejects any
        /// non-empty file before the first reading.
        /// </summary>
        private ulong _freeSpace;
        private RhinoComLibraryProgressChangedHandler _comProgressChangeHandler;
        private readonly RhinoFileChangesMonitor _changesMonitor;
        /// <summary>
        /// Time of the last successful battery read. MinValue means no read has succeeded yet,
        /// which forces the next read.
        /// </summary>
        private DateTimeOffset _updateBattery;
        /// <summary>
        /// Set when Connect opens the printer and cleared by Disconnect. It drives the FileManager
        /// busy status and suppresses battery polling.
        /// </summary>
        private bool _isManageFileOpened;

        #endregion
        #region Properties

        private ILegacyRhinoCommunication _commLibrary;

        /// <summary>
        /// The library is loaded only once, and only when an assembly name was given. Otherwise
        /// this returns null, which Connect and Disconnect check before doing anything.
        /// </summary>
        private ILegacyRhinoCommunication CommLibrary
        {
            get
            {
                if (_commLibrary == null && !string.IsNullOrEmpty(_comAssemblyName))
                {
                    _commLibrary = PrinterCommunicationLoader.LoadLibrary<ILegacyRhinoCommunication>(_comAssemblyName);
                }

                return _commLibrary;
            }
        }

        /// <summary>
        /// Calls Open with false on every access before returning the library, unlike Connect,
        /// which opens with true.
        /// </summary>
        private ILegacyRhinoCommunication OpenCommLib
        {
            get
            {
                CommLibrary.Open(_printerName, false);
                return CommLibrary;
            }
        }

        public LegacyPrinterLoadFileCompletedEvent LoadFileCompleted { get; private set; }
        public PrinterMemoryChangedEvent LegacyPrinterMemoryChanged { get; private set; }

        #endregion

        /// <summary>
        /// Battery percentage and level are get-only, so they stay at 100 and Full. ImageFiles
        /// starts empty, but TemplateFiles and JobFiles stay null until Connect or Refresh assigns
        /// them.
        /// </summary>
        public RhinoPrinterCommStrategy(string communicationAssemblyFileName, string printerName)
        {
            BatteryChargedPercentage = 100;
            BatteryChargedLevel = EBatteryChargedLevel.Full;

            _printerName = printerName;
            _comAssemblyName = communicationAssemblyFileName;
            ImageFiles = new List<FileType>();
            _changesMonitor = new RhinoFileChangesMonitor();
            // Field initializers run before this body, so the lazy event service is available
            // here. Fetching the status event now lets Disconnect publish even if Connect never
            // ran.
            PrinterStatusChangedEvent = EventAggregator.GetEvent<PrinterStatusChangedEvent>();
        }

        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private IDYMOEventService EventAggregator => _eventAggregator.Value;

        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private IDYMOLogging Logger => _logger.Value;

        /// <summary>
        /// The handler must be stored before the private Connect runs, because that method reads it
        /// to decide whether to subscribe and whether to load files. Disconnect nulls the handler
        /// and both events again.
        /// </summary>
        public void Connect(RhinoComLibraryProgressChangedHandler comProgressChangeHandler)
        {
            _comProgressChangeHandler = comProgressChangeHandler;
            LoadFileCompleted = EventAggregator.GetEvent<LegacyPrinterLoadFileCompletedEvent>();
            LegacyPrinterMemoryChanged = EventAggregator.GetEvent<PrinterMemoryChangedEvent>();
            Connect();
        }

        public bool IsSelectedPrinter { get; set; }

        public bool IsPrinterConnected { get; set; }

        public IList<FileType> TemplateFiles { get; private set; }

        public IList<FileType> JobFiles { get; private set; }

        public IList<FileType> ImageFiles { get; private set; }

        /// <summary>
        /// Returns a new fixed-size array on each call, so callers cannot add to it.
        /// </summary>
        public IList<string> SupportTemplateTypes => new [] { "Patch Panel" };

        /// <summary>
        /// Integer division truncates. For example, 1500 free bytes report as 1 KB.
        /// </summary>
        public ulong FreeSpaceKB { get { return _freeSpace / 1024ul; } }

        public ulong UsedSpaceKB { get { return (RhinoPrinterCommStrategy.PrinterCapacity - _freeSpace) / 1024ul; } }

        public DZConsumable InsertedCassette => null;

        public bool IsCassetteDetectionSupported => false;

        public int BatteryChargedPercentage { get; }

        public EBatteryStatus BatteryStatus { get { return _batteryStatus; } }

        public EChargingStatus ChargingStatus { get; private set; }

        public EExternalPowerSupplyStatus ExternalPowerStatus { get; private set; }

        public EBatteryChargedLevel BatteryChargedLevel { get; }

        public string LastPrinterException
        {
            get { return string.Empty; }
        }

        public PrinterMemoryChangedEvent PrinterMemoryChangedEvent => null;

        private PrinterStatusChangedEvent PrinterStatusChangedEvent { get; }

        /// <summary>
        /// Returns silently when no library is loaded, no printer name was given, or the flag
        /// already says connected.
        /// </summary>
        private void Connect()
        {
            if (CommLibrary == null || string.IsNullOrEmpty(_printerName) || IsPrinterConnected)
            {
                return;        // Cannot connect to printer.
            }

            // Pending changes are cleared so that a later Disconnect downloads only changes made
            // in this session.
            _changesMonitor.Clear();

            try
            {
                TemplateFiles = new List<FileType>();
                JobFiles = new List<FileType>();
                ImageFiles = new List<FileType>();

                CommLibrary.Open(_printerName, true);
                IsPrinterConnected = true;
                _isManageFileOpened = true;

                // Publishes Busy, because _isManageFileOpened was set just above.
                PrinterStatusChangedEvent.Publish(GetPrinterStatus());

                if (_comProgressChangeHandler != null)
                {
                    CommLibrary.ProgressChanged += _comProgressChangeHandler;
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening closes the library and rethrows as
                // PrinterCommunicationException, so the caller sees the connect error.
                CommLibrary.Close();
                throw new PrinterCommunicationException("Connect: ", ex);
            }

            // Device contents are transferred only when a handler was supplied. Without one, the
            // printer stays open with empty lists and no free-space reading.
            if (_comProgressChangeHandler != null)
            {
                try
                {
                    CommLibrary.Upload();
                    LoadFilesFromPrinter();
                    CheckSpace();
                }
                catch (Exception ex)
                {
                    // A failure during upload or loading disconnects and is only logged. Connect
                    // then returns normally with IsPrinterConnected false.
                    Disconnect();
                    Logger.Exception(ex);  // Store the exception but keep processing.
                }
            }
        }

        public void Disconnect()
        {
            if (CommLibrary == null)
            {
                return;
            }

            try
            {
                // Writes back to the device only when connected and the monitor recorded a put or
                // delete since Connect cleared it.
                if (IsPrinterConnected && _changesMonitor.HasChanges)
                {
                    CommLibrary.Download();
                    _changesMonitor.Clear();
                }

                CommLibrary.Close();
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
            finally
            {
                // The finally block runs even if Download or Close throws. It unsubscribes, nulls
                // both events, the handler and TemplateFiles, while JobFiles and ImageFiles keep
                // their contents. It then marks the printer disconnected, publishes Ready and
                // deletes the temporary folder recursively.
                CommLibrary.ProgressChanged -= _comProgressChangeHandler;
                LegacyPrinterMemoryChanged = null;
                LoadFileCompleted = null;
                _comProgressChangeHandler = null;
                TemplateFiles = null;
                IsPrinterConnected = false;
                _isManageFileOpened = false;

                PrinterStatusChangedEvent.Publish(GetPrinterStatus());
                Directory.Delete(RhinoLabelFileNameHelper.Instance.GetTempPath(), true);
            }
        }

        /// <summary>
        /// When connected, the lists are rebuilt from the device without calling Upload. Otherwise
        /// Connect is attempted, and because Disconnect nulls the handler, that later Connect opens
        /// without loading any files.
        /// </summary>
        public void Refresh()
        {
            //reset file list
            if (IsPrinterConnected)
            {
                TemplateFiles = new List<FileType>();
                JobFiles = new List<FileType>();
                ImageFiles = new List<FileType>();
                LoadFilesFromPrinter();
                CheckSpace();
                return;
            }

            Connect();
        }

        /// <summary>
        /// The device deletion happens first. List entries are matched by FileNameNoPath and only
        /// the first match is removed. Types other than Template and Label reach only the monitor.
        /// Every exception is logged and swallowed, so callers cannot detect a failure.
        /// </summary>
        public void DeleteFile(EPrinterFileType eType, string printerFileName)
        {
            try
            {
                CommLibrary.DeleteFile(printerFileName);

                if (eType == EPrinterFileType.Template)
                {
                    FileType deleteTemplate = TemplateFiles.FirstOrDefault(f => f.FileNameNoPath == printerFileName);

                    if (deleteTemplate != null)
                    {
                        TemplateFiles.Remove(deleteTemplate);
                    }
                }
                else if (eType == EPrinterFileType.Label)
                {
                    FileType deleteJob = JobFiles.FirstOrDefault(f => f.FileNameNoPath == printerFileName);

                    if (deleteJob != null)
                    {
                        JobFiles.Remove(deleteJob);
                    }
                }

                _changesMonitor.DeleteFile(eType, printerFileName);

                CheckSpace();

                // Listeners receive the affected file type so they can refresh the matching list.
                LegacyPrinterMemoryChanged.Publish(eType);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }

        public string GetFile(EPrinterFileType eType, string sourceFileName, string destinationFileFullPath)
        {
            try
            {
                // Any read failure is wrapped in PrinterCommunicationException. On success the
                // method returns the destination path it was given.
                CommLibrary.ReadFile(sourceFileName, destinationFileFullPath);
            }
            catch (Exception ex)
            {
                throw new PrinterCommunicationException("GetFile: ", ex);
            }

            return destinationFileFullPath;
        }

        public string PutFile(EPrinterFileType eType, string sourceFullPath, string printerFileName)
        {
            // Types other than Label and Template return the source path unchanged, without
            // writing anything.
            if (eType != EPrinterFileType.Label &&
                eType != EPrinterFileType.Template)
            {
                return sourceFullPath;
            }

            try
            {
                // The remaining file slots are checked before the size.
                if (CommLibrary.GetRemainingFileCount() <= 0)
                {
                    throw new FileCountLimitReachedException("RhinoPrinterCommStrategy.PutFile(): File count limit reached");
                }

                FileInfo file = new FileInfo(sourceFullPath);

                // Compares the file's byte length with the free bytes from the last CheckSpace,
                // not a fresh reading.
                if ((ulong) file.Length > _freeSpace)
                {
                    throw new OutOfDiskspaceException("RhinoPrinterCommStrategy.PutFile(): Out of Disk space");
                }
            
                CommLibrary.WriteFile(eType, sourceFullPath, printerFileName);
            }
            catch (FileManagementException ex)
            {
                // A FileManagementException is logged and rethrown to the caller, while any other
                // exception makes PutFile return an empty string.
                Logger.Exception(ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return string.Empty;
            }

            try
            {
                var fileName = Path.GetFileName(sourceFullPath);
                // The local copy is named after the source file, not printer file name. Any
                // existing copy is deleted first, because File.Copy without overwrite throws when
                // the target exists.
                var labelTemporaryPath = RhinoLabelFileNameHelper.Instance.GetLabelFilePath(fileName);

                try
                {
                    if (File.Exists(labelTemporaryPath))
                    {
                        File.Delete(labelTemporaryPath);
                    }

                    File.Copy(sourceFullPath, labelTemporaryPath);
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                    throw new PrinterCommunicationException("Copy file failed", ex);
                }

                // Add the file.
                if (eType == EPrinterFileType.Template)
                {
                    // An entry is added only when no entry has the same file name, so putting a
                    // file again refreshes the copy without duplicating the entry. Every type
                    // other than Template reaching this point is Label and goes to JobFiles.
                    if (TemplateFiles.All(f => f.FileName != Path.GetFileName(labelTemporaryPath)))
                    {
                        var fileType = new FileType(labelTemporaryPath) { DeviceType = EDeviceType.Rhino6000 };
                        TemplateFiles.Add(fileType);
                    }
                }
                else if (JobFiles.All(f => f.FileName != Path.GetFileName(labelTemporaryPath)))
                {
                    var fileType = new FileType(labelTemporaryPath) { DeviceType = EDeviceType.Rhino6000 };
                    JobFiles.Add(fileType);
                }

                // Recorded under the printer file name, so Disconnect knows a download is needed.
                _changesMonitor.PutFile(eType, printerFileName);
                CheckSpace();

                LegacyPrinterMemoryChanged.Publish(eType);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return string.Empty;
            }

            return sourceFullPath;
        }

        /// <summary>
        /// Appends to the current lists, so Connect and Refresh reset them first. The device
        /// listing is fetched outside the try, so a failure there propagates unwrapped. Each file
        /// is copied into the temporary folder under its title. Labels get the Rhino6000 device
        /// type, templates do not, and other types are copied but not listed.
        /// </summary>
        private void LoadFilesFromPrinter()
        {
            IEnumerable<DeviceFile> files = CommLibrary.GetFilenamesOnDevice();

            try
            {
                foreach (DeviceFile file in files)
                {
                    var path = RhinoLabelFileNameHelper.Instance.GetLabelFilePath(file.FileTitle);

                    _commLibrary.ReadFile(file.FileTitle, path);

                    if (file.FileType == EPrinterFileType.Label)
                    {
                        var fileType = new FileType(path) { DeviceType = EDeviceType.Rhino6000 };
                        JobFiles.Add(fileType);
                    }
                    else if (file.FileType == EPrinterFileType.Template)
                    {
                        TemplateFiles.Add(new FileType(path));
                    }
                }

                // Published only after every file has been read.
                LoadFileCompleted.Publish(true);
            }
            catch (Exception ex)
            {
                throw new PrinterCommunicationException("LoadFilesFromPrinter", ex);
            }
        }

        private void CheckSpace()
        {
            _freeSpace = CommLibrary.GetFreeDiskSpace();
        }

        public void GetVersions(out string osVersion, out string fwVersion, out string appVersion, out string mwVersion, out string overallVersion)
        {
            OpenCommLib.GetVersions(out osVersion, out fwVersion, out appVersion, out mwVersion, out overallVersion);
        }

        public List<PrinterStatusItem> GetPrinterStatus()
        {
            // Returns a single FileManager item, Busy while file management is open and Ready
            // otherwise.
            return new List<PrinterStatusItem> { new PrinterStatusItem(EPrintStatusItem.FileManager, _isManageFileOpened ? EBusyStatus.Busy: EBusyStatus.Ready) };
        }

        public List<PrinterStatusItem> GetFilteredPrinterErrorStatus()
        {
            var printerStatuses = new List<PrinterStatusItem>();

            // Low battery is reported only when external power is not supplied. The battery value
            // is whatever UpdateAllBatteryStatuses last stored.
            if (ExternalPowerStatus != EExternalPowerSupplyStatus.Supplied && _batteryStatus == EBatteryStatus.BatteryLow)
            {
                printerStatuses.Add(new PrinterStatusItem(EPrintStatusItem.Battery, EPowerStatus.BatteryLow));
            }

            if (_isManageFileOpened)
            {
                printerStatuses.Add(new PrinterStatusItem(EPrintStatusItem.FileManager, EBusyStatus.Busy));
            }

            return printerStatuses;
        }

        public string GetCurrentPrinterNameUIThread()
        {
            return "US-en";
        }

        public void ResumePrinting()
        {
            throw new NotImplementedException();
        }

        public void ClearErrors()
        {
        }

        public void FeedForward()
        {
        }

        public void CutLabel()
        {
        }

        public void SetCutterMode(TapeCutMode? mode)
        {
            OpenCommLib.SetCutterMode(mode);
        }

        public bool ApplyUpdate(string updateSourcePath)
        {
            try
            {
                CommLibrary.ApplyUpdate(updateSourcePath);
                return true;
            }
            catch
            {
                // Any exception is reported as false rather than thrown.
                return false;
            }
        }

        public bool ApplyUpdates(List<string> updateSourcePaths)
        {
            // All stops at the first false, so later paths are not applied. An empty list returns
            // true.
            return updateSourcePaths.All(ApplyUpdate);
        }

        public void Reboot()
        {
            OpenCommLib.Reboot();
        }

        public string GetDeviceID()
        {
            return OpenCommLib.GetDeviceId();
        }

        private EBatteryStatus _batteryStatus;

        /// <summary>
        /// Skipped while file management is open, and throttled to one device read per two minutes.
        /// </summary>
        private void UpdateAllBatteryStatuses()
        {
            if (_isManageFileOpened)
            {
                return;
            }

            var now = new DateTimeOffset(DateTime.UtcNow);

            // Example: if the last success was at minute 0, calls before minute 2 return here. A
            // failure at minute 3 moves the stamp to minute -2, so the next call reads again.
            if (_updateBattery != DateTimeOffset.MinValue && now - _updateBattery < TimeSpan.FromMinutes(2.0))
            {
                return;
            }

            // Set before reading, so a failed read leaves Unknown while the charging and
            // external-power values keep their previous values.
            _batteryStatus = EBatteryStatus.Unknown;
            
            try
            {
                _batteryStatus = OpenCommLib.GetBatteryStatus();
                ChargingStatus = OpenCommLib.GetChargingStatus();
                ExternalPowerStatus = OpenCommLib.GetExternalPowerStatus();

                _updateBattery = now;
            }
            catch (PrinterException ex)
            {
                Logger.Exception(ex);
                // Backdating by two minutes lets the next call retry at once. A stamp still at
                // MinValue already forces a retry, and exception types other than PrinterException
                // propagate to the caller.
                if (_updateBattery != DateTimeOffset.MinValue)
                {
                    _updateBattery = _updateBattery.AddMinutes(-2.0);
                }
            }
        }
    }
}
