/*
 * Opens a USB printing device path as two separate overlapped file handles, one for writing and
 * one for reading, and binds both to the thread pool for asynchronous I/O. Writes are split into
 * chunks of at most 4096 bytes by default, each sent with a timeout. The public write throws
 * unless every byte was sent. Dispose releases the handles and their thread-pool bindings.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Storage.FileSystem;
using static Windows.Win32.PInvoke;

namespace DYMO.Printer.Windows.Base.Usb;

public partial class UsbPrintDevice : IDisposable
{
    /// <summary>
    /// Default chunk size in bytes when the caller passes none.
    /// </summary>
    private const int BufferChunkSize = 4096;
    
    private readonly SafeFileHandle _writeHandle;
    private readonly SafeFileHandle _readHandle;
    private readonly bool _handleAccessDenied;
    private readonly ThreadPoolBoundHandle _writeBoundHandle;
    private readonly ThreadPoolBoundHandle? _readBoundHandle;

    private readonly TimeSpan _defaultWriteTimeout = TimeSpan.FromSeconds(3);
    private readonly TimeSpan _defaultReadTimeout = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Any failing step throws DymoUsbPrinterException carrying the last Win32 error, and the catch
    /// releases what was already created before rethrowing. Both handles use FILE_FLAG_OVERLAPPED,
    /// which ThreadPoolBoundHandle.BindHandle requires.
    /// </summary>
    public UsbPrintDevice(string devicePath, bool handleAccessDenied = false)
    {
        _handleAccessDenied = handleAccessDenied;
        try
        {
            _writeHandle = CreateFile(devicePath, (uint)GENERIC_WRITE, FILE_SHARE_MODE.FILE_SHARE_READ | FILE_SHARE_MODE.FILE_SHARE_WRITE, null, FILE_CREATION_DISPOSITION.OPEN_EXISTING, FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_OVERLAPPED | FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_NO_BUFFERING, null);
            if (_writeHandle.IsInvalid)
            {
                throw new DymoUsbPrinterException("Error by init UsbPrintDevice", new Win32Exception(Marshal.GetLastWin32Error()));
            }

            // Opening a second handle with GENERIC_READ on the same path works because the write
            // handle already shares read and write access.
            _readHandle = CreateFile(devicePath, (uint)GENERIC_READ, FILE_SHARE_MODE.FILE_SHARE_READ | FILE_SHARE_MODE.FILE_SHARE_WRITE, null, FILE_CREATION_DISPOSITION.OPEN_EXISTING, FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_OVERLAPPED | FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_SEQUENTIAL_SCAN, null);
            if (_readHandle.IsInvalid)
            {
                throw new DymoUsbPrinterException("Error by init UsbPrintDevice", new Win32Exception(Marshal.GetLastWin32Error()));
            }

            if (!SetFileCompletionNotificationModes(_writeHandle, 2))
            {
                throw new DymoUsbPrinterException("Error by init UsbPrintDevice", new Win32Exception(Marshal.GetLastWin32Error()));
            }

            if (!SetFileCompletionNotificationModes(_readHandle, 2))
            {
                throw new DymoUsbPrinterException("Error by init UsbPrintDevice", new Win32Exception(Marshal.GetLastWin32Error()));
            }

            _readBoundHandle = ThreadPoolBoundHandle.BindHandle(_readHandle);
            _writeBoundHandle = ThreadPoolBoundHandle.BindHandle(_writeHandle);
        }
        catch
        {
            // The write binding is created last, so only the read binding can exist when a step
            // fails.
            _readBoundHandle?.Dispose();
            _writeHandle?.Dispose();
            _readHandle?.Dispose();
            throw;
        }
    }

    public void WriteData(ReadOnlySpan<byte> span, int? chunkSize = null, TimeSpan? timeout = null, IProgress<double>? progress = null)
    {
        // An empty span makes the private overload return 0, which equals its length, so nothing
        // is written and nothing is thrown.
        var bytesWritten = WriteData(span, 0, span.Length, timeout ?? _defaultWriteTimeout, chunkSize ?? BufferChunkSize, progress);
        if (bytesWritten != span.Length)
        {
            throw new DymoUsbPrinterException($"could not write {span.Length} bytes; only {bytesWritten} bytes were written");
        }
    }
    
    private int WriteData(ReadOnlySpan<byte> span, int offset, int length, TimeSpan timeout, int chunkSize = BufferChunkSize, IProgress<double>? progress = null)
    {
        // An out-of-range offset or length returns 0 rather than throwing; with an empty span,
        // offset 0 already meets offset >= span.Length.
        if (offset >= span.Length || length + offset > span.Length)
        {
            return 0;
        }
        if (span.Length == 0 || length == 0)
        {
            return 0;
        }

        var totalBytesWritten = 0;
        while (totalBytesWritten < length)
        {
            // Reports the share already written before each chunk, as a percentage: 10000 bytes in
            // 4096-byte chunks report 0, 40.96 and 81.92.
            if (progress != null)
            {
                progress.Report(((double)totalBytesWritten / length) * 100);
            }

            // The last chunk is shortened to what remains: 10000 bytes give chunks of 4096, 4096
            // and 1808.
            var bytesToWrite = Math.Min(length - totalBytesWritten, chunkSize);
            totalBytesWritten += WriteBytesChunk(span.Slice(offset + totalBytesWritten, bytesToWrite), timeout);
        }

        return totalBytesWritten;
    }

    public void Dispose()
    {
        _writeHandle?.Dispose();
        _readHandle?.Dispose();
        _readBoundHandle?.Dispose();
        _writeBoundHandle?.Dispose();
        GC.SuppressFinalize(this);
    }
}
