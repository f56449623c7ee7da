using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.System.Services;

namespace DYMO.Printer.Windows.Base.Spooler.Service;

internal partial class SpoolerServiceWatcher
{
    /// <summary>
    /// Asks the service control manager to tell this thread when the spooler stops or begins to
    /// stop, then waits alertably (so the notification's APC can run) until the waiter task ends:
    /// by that notification, or by Dispose.
    /// </summary>
    private unsafe void Run()
    {
        var selfHandle = GCHandle.Alloc(this);
        try
        {
            var notify = new SERVICE_NOTIFY_2W
            {
                dwVersion = PInvoke.SERVICE_NOTIFY_STATUS_CHANGE,
                pfnNotifyCallback = &SetCompleteStatic,
                pContext = (void*)GCHandle.ToIntPtr(selfHandle),
            };

            var error = PInvoke.NotifyServiceStatusChange(_svcHandle,
                SERVICE_NOTIFY.SERVICE_NOTIFY_STOPPED | SERVICE_NOTIFY.SERVICE_NOTIFY_STOP_PENDING, &notify);
            if (error != 0)
            {
                _tcs.TrySetResult(false);
                return;
            }

            while (!_tcs.Task.IsCompleted)
                PInvoke.SleepEx((uint)_waitTimeSpan.TotalMilliseconds, true);
        }
        catch (ObjectDisposedException)
        {
            _tcs.TrySetCanceled();
        }
        finally
        {
            selfHandle.Free();
        }
    }
}
