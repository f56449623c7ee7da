using System.ComponentModel;
using System.Runtime.InteropServices;
using static Windows.Win32.PInvoke;

namespace DYMO.Printer.Windows.Base.Usb;

public partial class UsbPrintDevice
{
    private const int ErrorAccessDenied = 5;
    private const int ErrorIoPending = 997;

    /// <summary>
    /// Writes one chunk with an overlapped write on the bound write handle and waits for its
    /// completion up to <paramref name="timeout"/>; returns the bytes the device took. A write
    /// still running at the timeout is cancelled and reported as an error.
    /// </summary>
    private unsafe int WriteBytesChunk(ReadOnlySpan<byte> chunk, TimeSpan timeout)
    {
        var buffer = chunk.ToArray();
        using var completed = new ManualResetEventSlim(false);
        uint completionError = 0;
        uint completionBytes = 0;

        // The buffer is pinned with the overlapped structure until it is freed.
        var overlapped = _writeBoundHandle.AllocateNativeOverlapped((errorCode, numBytes, _) =>
        {
            completionError = errorCode;
            completionBytes = numBytes;
            completed.Set();
        }, null, buffer);

        try
        {
            if (!WriteFile(_writeHandle, buffer, out _, ref *overlapped))
            {
                var error = Marshal.GetLastWin32Error();
                if (error != ErrorIoPending)
                    throw CreateWriteException(error);
            }

            if (!completed.Wait(timeout))
            {
                CancelIoEx(_writeHandle, overlapped);
                completed.Wait(); // The cancelled write still completes; only then may its buffers go.
                throw new DymoUsbPrinterException($"writing {buffer.Length} bytes timed out after {timeout}");
            }

            if (completionError != 0)
                throw CreateWriteException((int)completionError);

            return (int)completionBytes;
        }
        finally
        {
            _writeBoundHandle.FreeNativeOverlapped(overlapped);
        }
    }

    private Exception CreateWriteException(int error) =>
        error == ErrorAccessDenied && _handleAccessDenied
            ? new DymoUsbAccessDeniedPrinterException()
            : new DymoUsbPrinterException("Error by writing to UsbPrintDevice", new Win32Exception(error));
}
