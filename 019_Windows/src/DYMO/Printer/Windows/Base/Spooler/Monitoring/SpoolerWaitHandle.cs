/*
 * Exposes a SafeHandle as a WaitHandle so it can be passed to WaitHandle.WaitAny. The constructor
 * adds a reference to the SafeHandle and wraps its raw value in a non-owning SafeWaitHandle;
 * Dispose releases that reference and, when ownsHandle is true, also disposes the SafeHandle.
 */
using System.Runtime.InteropServices;

namespace DYMO.Printer.Windows.Base.Spooler.Monitoring;

public class SpoolerWaitHandle : WaitHandle
{
    private readonly SafeHandle _originalHandle;
    private readonly bool _ownsHandle;
    private bool _addRefSuccess;

    public SpoolerWaitHandle(SafeHandle safeHandle, bool ownsHandle)
    {
        _originalHandle = safeHandle ?? throw new ArgumentNullException(nameof(safeHandle));
        _ownsHandle = ownsHandle;

        if (safeHandle == null)
        {
            throw new ArgumentNullException(nameof(safeHandle));
        }

        // The added reference keeps the native handle open while this wait handle still uses its
        // raw value.
        safeHandle.DangerousAddRef(ref _addRefSuccess);
        if (_addRefSuccess)
        {
            SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(
            safeHandle.DangerousGetHandle(), false); // Second param is for ownHandle, we set this false
            return;
        }

        throw new InvalidOperationException(
            "Failed to increment reference count on SafeHandle.");
    }

    public SafeHandle SafeHandle => _originalHandle;

    protected override void Dispose(bool explicitDisposing)
    {
        try
        {
            base.Dispose(explicitDisposing);
        }
        finally
        {
            if (_addRefSuccess)
            {
                _originalHandle.DangerousRelease();
                _addRefSuccess = false;
            }
            if (_ownsHandle)
            {
                _originalHandle.Dispose();
            }
        }
    }
}
