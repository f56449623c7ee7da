// Stand-in for the native XTL printer library behind 033's dymo.rcl.ManagedXTLDeviceGateway.
// A printer is a device and is not rebuilt: this stand-in keeps one printer's state in a folder,
// <root>/<printer name>/, where <root> is the folder named by the environment variable
// RHINO_XTL_PRINTER_DIR (default: <temp>/XTLPrinterStandIn). A printer is there when its folder is.
// The folder holds the libraries (templates/, images/, jobs/, updates/, logs/) and printer.state
// (key=value lines: device_id, printer_type, cassette, battery_percent, cutter_mode, the versions and
// the status fields by their PrinterStatus names). What the managed code reads back is what was put in.
// While open, the device reports each change written into printer.state (status, interrupts, battery,
// cassette) and the removal of its folder (unplugged). An update file's "<name>_version=" lines are the
// versions it installs. Functions return Win32 error codes (0 = done), as the native library does.
// Compiled into 033.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// Each device handle is an unmanaged block holding a GCHandle to an XtlPrinterState, and every
/// static function here forwards to that state, so Create must come before any other call and
/// Destroy last. Open binds the state to a printer folder; until then, and after Close, the file
/// and status calls return ERROR_NOT_READY, and GetValue and GetLibraryPath give null. Copy, move
/// and delete accept only printer paths whose last part is a valid file name and that lie inside
/// the opened folder. Reports flow from file watchers through Refresh or Unplugged, under one lock,
/// into INativeXTLListener, whose weak handle drops them silently once the managed gateway has been
/// collected.
/// </summary>
internal unsafe struct NativeXTLDevice
{
    public const int ERROR_SUCCESS = 0;
    public const int ERROR_FILE_NOT_FOUND = 2;
    public const int ERROR_PATH_NOT_FOUND = 3;
    public const int ERROR_ACCESS_DENIED = 5;
    public const int ERROR_NOT_READY = 21;
    public const int ERROR_DISK_FULL = 112;
    public const int ERROR_INVALID_NAME = 123;
    public const int ERROR_DEV_NOT_EXIST = 55;

    private IntPtr _state;

    public static string RootFolder =>
        Environment.GetEnvironmentVariable("RHINO_XTL_PRINTER_DIR") is string dir && dir.Length > 0
            ? dir
            : Path.Combine(Path.GetTempPath(), "XTLPrinterStandIn");

    public static NativeXTLDevice* Create(INativeXTLListener* listener)
    {
        var device = (NativeXTLDevice*)Marshal.AllocHGlobal(sizeof(NativeXTLDevice));
        device->_state = GCHandle.ToIntPtr(GCHandle.Alloc(new XtlPrinterState(listener)));
        return device;
    }

    public static void Destroy(NativeXTLDevice* device)
    {
        if (device == null)
        {
            return;
        }

        GCHandle.FromIntPtr(device->_state).Free();
        Marshal.FreeHGlobal((IntPtr)device);
    }

    internal static XtlPrinterState State(NativeXTLDevice* device) =>
        (XtlPrinterState)GCHandle.FromIntPtr(device->_state).Target;

    public static int Open(NativeXTLDevice* device, string printerName) => State(device).Open(printerName);

    public static void Close(NativeXTLDevice* device) => State(device).Close();

    public static string GetValue(NativeXTLDevice* device, string key) => State(device).GetValue(key);

    public static string GetLibraryPath(NativeXTLDevice* device, string library) => State(device).LibraryPath(library);

    public static int GetStatus(NativeXTLDevice* device, PrinterStatus* status) => State(device).GetStatus(status);

    public static int CopyFrom(NativeXTLDevice* device, string printerPath, string localPath) => State(device).CopyFrom(printerPath, localPath);

    public static int CopyTo(NativeXTLDevice* device, string localPath, string printerPath) => State(device).CopyTo(localPath, printerPath);

    public static int Move(NativeXTLDevice* device, string oldPath, string newPath) => State(device).Move(oldPath, newPath);

    public static int Delete(NativeXTLDevice* device, string printerPath) => State(device).Delete(printerPath);

    public static int GetDiskSpace(NativeXTLDevice* device, ulong* freeBytes, ulong* usedBytes) => State(device).GetDiskSpace(freeBytes, usedBytes);

    /// <summary>Runs a device command (feed, cut, reboot, resume, clear, update) and logs it in logs/device.log.</summary>
    public static int Command(NativeXTLDevice* device, string command, string argument) => State(device).Command(command, argument);
}

/// <summary>
/// Stand-in state of one printer (see NativeXTLDevice).
/// </summary>
internal unsafe class XtlPrinterState
{
    private static readonly string[] Libraries = { "templates", "images", "jobs", "updates", "logs" };
    private static readonly string[] Versions = { "os_version", "fw_version", "app_version", "mw_version", "overall_version" };

    // The states in which the device stops a print job
    private static readonly Dictionary<string, PrinterStatus.PrinterInterruptEvent> Interrupts = new Dictionary<string, PrinterStatus.PrinterInterruptEvent>
    {
        { "label_status=LABEL_END", PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_OUT_OF_LABELS },
        { "cassette_door_status=CASSETTE_DOOR_OFF", PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_OPEN_DOOR },
        { "TPH_status=TPH_HIGH_TEMP", PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_OVERHEATING }
    };

    private readonly INativeXTLListener* _listener;
    private readonly object _reporting = new object();
    private string _folder;
    private FileSystemWatcher _stateWatcher;
    private FileSystemWatcher _folderWatcher;
    private Dictionary<string, string> _reported;

    public XtlPrinterState(INativeXTLListener* listener)
    {
        _listener = listener;
    }

    private string StateFile => Path.Combine(_folder, "printer.state");

    public int Open(string printerName)
    {
        string folder = Path.Combine(NativeXTLDevice.RootFolder, printerName ?? string.Empty);
        if (string.IsNullOrEmpty(printerName) || !Directory.Exists(folder))
        {
            return NativeXTLDevice.ERROR_DEV_NOT_EXIST;
        }

        _folder = folder;
        foreach (string library in Libraries)
        {
            Directory.CreateDirectory(Path.Combine(_folder, library));
        }

        // A device reports its whole status when a host connects, then each change.
        _reported = Read();
        PrinterStatus status;
        GetStatus(&status);
        INativeXTLListener.PrinterStatusChanged(_listener, &status);

        _stateWatcher = new FileSystemWatcher(_folder, "printer.state");
        _stateWatcher.Changed += (s, e) => Refresh();
        _stateWatcher.Created += (s, e) => Refresh();
        _stateWatcher.Renamed += (s, e) => Refresh();
        _stateWatcher.EnableRaisingEvents = true;
        _folderWatcher = new FileSystemWatcher(NativeXTLDevice.RootFolder, printerName) { NotifyFilter = NotifyFilters.DirectoryName };
        _folderWatcher.Deleted += (s, e) => Unplugged();
        _folderWatcher.Renamed += (s, e) => Unplugged();
        _folderWatcher.EnableRaisingEvents = true;
        return NativeXTLDevice.ERROR_SUCCESS;
    }

    public void Close()
    {
        // Once closed, no report is under way or to come, so the listener may be freed.
        FileSystemWatcher stateWatcher;
        FileSystemWatcher folderWatcher;
        lock (_reporting)
        {
            stateWatcher = _stateWatcher;
            folderWatcher = _folderWatcher;
            _stateWatcher = null;
            _folderWatcher = null;
            _folder = null;
        }

        stateWatcher?.Dispose();
        folderWatcher?.Dispose();
    }

    private bool Reporting => _stateWatcher != null;

    private void Unplugged()
    {
        lock (_reporting)
        {
            if (Reporting)
            {
                INativeXTLListener.UsbPrinterDisconnected(_listener);
            }
        }
    }

    /// <summary>Reports what changed in printer.state since the last report, as the device does.</summary>
    private void Refresh()
    {
        lock (_reporting)
        {
            if (!Reporting)
            {
                return;
            }

            Dictionary<string, string> values;
            try
            {
                values = Read();
            }
            catch (IOException)
            {
                // still being written: its next change event reads it again
                return;
            }

            var changed = new HashSet<string>(values.Where(v => !_reported.TryGetValue(v.Key, out string old) || old != v.Value).Select(v => v.Key),
                StringComparer.OrdinalIgnoreCase);
            foreach (string key in changed)
            {
                _reported[key] = values[key];
            }

            PrinterStatus status = ReadStatus(values, changed.Contains);
            if (typeof(PrinterStatus).GetFields().Any(f => changed.Contains(f.Name)))
            {
                INativeXTLListener.PrinterStatusChanged(_listener, &status);
            }

            if (Reporting && (changed.Contains("battery_status") || changed.Contains("charging_status")))
            {
                INativeXTLListener.BatteryStatusChanged(_listener);
            }

            if (Reporting && changed.Contains("battery_percent") && uint.TryParse(values["battery_percent"], out uint percent))
            {
                INativeXTLListener.BatteryChargedPercentageChanged(_listener, percent);
            }

            if (Reporting && changed.Contains("cassette"))
            {
                INativeXTLListener.CassetteChanged(_listener, values["cassette"]);
            }

            foreach (string key in changed)
            {
                // no print job runs in the stand-in, so there is no page to resume from
                if (Reporting && Interrupts.TryGetValue(key + "=" + values[key], out var interrupt))
                {
                    INativeXTLListener.PrintInterrupt(_listener, interrupt, 0);
                    if (Reporting)
                    {
                        INativeXTLListener.PrinterException(_listener);
                    }
                }
            }
        }
    }

    private Dictionary<string, string> Read()
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (File.Exists(StateFile))
        {
            foreach (string line in File.ReadAllLines(StateFile))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    values[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
        }

        return values;
    }

    public string GetValue(string key)
    {
        if (_folder == null)
        {
            return null;
        }

        return Read().TryGetValue(key, out string value) ? value : null;
    }

    public string LibraryPath(string library) => _folder == null ? null : Path.Combine(_folder, library);

    /// <summary>The status fields (named as in printer.state) that are asked for; the others unknown.</summary>
    private static PrinterStatus ReadStatus(Dictionary<string, string> values, Func<string, bool> asked)
    {
        object status = new PrinterStatus();
        foreach (var field in typeof(PrinterStatus).GetFields())
        {
            if (asked(field.Name) && values.TryGetValue(field.Name, out string text) && Enum.IsDefined(field.FieldType, text))
            {
                field.SetValue(status, Enum.Parse(field.FieldType, text));
            }
        }

        return (PrinterStatus)status;
    }

    public int GetStatus(PrinterStatus* status)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        *status = ReadStatus(Read(), key => true);
        return NativeXTLDevice.ERROR_SUCCESS;
    }

    private bool OnPrinter(string path) =>
        Path.GetFullPath(path).StartsWith(Path.GetFullPath(_folder) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

    private static int Check(string path)
    {
        string name = Path.GetFileName(path);
        return string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
            ? NativeXTLDevice.ERROR_INVALID_NAME
            : NativeXTLDevice.ERROR_SUCCESS;
    }

    private static int Run(Action action)
    {
        try
        {
            action();
            return NativeXTLDevice.ERROR_SUCCESS;
        }
        catch (FileNotFoundException)
        {
            return NativeXTLDevice.ERROR_FILE_NOT_FOUND;
        }
        catch (DirectoryNotFoundException)
        {
            return NativeXTLDevice.ERROR_PATH_NOT_FOUND;
        }
        catch (UnauthorizedAccessException)
        {
            return NativeXTLDevice.ERROR_ACCESS_DENIED;
        }
        catch (IOException ex) when ((ex.HResult & 0xFFFF) == NativeXTLDevice.ERROR_DISK_FULL)
        {
            return NativeXTLDevice.ERROR_DISK_FULL;
        }
        catch (IOException)
        {
            return NativeXTLDevice.ERROR_ACCESS_DENIED;
        }
    }

    public int CopyFrom(string printerPath, string localPath)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        if (Check(printerPath) != 0 || !OnPrinter(printerPath))
        {
            return NativeXTLDevice.ERROR_INVALID_NAME;
        }

        if (!File.Exists(printerPath))
        {
            return NativeXTLDevice.ERROR_FILE_NOT_FOUND;
        }

        return Run(() => File.Copy(printerPath, localPath, true));
    }

    public int CopyTo(string localPath, string printerPath)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        if (Check(printerPath) != 0)
        {
            return NativeXTLDevice.ERROR_INVALID_NAME;
        }

        if (!OnPrinter(printerPath) || !Directory.Exists(Path.GetDirectoryName(printerPath)))
        {
            return NativeXTLDevice.ERROR_PATH_NOT_FOUND;
        }

        return Run(() => File.Copy(localPath, printerPath, true));
    }

    public int Move(string oldPath, string newPath)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        if (Check(oldPath) != 0 || Check(newPath) != 0 || !OnPrinter(oldPath) || !OnPrinter(newPath))
        {
            return NativeXTLDevice.ERROR_INVALID_NAME;
        }

        if (!File.Exists(oldPath))
        {
            return NativeXTLDevice.ERROR_FILE_NOT_FOUND;
        }

        return Run(() => File.Move(oldPath, newPath));
    }

    public int Delete(string printerPath)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        if (Check(printerPath) != 0 || !OnPrinter(printerPath))
        {
            return NativeXTLDevice.ERROR_INVALID_NAME;
        }

        if (!File.Exists(printerPath))
        {
            return NativeXTLDevice.ERROR_FILE_NOT_FOUND;
        }

        return Run(() => File.Delete(printerPath));
    }

    public int GetDiskSpace(ulong* freeBytes, ulong* usedBytes)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        *usedBytes = (ulong)Directory.GetFiles(_folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
        *freeBytes = (ulong)new DriveInfo(Path.GetFullPath(_folder)).AvailableFreeSpace;
        return NativeXTLDevice.ERROR_SUCCESS;
    }

    public int Command(string command, string argument)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        if (command == "update")
        {
            int copied = Run(() => File.Copy(argument, Path.Combine(LibraryPath("updates"), Path.GetFileName(argument)), true));
            if (copied != NativeXTLDevice.ERROR_SUCCESS)
            {
                return copied;
            }

            // the versions the update installs become the printer's
            var values = Read();
            foreach (string line in File.ReadAllLines(argument))
            {
                string key = Versions.FirstOrDefault(v => line.StartsWith(v + "=", StringComparison.Ordinal));
                if (key != null)
                {
                    values[key] = line.Substring(key.Length + 1).Trim();
                }
            }

            File.WriteAllLines(StateFile, values.Select(v => v.Key + "=" + v.Value));
        }

        File.AppendAllText(Path.Combine(LibraryPath("logs"), "device.log"),
            DateTime.UtcNow.ToString("o") + " " + command + (argument == null ? "" : " " + argument) + Environment.NewLine);
        return NativeXTLDevice.ERROR_SUCCESS;
    }
}

/// <summary>
/// Stand-in for the native listener through which the device reports to its managed gateway.
/// </summary>
internal unsafe struct INativeXTLListener
{
    private IntPtr _gateway;

    public static INativeXTLListener* Create(dymo.rcl.ManagedXTLDeviceGateway gateway)
    {
        var listener = (INativeXTLListener*)Marshal.AllocHGlobal(sizeof(INativeXTLListener));
        listener->_gateway = GCHandle.ToIntPtr(GCHandle.Alloc(gateway, GCHandleType.Weak));
        return listener;
    }

    public static void Destroy(INativeXTLListener* listener)
    {
        if (listener == null)
        {
            return;
        }

        GCHandle.FromIntPtr(listener->_gateway).Free();
        Marshal.FreeHGlobal((IntPtr)listener);
    }

    private static dymo.rcl.ManagedXTLDeviceGateway Gateway(INativeXTLListener* listener) =>
        listener == null ? null : (dymo.rcl.ManagedXTLDeviceGateway)GCHandle.FromIntPtr(listener->_gateway).Target;

    public static void PrinterStatusChanged(INativeXTLListener* listener, PrinterStatus* status) =>
        Gateway(listener)?.OnNativePrinterStatusChangedEvent(status);

    public static void PrintInterrupt(INativeXTLListener* listener, PrinterStatus.PrinterInterruptEvent interrupt, int pageNumber) =>
        Gateway(listener)?.OnNativePrinterInterruptEvent(interrupt, pageNumber);

    public static void CassetteChanged(INativeXTLListener* listener, string cassette) =>
        Gateway(listener)?.OnNativeCassetteIdentifierChanged(cassette);

    public static void BatteryChargedPercentageChanged(INativeXTLListener* listener, uint percent) =>
        Gateway(listener)?.OnNativeBatteryChargedPercentageChanged(percent);

    public static void BatteryStatusChanged(INativeXTLListener* listener) =>
        Gateway(listener)?.OnNativeBatteryStatusChanged();

    public static void UsbPrinterDisconnected(INativeXTLListener* listener) =>
        Gateway(listener)?.OnNativeUsbPrinterDisconnect();

    public static void PrinterException(INativeXTLListener* listener) =>
        Gateway(listener)?.OnNativePrinterException();
}

/// <summary>
/// Stand-in for the native runtime functions the module calls (names as the code calls them).
/// </summary>
internal static unsafe class Module1
{
    internal static void DeleteStructDisposer(NativeStructDisposer* instance)
    {
        Marshal.FreeHGlobal((IntPtr)instance);
    }

    internal static void DeleteCharBuffer(sbyte* buffer)
    {
        Marshal.FreeHGlobal((IntPtr)buffer);
    }
}
