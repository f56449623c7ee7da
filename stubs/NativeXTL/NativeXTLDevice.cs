// Stand-in for the native XTL printer library behind 033's dymo.rcl.ManagedXTLDeviceGateway.
// A printer is a device and is not rebuilt: this stand-in keeps one printer's state in a folder,
// <root>/<printer name>/, where <root> is the folder named by the environment variable
// RHINO_XTL_PRINTER_DIR (default: <temp>/XTLPrinterStandIn). A printer is there when its folder is.
// The folder holds the libraries (templates/, images/, jobs/, updates/, logs/) and printer.state
// (key=value lines: device_id, printer_type, cassette, battery_percent, cutter_mode, the versions and
// the status fields by their PrinterStatus names). What the managed code reads back is what was put in.
// Functions return Win32 error codes (0 = done), as the native library does. Compiled into 033.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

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

    public static int SetValue(NativeXTLDevice* device, string key, string value) => State(device).SetValue(key, value);

    public static string GetLibraryPath(NativeXTLDevice* device, string library) => State(device).LibraryPath(library);

    public static int GetStatus(NativeXTLDevice* device, PrinterStatus* status) => State(device).GetStatus(status);

    /// <summary>The device's own status change (door opened, cassette taken out...): stored and reported to the listener.</summary>
    public static int SetStatus(NativeXTLDevice* device, PrinterStatus* status) => State(device).SetStatus(status);

    public static int CopyFrom(NativeXTLDevice* device, string printerPath, string localPath) => State(device).CopyFrom(printerPath, localPath);

    public static int CopyTo(NativeXTLDevice* device, string localPath, string printerPath) => State(device).CopyTo(localPath, printerPath);

    public static int Move(NativeXTLDevice* device, string oldPath, string newPath) => State(device).Move(oldPath, newPath);

    public static int Delete(NativeXTLDevice* device, string printerPath) => State(device).Delete(printerPath);

    public static int GetDiskSpace(NativeXTLDevice* device, ulong* freeBytes, ulong* usedBytes) => State(device).GetDiskSpace(freeBytes, usedBytes);

    /// <summary>The device stops a print job (out of labels, door opened...) and reports where to resume.</summary>
    public static void Interrupt(NativeXTLDevice* device, PrinterStatus.PrinterInterruptEvent interrupt, int pageNumber) =>
        INativeXTLListener.PrintInterrupt(State(device).Listener, interrupt, pageNumber);

    /// <summary>Runs a device command (feed, cut, reboot, resume, clear, update) and logs it in logs/device.log.</summary>
    public static int Command(NativeXTLDevice* device, string command, string argument) => State(device).Command(command, argument);
}

/// <summary>
/// Stand-in state of one printer (see NativeXTLDevice).
/// </summary>
internal unsafe class XtlPrinterState
{
    private static readonly string[] Libraries = { "templates", "images", "jobs", "updates", "logs" };
    private readonly INativeXTLListener* _listener;
    private string _folder;

    public XtlPrinterState(INativeXTLListener* listener)
    {
        _listener = listener;
    }

    public INativeXTLListener* Listener => _listener;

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

        // A device reports its whole status when a host connects.
        PrinterStatus status;
        GetStatus(&status);
        INativeXTLListener.PrinterStatusChanged(_listener, &status);
        return NativeXTLDevice.ERROR_SUCCESS;
    }

    public void Close()
    {
        _folder = null;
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

    private void Write(Dictionary<string, string> values)
    {
        File.WriteAllLines(StateFile, values.Select(v => v.Key + "=" + v.Value));
    }

    public string GetValue(string key)
    {
        if (_folder == null)
        {
            return null;
        }

        return Read().TryGetValue(key, out string value) ? value : null;
    }

    public int SetValue(string key, string value)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        var values = Read();
        string old = values.TryGetValue(key, out string found) ? found : null;
        values[key] = value;
        Write(values);

        if (old != value && key == "cassette")
        {
            INativeXTLListener.CassetteChanged(_listener, value);
        }
        else if (old != value && key == "battery_percent" && uint.TryParse(value, out uint percent))
        {
            INativeXTLListener.BatteryChargedPercentageChanged(_listener, percent);
        }

        return NativeXTLDevice.ERROR_SUCCESS;
    }

    public string LibraryPath(string library) => _folder == null ? null : Path.Combine(_folder, library);

    private static T Field<T>(Dictionary<string, string> values, string key) where T : struct, Enum =>
        values.TryGetValue(key, out string text) && Enum.TryParse(text, out T value) ? value : default;

    public int GetStatus(PrinterStatus* status)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        var v = Read();
        status->power_status = Field<PrinterStatus.power_status_t>(v, "power_status");
        status->cassette_door_status = Field<PrinterStatus.cassette_door_status_t>(v, "cassette_door_status");
        status->cassette_presence_status = Field<PrinterStatus.cassette_presence_t>(v, "cassette_presence_status");
        status->TPH_status = Field<PrinterStatus.TPH_status_t>(v, "TPH_status");
        status->cutter_status = Field<PrinterStatus.cutter_status_t>(v, "cutter_status");
        status->label_status = Field<PrinterStatus.label_status_t>(v, "label_status");
        status->cassette_memory_status = Field<PrinterStatus.cassette_memory_status_t>(v, "cassette_memory_status");
        status->print_status = Field<PrinterStatus.print_status_t>(v, "print_status");
        status->external_power_status = Field<PrinterStatus.external_power_status_t>(v, "external_power_status");
        status->battery_status = Field<PrinterStatus.battery_status_t>(v, "battery_status");
        status->charging_status = Field<PrinterStatus.charging_status_t>(v, "charging_status");
        return NativeXTLDevice.ERROR_SUCCESS;
    }

    public int SetStatus(PrinterStatus* status)
    {
        if (_folder == null)
        {
            return NativeXTLDevice.ERROR_NOT_READY;
        }

        var v = Read();
        v["power_status"] = status->power_status.ToString();
        v["cassette_door_status"] = status->cassette_door_status.ToString();
        v["cassette_presence_status"] = status->cassette_presence_status.ToString();
        v["TPH_status"] = status->TPH_status.ToString();
        v["cutter_status"] = status->cutter_status.ToString();
        v["label_status"] = status->label_status.ToString();
        v["cassette_memory_status"] = status->cassette_memory_status.ToString();
        v["print_status"] = status->print_status.ToString();
        v["external_power_status"] = status->external_power_status.ToString();
        v["battery_status"] = status->battery_status.ToString();
        v["charging_status"] = status->charging_status.ToString();
        Write(v);
        INativeXTLListener.PrinterStatusChanged(_listener, status);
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
}

/// <summary>
/// Stand-in for the native runtime functions the module calls (names as the code calls them).
/// </summary>
internal static unsafe class Module1
{
    internal static void wo(NativeStructDisposer* instance)
    {
        Marshal.FreeHGlobal((IntPtr)instance);
    }

    internal static void aae(sbyte* buffer)
    {
        Marshal.FreeHGlobal((IntPtr)buffer);
    }
}
