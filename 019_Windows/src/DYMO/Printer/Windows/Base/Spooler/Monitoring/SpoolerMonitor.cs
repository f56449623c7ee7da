/*
 * Watches the local print spooler for printer additions, deletions, renames, driver changes and
 * online/offline transitions, and raises OnChange for printers whose driver name starts with
 * "DYMO". Start runs NotificationLoop on a worker task. That loop opens a spooler change
 * notification, fills _cache with a full refresh through BuildCache, then waits on the
 * notification and passes each batch of changed fields to UpdateCacheData, which compares old and
 * new values and calls TryFireEvent. SetPrinters and AddPrinterMonitor choose which printers
 * SpoolerMonitoringManager watches at device level; calls made before the first successful refresh
 * are queued in _printersForMonitoring. A known device-level state in _stateCache replaces spooler
 * status as the source of Connected and Disconnected events.
 */
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using DYMO.Printer.Windows.Base.SpoolerApi;
using DYMO.Printer.Windows.Base.Spooler.Service;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Printing;


namespace DYMO.Printer.Windows.Base.Spooler.Monitoring;

[SupportedOSPlatform("windows8.0")]
public class SpoolerMonitor: IDisposable
{
    #region Private members

    /// <summary>
    /// Last known values of the four watched fields for one spooler printer, keyed in _cache by the
    /// notification Id; each field stays null or default until its first notification arrives.
    /// </summary>
    private class DymoPrinterInfo
    {
        public string PrinterName { get; set; }
        public string DriverName { get; set; }
        public PrinterAttribute Attribute { get; set; }
        public PrinterStatus Status { get; set; }
    }

    /// <summary>
    /// Worker running NotificationLoop; Start checks it so a second loop is not started, and Stop
    /// clears it together with _cts.
    /// </summary>
    private Task? _watcherTask;
    private CancellationTokenSource _cts;
    /// <summary>
    /// False until BuildCache's refresh succeeds; while false, SetPrinters and AddPrinterMonitor
    /// only queue names instead of resolving them against _cache.
    /// </summary>
    private bool _isCacheReady;
    /// <summary>
    /// Names requested before the cache was ready; BuildCache takes them, sets this to null and
    /// applies them after the first successful refresh.
    /// </summary>
    private IList<string>? _printersForMonitoring;

    private readonly Lock _syncRoot = new();
    private readonly Lock _cacheLock = new();
    private readonly SpoolerMonitoringManager _monitoringManager = new();
    /// <summary>
    /// Keyed by the spooler notification Id rather than by name, so a rename updates the existing
    /// entry in place.
    /// </summary>
    private readonly IDictionary<uint, DymoPrinterInfo> _cache 
        = new Dictionary<uint, DymoPrinterInfo>();
    
    /// <summary>
    /// Device-level connection state per monitored name, seeded from
    /// SpoolerMonitoringManager.GetState and updated by device events; a non-null value makes
    /// UpdateCacheData and AnalyzeCache skip their spooler-status based Connected/Disconnected
    /// checks for that name.
    /// </summary>
    private readonly Dictionary<string, bool?> _stateCache = new();

    /// <summary>
    /// Captured when the monitor is constructed; TryFireEvent posts events to it so handlers run on
    /// that context rather than on the worker task.
    /// </summary>
    private readonly SynchronizationContext? _context = SynchronizationContext.Current;

    #endregion Private members

    #region Timeouts

    private static readonly TimeSpan ReadTimeout = TimeSpan.FromSeconds(2);
    private static readonly TimeSpan RetryTimeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// 5 s plus the 2 s ReadTimeout gives Stop a 7 s wait for the worker.
    /// </summary>
    private static readonly TimeSpan StopTimeout = TimeSpan.FromSeconds(5) + ReadTimeout;

    #endregion Timeouts

    /// <summary>
    /// Field codes sent with every notification request; each user pins the array with fixed
    /// because PRINTER_NOTIFY_OPTIONS_TYPE stores a raw pointer into it.
    /// </summary>
    private static readonly ushort[] PrinterFields = [
        1,  // PRINTER_NOTIFY_FIELD_PRINTER_NAME
        4,  // PRINTER_NOTIFY_FIELD_DRIVER_NAME
        18, // PRINTER_NOTIFY_FIELD_STATUS
        13  // PRINTER_NOTIFY_FIELD_ATTRIBUTES
    ];

    /// <summary>
    /// Raised from TryFireEvent, through _context when one was captured, and directly from
    /// OnPrinterDeviceStatusChanged.
    /// </summary>
    public event EventHandler<PrinterChangeEventArgs>? OnChange;

    /// <summary>
    /// Replaces the device-monitored set with those requested names that currently appear in
    /// _cache, compared case-insensitively; names not in the cache are dropped. Before the first
    /// refresh the list is copied and applied later by BuildCache.
    /// </summary>
    public void SetPrinters(IList<string> printerNames)
    {
        using var cacheScope = _cacheLock.EnterScope();
        if (_isCacheReady)
        {
            var printersHashSet = printerNames.ToHashSet(StringComparer.OrdinalIgnoreCase);
            var cachedDymoPrinters = _cache.Values
                .Select(x => x.PrinterName).Where(x => x != null && printersHashSet.Contains(x))
                .Select(x => x)
                .ToList();
            
            // Set unregisters all earlier device notifiers before adding these, so names missing
            // from printerNames stop being monitored.
            _monitoringManager.Set(cachedDymoPrinters);

            foreach (var p in cachedDymoPrinters)
            {
                // Seeds the device state that later device events are compared against; null means
                // no device notifier is available, so spooler status is used for this printer.
                _stateCache[p] = _monitoringManager.GetState(p);
            }
        }
        else
        {
            _printersForMonitoring = new List<string>(printerNames);
        }
    }

    /// <summary>
    /// Adds one name to device monitoring only if a cached printer has that name; when the cache is
    /// not ready the name is queued and later checked the same way through SetPrinters.
    /// </summary>
    public void AddPrinterMonitor(string printerName)
    {
        using var cacheScope = _cacheLock.EnterScope();
        if (_isCacheReady)
        {
            if (_cache.Values.Any(x =>
                    string.Equals(x.PrinterName, printerName, StringComparison.OrdinalIgnoreCase)))
            {
                _monitoringManager.Add(printerName);
                
                _stateCache[printerName] = _monitoringManager.GetState(printerName);
            }
        }
        else
        {
            _printersForMonitoring ??= new List<string>();
            
            _printersForMonitoring.Add(printerName);
        }
    }

    /// <summary>
    /// Returns true if the loop is already running or was just started, and false only when setup
    /// throws.
    /// </summary>
    public bool Start()
    {
        try
        {
            using var _ = _syncRoot.EnterScope();

            // Removing before adding keeps repeated Start calls from attaching the handler twice.
            _monitoringManager.PrinterDeviceStatusChanged -= OnPrinterDeviceStatusChanged;
            _monitoringManager.PrinterDeviceStatusChanged += OnPrinterDeviceStatusChanged;

            if (_watcherTask is { IsCompleted: false })
            {
                return true;
            }

            // Cancels the earlier token source, whose task has already completed here, before
            // replacing it.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            _watcherTask = Task.Run(() => NotificationLoop(token), token);
            
            return true;
        }
        catch (Exception)
        {
            // ignored
        }

        return false;
    }

    /// <summary>
    /// Returns true once the worker has finished or the wait has ended, including when cancellation
    /// surfaces as OperationCanceledException.
    /// </summary>
    public bool Stop()
    {
        try
        {
            using var _ = _syncRoot.EnterScope();
            try
            {
                _monitoringManager.PrinterDeviceStatusChanged -= OnPrinterDeviceStatusChanged;
                
                if (_watcherTask is { IsCompleted: true })
                {
                    return true;
                }

                _cts?.Cancel();
                // Cancelling signals cancellationToken.WaitHandle inside the loop's WaitAny; the
                // wait lasts at most StopTimeout and then returns either way.
                _watcherTask?.Wait(StopTimeout);

                return true;
            }
            finally
            {
                // Cleared on every path out of the try block, so the next Start always creates a
                // new task and token source.
                _cts = null;
                _watcherTask = null;
            }
        }
        catch (OperationCanceledException)
        {
            return true;
        }
        catch (Exception)
        {
            // ignored
        }

        return false;
    }

    /// <summary>
    /// Monitoring thread.
    /// </summary>
    /// <see href="https://learn.microsoft.com/en-us/windows/win32/printdocs/using-a-change-notification-object" />
    /// <see
    ///     href="https://learn.microsoft.com/en-us/windows/win32/printdocs/findfirstprinterchangenotification" />
    private async Task NotificationLoop(CancellationToken cancellationToken)
    {
        // Each pass opens a server handle and a new notification, rebuilds the cache and then
        // waits for changes; a failed setup waits RetryTimeout (10 s) and starts over, until the
        // token is cancelled.
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // The watcher's WaiterTask gates the work: setup happens only while it is
                // incomplete, and its completion is one of the handles that ends the inner wait.
                using var watcher = SpoolerManager.IsRunningWatcher;
                {
                    if (!watcher.WaiterTask.IsCompleted)
                    {
                        // Retrieve a printer or print server handle with "change" access

                        if (PInvoke.OpenPrinter(null, out var printerServerHandle, null))
                        {
                            // The server handle is closed at the end of each pass, after the
                            // notification handle declared inside this block.
                            using (printerServerHandle)
                            {
                                // Call SpoolerChangeWaitHandle to obtain a SafeHandle 
                                // that is used to ensure the wait handle is closed properly
                                using var spoolerWaitHandle = GetSpoolerChangeWaitHandle(printerServerHandle);

                                // Invalid handle
                                if (spoolerWaitHandle.SafeHandle.IsInvalid)
                                {
                                    await Task.Delay(RetryTimeout, cancellationToken);
                                    continue;
                                }
                                
                                // Full refresh into _cache; on failure the notification is dropped
                                // and the whole setup is retried after 10 s.
                                if (!BuildCache(spoolerWaitHandle.SafeHandle))
                                {
                                    await Task.Delay(RetryTimeout, cancellationToken);
                                    continue;
                                }

                                // Index 1 completes when the watcher's task finishes and index 2
                                // when Stop cancels; either wakes WaitAny and the while condition
                                // then ends the inner loop.
                                WaitHandle[] waitHandles =
                                [
                                    spoolerWaitHandle,
                                    ((IAsyncResult)watcher.WaiterTask).AsyncWaitHandle,
                                    cancellationToken.WaitHandle
                                ];

                                // Always 0, since spoolerWaitHandle is the first element.
                                var idx = Array.IndexOf(waitHandles, spoolerWaitHandle);
                                while (!cancellationToken.IsCancellationRequested && !watcher.WaiterTask.IsCompleted)
                                {
                                    try
                                    {
                                        // A wake from the watcher or cancellation handle skips the
                                        // read and lets the while condition decide whether to
                                        // exit.
                                        if (WaitHandle.WaitAny(waitHandles) != idx)
                                        {
                                            continue;
                                        }

                                        // A failed read ends the inner loop; the continue below
                                        // then builds a new notification and cache without the
                                        // retry delay.
                                        if (!GetSpoolerChange(spoolerWaitHandle.SafeHandle))
                                        {
                                            break;
                                        }
                                    }
                                    catch (AccessViolationException)
                                    {
                                        // ignored
                                    }
                                }

                                // Skips the 10 s delay below and goes straight to a fresh setup.
                                continue;
                            }
                        }
                    }
                }

                // Reached when the watcher is already complete or OpenPrinter fails; with a
                // cancelled token this throws OperationCanceledException, which is caught so the
                // while condition can end the loop.
                await Task.Delay(RetryTimeout, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (ArgumentNullException)
            {
                // ignored
            }
            catch (InvalidOperationException)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Retrieve the change wait handle that is used to determine if 
    ///  any of the specified options have changed. 
    /// </summary>
    private static unsafe SpoolerWaitHandle GetSpoolerChangeWaitHandle(SafeHandle printerServerHandle)
    {
        // The returned SpoolerWaitHandle is created with ownsHandle true, so disposing it also
        // closes the change notification.
        fixed (ushort* pPrinterFields = PrinterFields)
        {
            var printerNotifyOptionTypes = GetPrinterNotifyOptionsTypes(pPrinterFields, (uint)PrinterFields.Length);

            fixed (PRINTER_NOTIFY_OPTIONS_TYPE* pTypes = printerNotifyOptionTypes)
            {
                var options = new PRINTER_NOTIFY_OPTIONS();
                
                FillOptions(ref options, (uint)printerNotifyOptionTypes.Length, pTypes);

                // NotificationLoop treats an invalid handle from this call as a failed setup and
                // retries after RetryTimeout.
                return new SpoolerWaitHandle(
                    PInvoke.FindFirstPrinterChangeNotification(
                        printerServerHandle,
                        255u, // PRINTER_CHANGE_PRINTER
                        0,
                        &options), 
                    true);
            }
        }
    }

    /// <summary>
    /// Gets spooler change.
    /// </summary>
    /// <param name="changeHandle">handle notifier.</param>
    private unsafe bool GetSpoolerChange(SafeHandle changeHandle)
    {
        // Holds _cacheLock across the read and the cache update, so SetPrinters and
        // AddPrinterMonitor never see a half-applied batch.
        using var cacheScope = _cacheLock.EnterScope();
        fixed (ushort* pPrinterFields = PrinterFields)
        {
            var printerNotifyOptionTypes = GetPrinterNotifyOptionsTypes(pPrinterFields, (uint)PrinterFields.Length);

            fixed (PRINTER_NOTIFY_OPTIONS_TYPE* pTypes = printerNotifyOptionTypes)
            {
                var options = new PRINTER_NOTIFY_OPTIONS();

                FillOptions(ref options, (uint)printerNotifyOptionTypes.Length, pTypes);

                // Reads the pending change flags and the changed field values; the same options
                // are passed so the spooler reports the watched fields.
                var ret = PInvoke.FindNextPrinterChangeNotification(
                                changeHandle,
                                out var change, 
                                &options,
                                out var info);
                
                // update a cache when we get a notifier
                if ((nint)info != IntPtr.Zero)
                {
                    ref var notifyInfo = ref Unsafe.AsRef<PRINTER_NOTIFY_INFO>(info);
                    // change is cast to PrinterChange so UpdateCacheData can tell add, set and
                    // delete notifications apart.
                    UpdateCacheData(ref notifyInfo, (PrinterChange)change);
                
                    // the notifier is received, so we release allocated resource 
                    PInvoke.FreePrinterNotifyInfo((PRINTER_NOTIFY_INFO*)info);
                }
                
                // False makes NotificationLoop abandon this notification and set up a new one.
                return ret;
            }
        }
    }

    /// <summary>
    /// Build a cache. We take initial values of properties for each printer. This keeps
    /// value between notification. 
    /// </summary>
    private unsafe bool BuildCache(SafeHandle changeHandle)
    {
        // _isCacheReady is false for the whole rebuild and stays false if the refresh fails.
        using var cacheScope = _cacheLock.EnterScope();
        _isCacheReady = false;
        
        // Snapshot of the previous entries, compared with the rebuilt cache by AnalyzeCache to
        // report what changed while no notification was active.
        var dictBefore = new List<DymoPrinterInfo>(_cache.Values);
        _cache.Clear();
        
        // Watch for printer name, driver name, status and attributes
        fixed (ushort* pPrinterFields = PrinterFields)
        {
            var printerNotifyOptionsTypes = GetPrinterNotifyOptionsTypes(pPrinterFields, (uint)PrinterFields.Length);

            fixed (PRINTER_NOTIFY_OPTIONS_TYPE* pTypes = printerNotifyOptionsTypes)
            {
                var options = new PRINTER_NOTIFY_OPTIONS();
                
                FillOptions(ref options, (uint)printerNotifyOptionsTypes.Length, pTypes);
                
                // This is one of the flag we use:
                // PRINTER_NOTIFY_OPTIONS_REFRESH - The function retrieves all of the requested notification data, 
                // regardless of the nature of the change.
                options.Flags = 1u;
                
                if (PInvoke.FindNextPrinterChangeNotification(
                        changeHandle,
                        out _, 
                        &options,
                        out var info) && 
                        (nint)info != IntPtr.Zero)
                {
                    ref var notifyInfo = ref Unsafe.AsRef<PRINTER_NOTIFY_INFO>(info);
                    // With PrinterChange.None no HasFlag test in UpdateCacheData passes, so the
                    // initial load only stores values and AnalyzeCache does the change detection.
                    UpdateCacheData(ref notifyInfo, PrinterChange.None);
                
                    // the notifier is received, so we release allocated resource 
                    PInvoke.FreePrinterNotifyInfo((PRINTER_NOTIFY_INFO*)info);

                    // Set before SetPrinters so the queued names are resolved against _cache
                    // instead of being queued again.
                    _isCacheReady = true;
                    
                    // postponed monitoring 
                    if (_printersForMonitoring != null)
                    {
                        var postponedPrinters = _printersForMonitoring;
                        _printersForMonitoring = null;
                        
                        // Runs while _cacheLock is held; SetPrinters enters the same lock again on
                        // this thread.
                        SetPrinters(postponedPrinters);
                    }

                    // Runs after the queued names are monitored, so Connected, Disconnected and
                    // DriverChanged events from the comparison can pass TryFireEvent's monitoring
                    // check.
                    AnalyzeCache(dictBefore, _cache.Values);

                    return true;
                }
            }                
        }
        
        return false;
    }
    
    /// <summary>
    /// Updates a cache data.
    /// </summary>
    /// <param name="info">notifier information.</param>
    /// <param name="printerChange">printer changed.</param>
    private void UpdateCacheData(ref PRINTER_NOTIFY_INFO info, PrinterChange printerChange)
    {
        // Each data item carries a printer Id, a field code and its value; an entry is created on
        // the first sight of an Id, so an entry can be partial until all four fields have arrived.
        for (var i = 0; i < info.Count; i++)
        {
            // we are interested only on printer details notification
            if (info.aData[i].Type == 0)
            {
                var id = info.aData[i].Id;
                if (!_cache.TryGetValue(id, out var printerInfo))
                {
                    printerInfo = new DymoPrinterInfo();
                    _cache.Add(id, printerInfo);
                }

                // Cast to a known notification options
                var printerNotifyField = (PrinterNotifyField)info.aData[i].Field;
                // Only the four requested fields are handled; any other field code is ignored.
                switch (printerNotifyField)
                {
                    case PrinterNotifyField.PrinterName:
                        // Printer name
                        var previous = printerInfo.PrinterName;
                        printerInfo.PrinterName = PrinterNotifyHelper.GetString(ref info.aData[i]);
                        // A rename is reported only for a set-printer change that brings a
                        // different name, and the event carries the new name.
                        if (printerChange.HasFlag(
                                PrinterChange.SetPrinter) 
                            && previous != printerInfo.PrinterName)
                        {
                            TryFireEvent(printerInfo, PrinterChangeType.Renamed);
                        }

                        // Added is reported only on add-printer changes; TryFireEvent drops it
                        // while the driver name is still unknown, so in an add batch it comes from
                        // whichever of the name or driver fields arrives when the other is already
                        // set.
                        if (!printerChange.HasFlag(
                                PrinterChange.AddPrinter))
                        {
                            continue;
                        }
                        
                        TryFireEvent(printerInfo, PrinterChangeType.Added);
                        break;

                    case PrinterNotifyField.DriverName:
                        // Driver name
                        var prev = printerInfo.DriverName;
                        printerInfo.DriverName = PrinterNotifyHelper.GetString(ref info.aData[i]);
                        if (printerChange.HasFlag(
                                PrinterChange.SetPrinter) 
                            && prev != printerInfo.DriverName)
                        {
                            TryFireEvent(printerInfo, PrinterChangeType.DriverChanged);
                        }
                        
                        if (!printerChange.HasFlag(
                                PrinterChange.AddPrinter))
                        {
                            continue;
                        }
                        
                        TryFireEvent(printerInfo, PrinterChangeType.Added);
                        break;

                    case PrinterNotifyField.Status:
                        // Printer status 
                        var previousPrinterStatus = printerInfo.Status;
                        
                        printerInfo.Status = PrinterNotifyHelper.GetPrinterStatus(ref info.aData[i]);
                        // A delete notification becomes Deleted only when the status first gains
                        // PendingDeletion; a repeat with the flag already set fires nothing.
                        if (printerChange.HasFlag(PrinterChange.DeletePrinter) 
                            && printerInfo.Status.HasFlag(PrinterStatus.PendingDeletion))
                        {
                            // Fire only transition to pending deletion state.
                            if (!previousPrinterStatus.HasFlag(PrinterStatus.PendingDeletion))
                            {
                                TryFireEvent(printerInfo, PrinterChangeType.Deleted);
                            }
                        }

                        // Spooler status decides Connected/Disconnected only when no device-level
                        // state is known: the name is unknown, absent from _stateCache or stored
                        // as null.
                        if (printerChange.HasFlag(PrinterChange.SetPrinter) 
                            && (printerInfo.PrinterName == null || !_stateCache.TryGetValue(printerInfo.PrinterName, out var deviceState) || !deviceState.HasValue))
                        {
                            // Example: the Offline status bit clears while WorkOffline is not set,
                            // so wasOnline is false and isOnline true, giving Connected.
                            var wasOnline = IsOnline(printerInfo.Attribute, previousPrinterStatus);
                            var isOnline = IsOnline(printerInfo.Attribute, printerInfo.Status);

                            if (!wasOnline && isOnline)
                            {
                                TryFireEvent(printerInfo, PrinterChangeType.Connected);
                            }

                            if (wasOnline && !isOnline)
                            {
                                TryFireEvent(printerInfo, PrinterChangeType.Disconnected);
                            }
                        }
                        break;

                    case PrinterNotifyField.Attributes:
                        // Printer attribute (PRINTER_ATTRIBUTE_WORK_OFFLINE)
                        var previousAttribute = printerInfo.Attribute;
                        
                        printerInfo.Attribute = PrinterNotifyHelper.GetPrinterAttribute(ref info.aData[i]);
                        // Same check as for status, but here the previous attribute is paired with
                        // the current status.
                        if (printerChange.HasFlag(PrinterChange.SetPrinter) 
                            && (printerInfo.PrinterName == null
                                || !_stateCache.TryGetValue(printerInfo.PrinterName, out var attributeDeviceState)
                                || !attributeDeviceState.HasValue))
                        {
                            var wasOnline = IsOnline(previousAttribute, printerInfo.Status);
                            var isOnline = IsOnline(printerInfo.Attribute, printerInfo.Status);

                            if (!wasOnline && isOnline)
                            {
                                TryFireEvent(printerInfo, PrinterChangeType.Connected);
                            }

                            if (wasOnline && !isOnline)
                            {
                                TryFireEvent(printerInfo, PrinterChangeType.Disconnected);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Analyzed a changed in a cache.
    /// </summary>
    /// <param name="before">cached data before.</param>
    /// <param name="now">cached data now.</param>
    private void AnalyzeCache(
        ICollection<DymoPrinterInfo> before,
        ICollection<DymoPrinterInfo> now)
    {
        // An empty snapshot means the first build after starting, so printers already installed
        // are not reported.
        if (before.Count == 0)
        {
            return;
        }

        // Entries without a name are skipped, and names are matched case-insensitively between the
        // two snapshots.
        var dictBefore = before.Where(x => x.PrinterName != null)
            .ToDictionary(x => x.PrinterName, StringComparer.OrdinalIgnoreCase);
        
        var dictNow =  now.Where(x => x.PrinterName != null)
            .ToDictionary(x => x.PrinterName, StringComparer.OrdinalIgnoreCase);

        foreach (var printerName in dictBefore.Keys)
        {
            var printerBefore = dictBefore[printerName];
            
            if (!dictNow.TryGetValue(printerName, out var printerNow))
            {
                // Reaches subscribers only if the name was device-monitored, since TryFireEvent
                // drops Deleted when RemoveFromMonitoring fails.
                TryFireEvent(printerBefore, PrinterChangeType.Deleted);
            }
            else
            {
                if (!string.Equals(printerBefore.DriverName, printerNow.DriverName, StringComparison.OrdinalIgnoreCase))
                {
                    // Uses the old entry, so the event carries the previous driver name.
                    TryFireEvent(printerBefore, PrinterChangeType.DriverChanged);
                }

                // As in UpdateCacheData, spooler status is used only when no device-level state is
                // known for the name.
                if (printerNow.PrinterName == null || !_stateCache.TryGetValue(printerNow.PrinterName, out var deviceState) || !deviceState.HasValue)
                {
                    var wasOnline = IsOnline(printerBefore.Attribute, printerBefore.Status);
                    var isOnline = IsOnline(printerNow.Attribute, printerNow.Status);

                    if (!wasOnline && isOnline)
                    {
                        TryFireEvent(printerNow, PrinterChangeType.Connected);
                    }

                    if (wasOnline && !isOnline)
                    {
                        TryFireEvent(printerNow, PrinterChangeType.Disconnected);
                    }
                }
            }
        }

        // Names present only in the new cache are reported as Added.
        foreach (var item in dictNow.Keys.Where(key => !dictBefore.ContainsKey(key)))
        {
            TryFireEvent(dictNow[item], PrinterChangeType.Added);
        }
    }

    /// <summary>
    /// Filters by name and driver, then by monitoring state, and delivers OnChange on the captured
    /// context when there is one.
    /// </summary>
    private void TryFireEvent(DymoPrinterInfo dymoPrinterInfo, PrinterChangeType printerChangeType)
    {
        // empty or not a DYMO printer
        if (dymoPrinterInfo.PrinterName == null 
            || dymoPrinterInfo.DriverName == null 
            || !dymoPrinterInfo.DriverName.StartsWith("DYMO", StringComparison.OrdinalIgnoreCase)
            )
        {
            return;
        }

        switch (printerChangeType)
        {
            case PrinterChangeType.Deleted:
                // Deleted also ends device monitoring for the name; if it was not monitored, the
                // event is dropped.
                if (!_monitoringManager.RemoveFromMonitoring(dymoPrinterInfo.PrinterName))
                {
                    return;
                }
                break;
            
            case PrinterChangeType.Connected:
            case PrinterChangeType.Disconnected:
            case PrinterChangeType.Renamed:
            case PrinterChangeType.DriverChanged:
                
                // These kinds reach subscribers only for printers in the device-monitored set.
                if (!_monitoringManager.IsMonitoring(dymoPrinterInfo.PrinterName))
                {
                    return;
                }

                break;

            // Added is reported for any printer with a DYMO driver, monitored or not.
            case PrinterChangeType.Added:
                break;

            default:
                return;
        }

        var printer = new InstalledPrinter(dymoPrinterInfo.PrinterName, dymoPrinterInfo.DriverName);
        var args = new PrinterChangeEventArgs(printer, printerChangeType);
        if (_context != null)
        {
            // Posting returns at once; args is built beforehand, so the handler sees the names as
            // they were when the event was raised.
            _context.Post(_ => OnChange?.Invoke(this, args), null);
        }
        else
        {
            OnChange?.Invoke(this, args);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] 
    private static unsafe void FillOptions(
        ref PRINTER_NOTIFY_OPTIONS options, 
        uint typesCount, PRINTER_NOTIFY_OPTIONS_TYPE* pTypes)
    {
        // Every call resets Flags to 0, so a caller that needs the refresh flag must set it
        // afterwards.
        options.Version = 2;
        options.Flags = 0;
        options.Count = typesCount;
        options.pTypes = pTypes;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static unsafe PRINTER_NOTIFY_OPTIONS_TYPE[] GetPrinterNotifyOptionsTypes(
        ushort* pPrinterFields, uint printerFieldsLength)
    {
        // A single entry requesting printer fields; pFields points into the pinned PrinterFields,
        // so the result is only usable inside the caller's fixed block.
        return new []
        {
            new PRINTER_NOTIFY_OPTIONS_TYPE
            {
                Type = 0, // PRINTER_NOTIFY_TYPE
                Count = printerFieldsLength,
                pFields= pPrinterFields
            },
        };
    }

    /// <summary>
    /// I don't want to mix a couple of different properties into the check in a lot of places.
    /// </summary>
    private static bool IsOnline(PrinterAttribute printerAttribute, PrinterStatus printerStatus)
    {
        // Online means neither the WorkOffline attribute nor the Offline status bit is set; for
        // example, WorkOffline with an otherwise normal status gives false.
        return !printerAttribute.HasFlag(PrinterAttribute.WorkOffline) && !printerStatus.HasFlag(PrinterStatus.Offline);
    }
    
    /// <summary>
    /// Raises an event only for names already in _stateCache whose stored value, null included,
    /// differs from the new one; the new state is stored in every case. OnChange is invoked
    /// directly on the calling thread, not through _context.
    /// </summary>
    private void OnPrinterDeviceStatusChanged(object? sender, (string PrinterName, bool IsConnected) e)
    {
        if (_stateCache.TryGetValue(e.PrinterName, out var state) && state != e.IsConnected)
        {
            // The event is raised only when a cached printer with this name has a known driver
            // name to build InstalledPrinter from.
            if (_cache.Values
                .FirstOrDefault(x => 
                    string.Equals(x.PrinterName, e.PrinterName, StringComparison.OrdinalIgnoreCase))
                is {DriverName: not null } v)
            {
                var printer = new InstalledPrinter(v.PrinterName, v.DriverName);
                var eventType = e.IsConnected ? PrinterChangeType.Connected : PrinterChangeType.Disconnected;               
                OnChange?.Invoke(this, new PrinterChangeEventArgs(printer, eventType));
            }
        }
        
        _stateCache[e.PrinterName] = e.IsConnected;
    }

    #region IDisposable Support

    /// <summary>
    /// Stop cancels the worker and waits up to StopTimeout for it.
    /// </summary>
    public void Dispose()
    {
        Stop();

        GC.SuppressFinalize(this);
    }

    #endregion IDisposable Support
}
