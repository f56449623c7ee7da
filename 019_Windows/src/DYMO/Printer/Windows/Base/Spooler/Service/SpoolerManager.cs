/*
 * Starts, stops and restarts the Windows print spooler service through the Service Control
 * Manager, and also provides a watcher for that service. Start, Stop and Restart each open their
 * own manager and service handles and issue a control request. They then poll the service state
 * until it reaches the target or the wait gives up, and the using declarations release both
 * handles when the method returns. The watcher keeps its handles for its whole lifetime. It
 * completes its task with false at once when the spooler is not running; otherwise it starts a
 * background thread and completes with true from a native notification callback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Win32;
using Windows.Win32.System.Services;

namespace DYMO.Printer.Windows.Base.Spooler.Service;

public static class SpoolerManager
{
    private const string ServiceName = "Spooler";

    public static bool Start()
    {
        // Full manager access plus start, stop and query rights are requested; Stop and Restart
        // open the service with the same rights.
        using var scHandle = PInvoke.OpenSCManager(null, null, PInvoke.SC_MANAGER_ALL_ACCESS);
        using var svcHandle = PInvoke.OpenService(scHandle, ServiceName, PInvoke.SERVICE_START | PInvoke.SERVICE_STOP | PInvoke.SERVICE_QUERY_STATUS);
        // StartService fails when the service is already running, so Start returns false in that
        // case.
        return PInvoke.StartService(svcHandle, null) &&
               WaitForStatus(svcHandle, SERVICE_STATUS_CURRENT_STATE.SERVICE_RUNNING);
    }

    public static bool Stop()
    {
        using var scHandle = PInvoke.OpenSCManager(null, null, PInvoke.SC_MANAGER_ALL_ACCESS);
        using var svcHandle = PInvoke.OpenService(scHandle, ServiceName, PInvoke.SERVICE_START | PInvoke.SERVICE_STOP | PInvoke.SERVICE_QUERY_STATUS);
        // An accepted stop request alone is not enough; the result is true only once polling sees
        // SERVICE_STOPPED.
        return PInvoke.ControlService(svcHandle, PInvoke.SERVICE_CONTROL_STOP, out _) &&
               WaitForStatus(svcHandle, SERVICE_STATUS_CURRENT_STATE.SERVICE_STOPPED);
    }

    public static bool Restart()
    {
        using var scHandle = PInvoke.OpenSCManager(null, null, PInvoke.SC_MANAGER_ALL_ACCESS);
        using var svcHandle = PInvoke.OpenService(scHandle, ServiceName, PInvoke.SERVICE_START | PInvoke.SERVICE_STOP | PInvoke.SERVICE_QUERY_STATUS);
        // If the stop request is rejected, for example because the service is not running, the
        // restart returns false without trying to start it.
        if (!PInvoke.ControlService(svcHandle, PInvoke.SERVICE_CONTROL_STOP, out _))
        {
            return false;
        }
        
        // The outcome of this wait is not checked: after at most about 20 seconds, the start
        // request is sent whether or not the service has stopped.
        WaitForStatus(svcHandle, SERVICE_STATUS_CURRENT_STATE.SERVICE_STOPPED);
        return PInvoke.StartService(svcHandle, null) &&
               WaitForStatus(svcHandle, SERVICE_STATUS_CURRENT_STATE.SERVICE_RUNNING);
    }
    
    /// <summary>
    /// Polls the service state up to 40 times, 500 ms apart, so it gives up after about 20 seconds.
    /// A failed query counts as "not there yet" rather than ending the wait.
    /// </summary>
    private static bool WaitForStatus(SafeHandle svcHandle, SERVICE_STATUS_CURRENT_STATE desiredState)
    {
        for (int i = 0; i < 40; i++)
        {
            if (PInvoke.QueryServiceStatus(svcHandle, out var status) && status.dwCurrentState == desiredState)
                return true;

            Thread.Sleep(500);
        }

        return false;
    }

    /// <summary>
    /// Each read of this property creates a new watcher with its own handles and, when the spooler
    /// is running, its own thread, so each instance obtained must be disposed by its caller.
    /// </summary>
    public static ISpoolerServiceWatcher IsRunningWatcher => new SpoolerServiceWatcher();
}

internal partial class SpoolerServiceWatcher : ISpoolerServiceWatcher, IDisposable
{
   
    /// <summary>
    /// Both handles stay open until Dispose; the service handle is opened with query rights only,
    /// which is enough for reading status.
    /// </summary>
    private readonly SafeHandle _scHandle;
    private readonly SafeHandle _svcHandle;
    /// <summary>
    /// Single-shot result: false when the spooler was not running at construction, true once
    /// notified, and cancelled by Dispose. Because every setter is a TrySet call, only the first
    /// outcome sticks.
    /// </summary>
    private readonly TaskCompletionSource<bool> _tcs = new();

    private readonly TimeSpan _waitTimeSpan = TimeSpan.FromMilliseconds(100);

    public SpoolerServiceWatcher()
    {
        _scHandle = PInvoke.OpenSCManager(null, null, PInvoke.SC_MANAGER_ENUMERATE_SERVICE);
        _svcHandle = PInvoke.OpenService(_scHandle, "Spooler", PInvoke.SERVICE_QUERY_STATUS);

        // A failed status query is treated like a stopped service, and no thread is started in
        // that case.
        if (!PInvoke.QueryServiceStatus(_svcHandle, out var status) || status.dwCurrentState != SERVICE_STATUS_CURRENT_STATE.SERVICE_RUNNING)
        {
            _tcs.TrySetResult(false);
            return;
        }

        // A background thread does not keep the process alive when it exits.
        var thread = new Thread(Run)
        {
            IsBackground = true
        };
        thread.Start();
    }

    /// <summary>
    /// Native code calls this with the stdcall convention, which requires it to be static and
    /// non-generic. The watcher instance is recovered from the GCHandle stored in the
    /// SERVICE_NOTIFY_2W structure's pContext.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void SetCompleteStatic(void* pParameter)
    {
        var handle = GCHandle.FromIntPtr((nint)Unsafe.AsRef<SERVICE_NOTIFY_2W>(pParameter).pContext);
        // If the handle's target is gone or is not a watcher, the callback does nothing.
        if (handle.Target is SpoolerServiceWatcher watcher)
            watcher.SetComplete(pParameter);
    }

    private unsafe void SetComplete(void* parameter)
    {
        _tcs.TrySetResult(true);
    }

    public Task<bool> WaiterTask => _tcs.Task;

    public void Dispose()
    {
        // Cancelling first makes an awaiter of WaiterTask see cancellation when no result was set
        // yet. The service handle is then closed before the manager handle it was opened from.
        _tcs.TrySetCanceled();
        _svcHandle.Dispose();
        _scHandle.Dispose();
    }
}
