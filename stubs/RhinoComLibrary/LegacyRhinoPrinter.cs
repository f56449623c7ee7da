// Stand-in for the device library of the Rhino 6000 label printers (loaded by name as "RhinoComLibrary").
// A printer is a device and is not rebuilt: as the XTL stand-in does, this one keeps a printer in the folder
// <root>/<printer name>/, <root> named by the environment variable RHINO_XTL_PRINTER_DIR
// (default <temp>/XTLPrinterStandIn); a printer is there when its folder is. The printer's file table is
// the folder files/; printer.state holds key=value lines (device_id, printer_type, the versions,
// battery_status / charging_status / external_power_status by their enum names, capacity in bytes,
// max_files, cutter_mode). Upload copies the file table into a work folder on the PC, the file calls work
// on that copy, Download writes it back. What the program reads back is what was put in.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Printer.Communication.Base.Interfaces;

namespace RhinoComLibrary
{
    public class LegacyRhinoPrinter : ILegacyRhinoCommunication
    {
        // The printer memory the program itself counts with (RhinoPrinterCommStrategy.PrinterCapacity).
        private const ulong DefaultCapacity = 4207104UL;

        private string _printerName;
        private string _folder;
        private string _workFolder;

        public event EventHandler OnUsbPrinterDisconnect;

        public event RhinoComLibraryProgressChangedHandler ProgressChanged;

        private static string RootFolder =>
            Environment.GetEnvironmentVariable("RHINO_XTL_PRINTER_DIR") is string dir && dir.Length > 0
                ? dir
                : Path.Combine(Path.GetTempPath(), "XTLPrinterStandIn");

        private string Folder => _folder ?? throw new PrinterCommunicationException("The printer is not open");

        private string TableFolder => Path.Combine(Folder, "files");

        private string WorkFolder => _workFolder ?? throw new PrinterCommunicationException("The printer's files are not uploaded");

        public void Open(string PrinterName, bool lockDevice)
        {
            string folder = Path.Combine(RootFolder, PrinterName ?? string.Empty);
            if (string.IsNullOrEmpty(PrinterName) || !Directory.Exists(folder))
            {
                throw new PrinterNotFoundException("Printer not found: " + PrinterName);
            }

            if (_folder != folder)
            {
                _workFolder = null;
            }

            _printerName = PrinterName;
            _folder = folder;
            Directory.CreateDirectory(TableFolder);
            Directory.CreateDirectory(Path.Combine(_folder, "updates"));
        }

        public void Close()
        {
            _folder = null;
        }

        private string Value(string key)
        {
            string stateFile = Path.Combine(Folder, "printer.state");
            if (!File.Exists(stateFile))
            {
                return null;
            }

            return File.ReadAllLines(stateFile)
                .Where(line => line.IndexOf('=') > 0)
                .Where(line => line.Substring(0, line.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                .Select(line => line.Substring(line.IndexOf('=') + 1).Trim())
                .LastOrDefault();
        }

        private void SetValue(string key, string value)
        {
            string stateFile = Path.Combine(Folder, "printer.state");
            var lines = File.Exists(stateFile) ? File.ReadAllLines(stateFile).ToList() : new List<string>();
            lines.RemoveAll(line => line.IndexOf('=') > 0 && line.Substring(0, line.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase));
            lines.Add(key + "=" + value);
            File.WriteAllLines(stateFile, lines);
        }

        private T EnumValue<T>(string key, T otherwise) where T : struct, Enum =>
            Enum.TryParse(Value(key), out T value) ? value : otherwise;

        public void GetVersions(out string OSVersion, out string FWVersion, out string AppVersion, out string MWVersion, out string OverallVersion)
        {
            OSVersion = Value("os_version") ?? string.Empty;
            FWVersion = Value("fw_version") ?? string.Empty;
            AppVersion = Value("app_version") ?? string.Empty;
            MWVersion = Value("mw_version") ?? string.Empty;
            OverallVersion = Value("overall_version") ?? string.Empty;
        }

        public string GetUpdateLibraryPath() => Path.Combine(Folder, "updates");

        public void ApplyUpdate(string UpdateSourcePath)
        {
            File.Copy(UpdateSourcePath, Path.Combine(GetUpdateLibraryPath(), Path.GetFileName(UpdateSourcePath)), true);
        }

        public void Reboot()
        {
            _workFolder = null;
        }

        public string GetDeviceId() => Value("device_id") ?? _printerName;

        public string GetPrinterType() => Value("printer_type") ?? _printerName;

        private void Report(int done, int total, string fileTitle)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(total == 0 ? 100 : done * 100 / total, fileTitle));
        }

        private void CopyAll(string from, string to)
        {
            string[] files = Directory.GetFiles(from);
            Directory.CreateDirectory(to);
            foreach (string old in Directory.GetFiles(to))
            {
                File.Delete(old);
            }

            for (int i = 0; i < files.Length; i++)
            {
                File.Copy(files[i], Path.Combine(to, Path.GetFileName(files[i])));
                Report(i + 1, files.Length, Path.GetFileName(files[i]));
            }

            if (files.Length == 0)
            {
                Report(0, 0, null);
            }
        }

        public void Upload()
        {
            string work = Path.Combine(Path.GetTempPath(), "RhinoComLibrary", GetDeviceId());
            CopyAll(TableFolder, work);
            _workFolder = work;
        }

        public void Download()
        {
            CopyAll(WorkFolder, TableFolder);
        }

        private string WorkFile(string fileTitle)
        {
            if (string.IsNullOrWhiteSpace(fileTitle) || fileTitle.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new InvalidFileNameException("Invalid file name: " + fileTitle);
            }

            return Path.Combine(WorkFolder, fileTitle);
        }

        public IEnumerable<DeviceFile> GetFilenamesOnDevice()
        {
            return Directory.GetFiles(WorkFolder).Select(Path.GetFileName)
                .Select(title => new DeviceFile(title,
                    Path.GetExtension(title).EndsWith("Template", StringComparison.OrdinalIgnoreCase) ? EPrinterFileType.Template : EPrinterFileType.Label))
                .ToList();
        }

        public void ReadFile(string fileTitle, string destinationFullPath)
        {
            string file = WorkFile(fileTitle);
            if (!File.Exists(file))
            {
                throw new DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException("File not found on the printer: " + fileTitle);
            }

            File.Copy(file, destinationFullPath, true);
        }

        public void WriteFile(EPrinterFileType eType, string sourceFullPath, string fileTitle)
        {
            string file = WorkFile(fileTitle);
            if (!File.Exists(file) && GetRemainingFileCount() <= 0)
            {
                throw new FileCountLimitReachedException("The printer holds no more files");
            }

            if ((ulong)new FileInfo(sourceFullPath).Length > GetFreeDiskSpace())
            {
                throw new OutOfDiskspaceException("The printer is full");
            }

            File.Copy(sourceFullPath, file, true);
        }

        public void DeleteFile(string fileTitle)
        {
            string file = WorkFile(fileTitle);
            if (!File.Exists(file))
            {
                throw new DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException("File not found on the printer: " + fileTitle);
            }

            File.Delete(file);
        }

        /// <summary>Files the printer can still take: max_files of the state less the files held (no max_files: no limit).</summary>
        public int GetRemainingFileCount()
        {
            int held = Directory.GetFiles(WorkFolder).Length;
            return int.TryParse(Value("max_files"), out int maxFiles) ? maxFiles - held : int.MaxValue - held;
        }

        public ulong GetFreeDiskSpace()
        {
            ulong capacity = ulong.TryParse(Value("capacity"), out ulong bytes) ? bytes : DefaultCapacity;
            ulong used = (ulong)Directory.GetFiles(WorkFolder).Sum(f => new FileInfo(f).Length);
            return used >= capacity ? 0UL : capacity - used;
        }

        public void SetCutterMode(TapeCutMode? mode)
        {
            if (mode.HasValue)
            {
                SetValue("cutter_mode", mode.Value.ToString());
            }
        }

        public EBatteryStatus GetBatteryStatus() => EnumValue("battery_status", EBatteryStatus.Unknown);

        public EChargingStatus GetChargingStatus() => EnumValue("charging_status", EChargingStatus.Unknown);

        public EExternalPowerSupplyStatus GetExternalPowerStatus() => EnumValue("external_power_status", EExternalPowerSupplyStatus.Unknown);
    }
}
