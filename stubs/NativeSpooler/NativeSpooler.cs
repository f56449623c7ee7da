// Stand-in for the native spooler and printer-status library behind 024's DYMO.Managed gateways.
// The Windows print spooler is not rebuilt: the installed printers are the sub-folders of the folder
// named by the environment variable RHINO_SPOOLER_DIR (default <temp>/SpoolerStandIn); a printer's
// driver name is the text of its driver.txt. The spooler monitor reports a folder added (1), a new entry
// in its jobs/ folder (2, a print job; only for printers handed to AddPrinter), renamed (3) or removed (4)
// to its listener, once each, with the printer's driver name. A printer's
// raw status answer is the content of <model>.status (<model>.wireless.status over the network) in its
// folder: what the managed code reads back is what was put there. Compiled into 024 (internal types).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace dymo.native
{
    internal enum TapePrinterModel
    {
        Tape,
        Mls
    }

    /// <summary>A printer as the spooler names it: printer name, then driver name.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TPrinterInfoEx
    {
        public char* PrinterName;
        public char* DriverName;
    }

    internal static class NativeSpooler
    {
        public static string RootFolder =>
            Environment.GetEnvironmentVariable("RHINO_SPOOLER_DIR") is string dir && dir.Length > 0
                ? dir
                : Path.Combine(Path.GetTempPath(), "SpoolerStandIn");

        /// <summary>The printer's raw status answer, or null when there is no such printer or it gives none.</summary>
        public static byte[] ReadPrinterStatus(string printerName, TapePrinterModel model, bool wireless)
        {
            string file = Path.Combine(RootFolder, printerName ?? string.Empty, model + (wireless ? ".wireless.status" : ".status"));
            return string.IsNullOrEmpty(printerName) || !File.Exists(file) ? null : File.ReadAllBytes(file);
        }
    }

    /// <summary>Listener through which the native monitor reports to its managed gateway.</summary>
    internal unsafe struct INativeSpoolerListener
    {
        private IntPtr _gateway;

        public static INativeSpoolerListener* Create(DYMO.Managed.SpoolerMonitorGateway gateway)
        {
            var listener = (INativeSpoolerListener*)Marshal.AllocHGlobal(sizeof(INativeSpoolerListener));
            listener->_gateway = GCHandle.ToIntPtr(GCHandle.Alloc(gateway, GCHandleType.Weak));
            return listener;
        }

        public static void Destroy(INativeSpoolerListener* listener)
        {
            GCHandle.FromIntPtr(listener->_gateway).Free();
            Marshal.FreeHGlobal((IntPtr)listener);
        }

        public static void PrinterChanged(INativeSpoolerListener* listener, string printerName, string driverName, int status)
        {
            var gateway = (DYMO.Managed.SpoolerMonitorGateway)GCHandle.FromIntPtr(listener->_gateway).Target;
            if (gateway == null)
            {
                return;
            }

            TPrinterInfoEx info;
            info.PrinterName = (char*)Marshal.StringToHGlobalUni(printerName);
            info.DriverName = (char*)Marshal.StringToHGlobalUni(driverName);
            try
            {
                gateway.OnNativePrinterSpoolerStatusChangedEvent(&info, status);
            }
            finally
            {
                Marshal.FreeHGlobal((IntPtr)info.PrinterName);
                Marshal.FreeHGlobal((IntPtr)info.DriverName);
            }
        }
    }

    /// <summary>The spooler monitor: watches the printers folder while started.</summary>
    internal unsafe struct CNativeSpoolerMonitor
    {
        private IntPtr _state;

        public static CNativeSpoolerMonitor* Create(INativeSpoolerListener* listener)
        {
            var monitor = (CNativeSpoolerMonitor*)Marshal.AllocHGlobal(sizeof(CNativeSpoolerMonitor));
            monitor->_state = GCHandle.ToIntPtr(GCHandle.Alloc(new SpoolerWatch(listener)));
            return monitor;
        }

        public static void Destroy(CNativeSpoolerMonitor* monitor)
        {
            var handle = GCHandle.FromIntPtr(monitor->_state);
            ((SpoolerWatch)handle.Target).Stop();
            handle.Free();
            Marshal.FreeHGlobal((IntPtr)monitor);
        }

        internal static SpoolerWatch Watch(CNativeSpoolerMonitor* monitor) => (SpoolerWatch)GCHandle.FromIntPtr(monitor->_state).Target;

        public static void AddPrinter(CNativeSpoolerMonitor* monitor, string printerName) => Watch(monitor).AddPrinter(printerName);
    }

    internal unsafe class SpoolerWatch
    {
        private const int Added = 1;
        private const int Changed = 2;
        private const int Renamed = 3;
        private const int Deleted = 4;

        private readonly INativeSpoolerListener* _listener;
        private readonly Dictionary<string, FileSystemWatcher> _monitoredPrinters = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _drivers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly object _reporting = new object();
        private FileSystemWatcher _watcher;

        public SpoolerWatch(INativeSpoolerListener* listener)
        {
            _listener = listener;
        }

        // Names only: a file written gives one event (created), not one more for each write.
        private static FileSystemWatcher Watch(string folder) =>
            new FileSystemWatcher(folder) { NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName };

        public bool Start()
        {
            if (_watcher != null)
            {
                return true;
            }

            Directory.CreateDirectory(NativeSpooler.RootFolder);
            foreach (string folder in Directory.GetDirectories(NativeSpooler.RootFolder))
            {
                Driver(Path.GetFileName(folder));
            }

            _watcher = Watch(NativeSpooler.RootFolder);
            _watcher.Created += (s, e) => Report(e.Name, Added);
            _watcher.Deleted += (s, e) => Report(e.Name, Deleted);
            _watcher.Renamed += (s, e) => Report(e.Name, Renamed, e.OldName);
            _watcher.EnableRaisingEvents = true;
            return true;
        }

        public void Stop()
        {
            // Once stopped, no report is under way or to come, so the listener may be freed.
            var watchers = new List<FileSystemWatcher>();
            lock (_reporting)
            {
                watchers.Add(_watcher);
                watchers.AddRange(_monitoredPrinters.Values);
                _watcher = null;
                _monitoredPrinters.Clear();
            }

            watchers.ForEach(watcher => watcher?.Dispose());
        }

        /// <summary>Watches the printer's queue, its jobs/ folder: each new entry there is a print job (PrintJob.Print saves one folder a job).</summary>
        public void AddPrinter(string printerName)
        {
            string jobs = Path.Combine(NativeSpooler.RootFolder, printerName, "jobs");
            if (!Directory.Exists(Path.GetDirectoryName(jobs)))
            {
                return;
            }

            Directory.CreateDirectory(jobs);
            var watcher = Watch(jobs);
            watcher.Created += (s, e) => Report(printerName, Changed);
            lock (_reporting)
            {
                if (_monitoredPrinters.ContainsKey(printerName))
                {
                    watcher.Dispose();
                    return;
                }

                _monitoredPrinters[printerName] = watcher;
                watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>The printer's driver name, read again while its folder is there.</summary>
        private string Driver(string printer)
        {
            string driverFile = Path.Combine(NativeSpooler.RootFolder, printer, "driver.txt");
            if (File.Exists(driverFile))
            {
                _drivers[printer] = File.ReadAllText(driverFile).Trim();
            }

            return _drivers.TryGetValue(printer, out string driver) ? driver : string.Empty;
        }

        private void Report(string printer, int status, string oldName = null)
        {
            FileSystemWatcher gone = null;
            lock (_reporting)
            {
                if (_watcher == null)
                {
                    return;
                }

                string driver = Driver(printer);
                if (status == Deleted || status == Renamed)
                {
                    // the printer of the old name is gone: its driver forgotten, its queue no longer watched
                    string name = oldName ?? printer;
                    _drivers.Remove(name);
                    if (_monitoredPrinters.TryGetValue(name, out gone))
                    {
                        _monitoredPrinters.Remove(name);
                    }
                }

                INativeSpoolerListener.PrinterChanged(_listener, printer, driver, status);
            }

            gone?.Dispose();
        }
    }
}

internal unsafe struct CStringData
{
}

internal struct CStringBase
{
}

/// <summary>
/// Stand-in for the native runtime functions the module calls (names as the code calls them).
/// </summary>
internal static unsafe class Module1
{
    // frees a native buffer
    internal static void DeleteBuffer(void* buffer)
    {
        if (buffer != null)
        {
            Marshal.FreeHGlobal((IntPtr)buffer);
        }
    }

    // std::vector buffer (data pointer at 0, size at 16, capacity at 20): empty it, freeing the data when built
    internal static void EmptyVector(std.NativeVectorBuffer* target, bool built, uint newSize)
    {
        byte** data = (byte**)target;
        if (built && *data != null)
        {
            Marshal.FreeHGlobal((IntPtr)(*data));
        }

        *data = null;
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
    }

    // std::vector buffer: take count bytes of source from position on
    internal static void AssignVectorRange(std.NativeVectorBuffer* target, std.NativeVectorBuffer* source, uint position, uint count)
    {
        uint length = (uint)*(int*)((byte*)source + 16);
        if (position > length)
        {
            throw new ArgumentOutOfRangeException(nameof(position));
        }

        uint copied = Math.Min(count, length - position);
        byte* copy = null;
        if (copied > 0)
        {
            copy = (byte*)Marshal.AllocHGlobal((int)copied);
            Buffer.MemoryCopy(*(byte**)source + position, copy, copied, copied);
        }

        EmptyVector(target, true, 0u);
        *(byte**)target = copy;
        *(int*)((byte*)target + 16) = (int)copied;
        *(int*)((byte*)target + 20) = (int)copied;
    }

    // ATL string data: the string header the handle points at
    internal static CStringData* GetStringData(int header) => (CStringData*)header;

    // ATL string release: the stand-in shares no string data, so there is nothing to free
    internal static void ReleaseString(CStringBase* target)
    {
    }

    // gcroot copy and release: the reference is one handle-sized slot (as the struct is laid out)
    internal static void CopyGcRoot(NativeReference* target, NativeReference* source)
    {
        *(int*)target = *(int*)source;
    }

    internal static void ReleaseGcRoot(NativeReference* target)
    {
        *(int*)target = 0;
    }

    // spooler monitor start and stop
    internal static bool StartSpoolerMonitor(dymo.native.CNativeSpoolerMonitor* monitor) => dymo.native.CNativeSpoolerMonitor.Watch(monitor).Start();

    internal static void StopSpoolerMonitor(dymo.native.CNativeSpoolerMonitor* monitor) => dymo.native.CNativeSpoolerMonitor.Watch(monitor).Stop();
}
