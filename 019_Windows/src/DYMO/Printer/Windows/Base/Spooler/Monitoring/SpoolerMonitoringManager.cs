/*
 * Keeps a device-level notifier for each monitored printer name and turns its start and removal
 * callbacks into PrinterDeviceStatusChanged events carrying the printer name and a connected flag.
 * Add obtains a notifier from SpoolerPrinter; RegisterNotifier records which device instance
 * belongs to which name and hooks the callbacks; UnregisterNotifier reverses this and disposes the
 * notifier. _monitoringSyncRoot guards the name table and is entered again by Set, Add and the
 * register helpers, while the device-instance map has its own lock so callbacks take only that
 * one.
 */
using System.Runtime.Versioning;
using DYMO.Printer.Windows.Base.ConfigurationManagerApi;

namespace DYMO.Printer.Windows.Base.Spooler.Monitoring;

[SupportedOSPlatform("windows8.0")]
internal class SpoolerMonitoringManager
{
    #region Monitoring

    private readonly Lock _monitoringSyncRoot = new();
    /// <summary>
    /// A name may map to null when no device notifier could be obtained; the name still counts as
    /// monitored.
    /// </summary>
    private readonly Dictionary<string, CfgMgrDeviceInstanceNotifier?> _monitoringPrinters = new();
    /// <summary>
    /// Device instance id to printer name, used to translate notifier callbacks back to a name.
    /// </summary>
    private readonly Dictionary<string, string> _deviceInstanceMap = new();
    private readonly Lock _deviceInstanceMapSyncRoot = new();

    #endregion

    public event EventHandler<(string PrinterName, bool IsConnected)>? PrinterDeviceStatusChanged;

    /// <summary>
    /// Sets monitoring printers.
    /// </summary>
    /// <param name="printerNames">printer names.</param>
    public void Set(IEnumerable<string> printerNames)
    {
        // Replaces the whole set: every existing notifier is unregistered and disposed before the
        // new names are added.
        using var _ = _monitoringSyncRoot.EnterScope();
        
        foreach (var cfgMgrDeviceInstanceNotifier in _monitoringPrinters.Values)
        {
            UnregisterNotifier(cfgMgrDeviceInstanceNotifier);
        }

        _monitoringPrinters.Clear();

        foreach (var name in printerNames)
        {
            Add(name);
        }
    }

    /// <summary>
    /// Adds printer into a monitoring.
    /// </summary>
    /// <param name="printerName">name of printer.</param>
    public void Add(string printerName)
    {
        using var _ = _monitoringSyncRoot.EnterScope();
        
        // TryGetDeviceNotifier may return null; RegisterNotifier then does nothing, but the name
        // is still stored.
        var notifier = new SpoolerPrinter(printerName).TryGetDeviceNotifier();
        RegisterNotifier(notifier, printerName);

        // The name must not already be present, because Dictionary.Add throws on a duplicate key.
        _monitoringPrinters.Add(printerName, notifier);
    }

    /// <summary>
    /// Indicates whether a printer is monitoring.
    /// </summary>
    /// <param name="printerName">name of printer.</param>
    public bool IsMonitoring(string printerName)
    {
        using var _ = _monitoringSyncRoot.EnterScope();

        return _monitoringPrinters.ContainsKey(printerName);
    }

    /// <summary>
    /// Removes from monitoring printer.
    /// </summary>
    /// <param name="printerName">name of printer</param>
    /// <returns>False, if monitoring does not contain requested printer.</returns>
    public bool RemoveFromMonitoring(string printerName)
    {
        using var _ = _monitoringSyncRoot.EnterScope();

        if (!_monitoringPrinters.TryGetValue(printerName, out var notifier))
        {
            return false;
        }

        UnregisterNotifier(notifier);
        _monitoringPrinters.Remove(printerName);

        return true;
    }

    /// <summary>
    /// Gets a printer state.
    /// </summary>
    /// <param name="printerName">name of printer.</param>
    public bool? GetState(string printerName)
    {
        using var _ = _monitoringSyncRoot.EnterScope();
        // Unmonitored name gives false, a monitored name without a notifier gives null, otherwise
        // the notifier's current connection state.
        return !_monitoringPrinters.TryGetValue(printerName, out var notifier) 
            ? false 
            : notifier?.GetIsConnected();
    }

    private void RegisterNotifier(CfgMgrDeviceInstanceNotifier? notifier, string printerName)
    {
        using var _ = _monitoringSyncRoot.EnterScope();

        if (notifier == null)
        {
            return;
        }

        using (_deviceInstanceMapSyncRoot.EnterScope())
        {
            // Keyed by device instance, so a later printer on the same instance replaces the
            // earlier name.
            _deviceInstanceMap[notifier.DeviceInstance] = printerName;
        }
        notifier.DeviceInstanceStarted += NotifierOnDeviceInstanceStarted;
        notifier.DeviceInstanceRemoved += Notifier_DeviceInstanceRemoved;
    }

    private void UnregisterNotifier(CfgMgrDeviceInstanceNotifier? notifier)
    {
        using var _ = _monitoringSyncRoot.EnterScope();

        if (notifier == null)
        {
            return;
        }

        using (_deviceInstanceMapSyncRoot.EnterScope())
        {
            _deviceInstanceMap.Remove(notifier.DeviceInstance);
        }
        notifier.DeviceInstanceStarted -= NotifierOnDeviceInstanceStarted;
        notifier.DeviceInstanceRemoved -= Notifier_DeviceInstanceRemoved;
        // Disposed here, so an unregistered notifier is never reused.
        notifier.Dispose();
    }

    private void Notifier_DeviceInstanceRemoved(object? sender, string e)
    {
        RaisePrinterDeviceStatusChanged(e, false);
    }

    private void NotifierOnDeviceInstanceStarted(object? sender, string e)
    {
        RaisePrinterDeviceStatusChanged(e, true);
    }

    /// <summary>
    /// Callbacks for instances no longer in the map, such as after unregistering, are dropped.
    /// </summary>
    private void RaisePrinterDeviceStatusChanged(string deviceInstance, bool isConnected)
    {
        string? printerName;
        using (_deviceInstanceMapSyncRoot.EnterScope())
        {
            if (!_deviceInstanceMap.TryGetValue(deviceInstance, out printerName))
            {
                return;
            }
        }

        // Raised outside the map lock, on whatever thread raised the notifier callback.
        PrinterDeviceStatusChanged?.Invoke(this, (printerName, isConnected));
    }
}
