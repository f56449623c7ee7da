/*
 * Copies template and image files from a connected printer's file system into a per-device folder
 * under LocalApplicationData\DYMO, and deletes local copies the printer no longer lists.
 * SycToPrinter runs on the caller's thread: it opens the printer once per name, reads the device
 * id and both library listings into fields, prepares the local folders and starts a
 * BackgroundWorker. The worker holds the named mutex DYMOIDMutex while it prunes stale files and
 * downloads missing ones, then publishes MutexReleasedEvent. _syncStarted and IsBusy stop a second
 * sync from starting while one runs, and the worker reads only the fields set before it started.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Printer.Communication.Base;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Printer.Communication.Base.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.HelperClasses
{
    public class SyncWithPrinter
    {
        /// <summary>
        /// Top-level template listing from the printer, filled by SycToPrinter before the worker
        /// starts and read on the worker thread.
        /// </summary>
        private List<FileType> _templateFiles;

        private List<FileType> _imageFiles;
        private string _deviceId = string.Empty;
        private string _templatePath = string.Empty;
        private string _imagePath = string.Empty;
        private string _tempPath = string.Empty;
        private string _imgTempPath = string.Empty;
        private string _printerNameWorkingOn = string.Empty;
        /// <summary>
        /// Full local paths in the Templates and Images folders, snapshotted at the start of each
        /// worker run and used by pruning and by the skip checks.
        /// </summary>
        private string[] _syncedTemplateList;
        private string[] _syncedImageList;
        /// <summary>
        /// Set just before RunWorkerAsync and cleared in RunWorkerCompleted, so SycToPrinter
        /// returns at once while a sync is pending or running.
        /// </summary>
        private bool _syncStarted;
        private BackgroundWorker _bgWorker;
        /// <summary>
        /// Only templates whose FileExtension exactly matches one of these five strings are
        /// downloaded, with case-sensitive matching; images are taken whatever their extension.
        /// </summary>
        private readonly string[] _extArray = new string[5]
        { ".PPTemplate", ".ATTemplate", ".MMTemplate", ".RTKTemplate", ".AFTemplate" };
        private IRhinoCommunication _commLibrary;

        /// <summary>
        /// Loads the library by name on first use and caches it, so open, listing, download and
        /// close all go through one instance.
        /// </summary>
        private IRhinoCommunication CommLibrary =>
            _commLibrary ?? (_commLibrary =
                PrinterCommunicationLoader
                    .LoadLibrary<IRhinoCommunication>("XTLCommunicationLibrary"));

        private MutexReleasedEvent MutexReleasedEvent { get; set; }

        /// <summary>
        /// Every failure before the worker starts ends the call quietly: Open or listing errors, or
        /// an unusable device id. isRobotoMain is passed to Open and also turns on the launcher
        /// check below.
        /// </summary>
        public void SycToPrinter(string printerName, bool isRobotoMain = false)
        {
            if (_syncStarted)
                return;
            if (_bgWorker != null && _bgWorker.IsBusy)
                return;
            bool launcherRunning = false;
            // Looks for a responding process whose name contains DYMOIDLauncher; if one exists and
            // both local folders already hold files, the sync is skipped further down.
            if (isRobotoMain)
            {
                Process process = Array.Find(Process.GetProcesses(),
                    (p => p.ProcessName.Contains("DYMOIDLauncher")));
                if (process != null && process.Responding)
                    launcherRunning = true;
            }

            bool failed = false;
            // The launcher opens the printer too (nothing else opens it there), but leaves it unlocked for the program it starts.
            if (_printerNameWorkingOn != printerName)
                try
                {
                    // On failure _printerNameWorkingOn keeps its old value, so the next call tries
                    // Open again.
                    CommLibrary.Open(printerName, isRobotoMain);
                    _printerNameWorkingOn = printerName;
                }
                catch
                {
                    return;
                }

            try
            {
                // Line feeds are removed before CheckTemplatePath uses the id as a folder name.
                _deviceId = CommLibrary.GetDeviceId();
                _deviceId = _deviceId.Replace("\n", "");
                _templatePath = CommLibrary.GetTemplateLibraryPath();
                _imagePath = CommLibrary.GetImageLibraryPath();
                // Only TopLevelFiles are kept, so files in subfolders of either printer library
                // are never synced or protected from pruning.
                var directory = CommLibrary.GetFiles(_templatePath);
                _templateFiles = directory.TopLevelFiles;
                directory = CommLibrary.GetFiles(_imagePath);
                _imageFiles = directory.TopLevelFiles;
            }
            catch
            {
                failed = true;
            }


            if (failed)
                return;
            try
            {
                // An id that resolves outside the DYMO folder throws InvalidDataException and
                // abandons the sync; other exceptions from CheckTemplatePath reach the caller.
                _tempPath = CheckTemplatePath();
            }
            catch (InvalidDataException)
            {
                return;
            }
            // The device folder becomes the base for both the Templates and Images subfolders.
            _imgTempPath = _tempPath;
            _tempPath = Path.Combine(_tempPath, "Templates");
            _imgTempPath = Path.Combine(_imgTempPath, "Images");
            if (!Directory.Exists(_tempPath))
                Directory.CreateDirectory(_tempPath);
            if (!Directory.Exists(_imgTempPath))
                Directory.CreateDirectory(_imgTempPath);
            if (launcherRunning && Directory.GetFiles(_tempPath).Length != 0 && Directory.GetFiles(_imgTempPath).Length != 0)
                return;
            // Created once and reused, so the two handlers are attached only once.
            if (_bgWorker == null)
            {
                _bgWorker = new BackgroundWorker();
                _bgWorker.DoWork += bgWorker_DoWork;
                _bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
            }

            // Checked again after the folder work; _syncStarted is set only once the run is
            // committed.
            if (_bgWorker.IsBusy)
                return;
            _syncStarted = true;
            _bgWorker.RunWorkerAsync(printerName);
        }

        /// <summary>
        /// The event service and logger are resolved lazily and may be null. Each use here is
        /// null-checked, and a null result is retried on the next access.
        /// </summary>
        private IDYMOEventService EventAggregator =>
            EventService ?? (EventService = TryResolveService<IDYMOEventService>());

        private IDYMOEventService EventService { get; set; }

        private IDYMOLogging Logger => logger ?? (logger = TryResolveService<IDYMOLogging>());

        private IDYMOLogging logger { get; set; }

        /// <summary>
        /// Returns null when the service locator throws InvalidOperationException; any other
        /// exception propagates.
        /// </summary>
        private static T TryResolveService<T>() where T : class
        {
            try
            {
                return ServiceLocator.Instance.CreateServiceFromInterface<T>().Value;
            }
            catch (InvalidOperationException)
            {
                return default;
            }
        }

        /// <summary>
        /// BackgroundWorker raises this after DoWork returns or throws, which lets SycToPrinter
        /// start a new sync.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) => _syncStarted = false;

        /// <summary>
        /// Runs on the worker thread. It waits for the mutex, snapshots the local folders, prunes,
        /// then downloads. The finally block always releases the mutex and publishes
        /// MutexReleasedEvent.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // With no library, the method returns before taking the mutex and publishes nothing.
            if (CommLibrary == null)
                return;
            using (Mutex dymoidMutex = new Mutex(false, "DYMOIDMutex"))
            {
                try
                {
                    // WaitOne has no timeout. An AbandonedMutexException still grants ownership,
                    // so it is only logged and the sync continues.
                    dymoidMutex.WaitOne();
                }
                catch (AbandonedMutexException ex)
                {
                    Logger?.Exception(ex);
                }
                try
                {
                    _syncedTemplateList = Directory.GetFiles(_tempPath);
                    _syncedImageList = Directory.GetFiles(_imgTempPath);
                    // Pruning uses the snapshots just taken, so it runs before any new file is
                    // written.
                    CheckFileMismatched();
                    foreach (FileType templateFile in _templateFiles)
                    {
                        if (_extArray.Contains(templateFile.FileExtension))
                            SyncFileToLocal(templateFile.FileNameNoPath);
                    }

                    foreach (FileType imageFile in _imageFiles)
                        SyncFileToLocalImage(imageFile.FileNameNoPath);
                }
                catch (AbandonedMutexException ex)
                {
                    Logger?.Exception(ex);
                    ex.Mutex?.ReleaseMutex();
                }
                catch (Exception ex)
                {
                    Logger?.Exception(ex);
                }
                finally
                {
                    // The event is fetched on each run and published on the worker thread, not the
                    // caller's.
                    dymoidMutex.ReleaseMutex();
                    if (EventAggregator != null)
                    {
                        MutexReleasedEvent = EventAggregator.GetEvent<MutexReleasedEvent>();
                        MutexReleasedEvent.Publish(true, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Skips a template that is listed in the snapshot, whose joined path would leave the
        /// Templates folder, or that already exists locally. A failed GetFile is retried once; a
        /// second failure goes to bgWorker_DoWork's catch, which ends the remaining downloads for
        /// that run.
        /// </summary>
        private void SyncFileToLocal(string fileName)
        {
            if (_syncedTemplateList != null && _syncedTemplateList.Length != 0 &&
                ((IEnumerable<string>)_syncedTemplateList).Contains(fileName))
                return;
            string localPath = _tempPath + GetPathSeparator(_tempPath) + fileName;
            // A listed name such as ..\x joins to a path that resolves to the device folder
            // itself, so it is skipped.
            if (!IsInsideFolder(_tempPath, localPath))
                return;
            if (File.Exists(localPath))
                return;
            string printerPath = _templatePath + GetPathSeparator(_templatePath) + fileName;
            try
            {
                CommLibrary.GetFile(printerPath, localPath);
            }
            catch
            {
                CommLibrary.GetFile(printerPath, localPath);
            }
        }

        /// <summary>
        /// Same steps as SyncFileToLocal, using the Images folder and the printer's image library.
        /// </summary>
        private void SyncFileToLocalImage(string fileName)
        {
            if (_syncedImageList != null && _syncedImageList.Length != 0 &&
                ((IEnumerable<string>)_syncedImageList).Contains(fileName))
                return;
            string localPath = _imgTempPath + GetPathSeparator(_imgTempPath) + fileName;
            if (!IsInsideFolder(_imgTempPath, localPath))
                return;
            if (File.Exists(localPath))
                return;
            string printerPath = _imagePath + GetPathSeparator(_imagePath) + fileName;
            try
            {
                CommLibrary.GetFile(printerPath, localPath);
            }
            catch
            {
                CommLibrary.GetFile(printerPath, localPath);
            }
        }

        /// <summary>
        /// Deletes each snapshot file whose name is not among the printer's FileName values,
        /// matching names exactly and case-sensitively. A null or empty snapshot skips that half.
        /// </summary>
        private void CheckFileMismatched()
        {
            var templateNames = _templateFiles.Select(f => f.FileName).ToList();
            if (_syncedTemplateList != null && _syncedTemplateList.Length != 0)
            {
                foreach (string syncedFile in _syncedTemplateList)
                {
                    string fileName = Path.GetFileName(syncedFile);
                    if (!templateNames.Contains(fileName) && File.Exists(syncedFile))
                        File.Delete(syncedFile);
                }
            }

            List<string> imageNames = _imageFiles.Select(f => f.FileName).ToList();
            if (_syncedImageList == null || _syncedImageList.Length == 0)
                return;
            foreach (string syncedFile in _syncedImageList)
            {
                string fileName = Path.GetFileName(syncedFile);
                if (!imageNames.Contains(fileName) && File.Exists(syncedFile))
                    File.Delete(syncedFile);
            }
        }

        /// <summary>
        /// Normalises both paths and ends the folder with one separator so a sibling with a shared
        /// prefix fails. Folder C:\D\T gives root C:\D\T\, so C:\D\T2\f is rejected, and so is
        /// C:\D\T itself. Case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns backslash when the path contains one, otherwise forward slash; /templates gives
        /// / and C:\x gives \.
        /// </summary>
        private string GetPathSeparator(string path)
        {
            string pathSeparator = "\\";
            if (!path.Contains(pathSeparator))
                pathSeparator = "/";
            return pathSeparator;
        }

        /// <summary>
        /// Clears the remembered name so the next SycToPrinter reopens the printer. Reading
        /// CommLibrary here loads the library if it was never loaded.
        /// </summary>
        public void CloseCummunicationLibrary()
        {
            _printerNameWorkingOn = string.Empty;
            CommLibrary?.Close();
        }

        /// <summary>
        /// For legacy printers this only reads the device id, ensures the device folder exists and
        /// reads BatteryStatus, discarding the value. No files are copied and every exception is
        /// swallowed. It overwrites _deviceId and _tempPath, which SycToPrinter sets again on its
        /// next run.
        /// </summary>
        public void SycToLegacyPrinter(IPrinterCommunication comm)
        {
            try
            {
                _deviceId = comm.CommunicationLibrary.GetDeviceID();
                _tempPath = CheckTemplatePath();
                if (!Directory.Exists(_tempPath))
                    Directory.CreateDirectory(_tempPath);
                _ = comm.CommunicationLibrary.BatteryStatus;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds LocalApplicationData\DYMO\&lt;device id&gt; and creates it if missing. An id that
        /// resolves elsewhere, such as one containing .. or a rooted path, throws
        /// InvalidDataException before any folder is created.
        /// </summary>
        private string CheckTemplatePath()
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string basePath = Path.Combine(appDataPath, "DYMO");
            string devicePath = Path.Combine(basePath, _deviceId);
            if (!IsInsideFolder(basePath, devicePath))
                throw new InvalidDataException("Device id does not name a folder below the device base folder.");
            if (!Directory.Exists(devicePath))
                Directory.CreateDirectory(devicePath);
            return devicePath;
        }
    }
}
