using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.Versioning;
using System.Threading;
using Windows.Win32.Foundation;
using Windows.Win32.Foundation.InteropServices;
using Windows.Win32.Graphics.Printing;
using Windows.Win32.System.Com;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static partial class PInvoke
{
    [SupportedOSPlatform("windows5.1.2600")]
    internal static unsafe BOOL WriteFile(SafeHandle hFile, [Optional] ReadOnlySpan<byte> lpBuffer, out uint lpNumberOfBytesWritten, ref NativeOverlapped lpOverlapped)
    {
        bool hFileLocked = false;
        try
        {
            fixed (NativeOverlapped* lpOverlappedLocal = &lpOverlapped)
            fixed (uint* lpNumberOfBytesWrittenLocal = &lpNumberOfBytesWritten)
            fixed (byte* lpBufferLocal = &lpBuffer.GetPinnableReference())
            {
                if (hFile != null)
                {
                    hFile.DangerousAddRef(ref hFileLocked);
                }
                else { throw new ArgumentNullException(nameof(hFile)); }
                {
                    return WriteFile(
                        (HANDLE)hFile.DangerousGetHandle(),
                        lpBufferLocal,
                        (uint)lpBuffer.Length,
                        lpNumberOfBytesWrittenLocal,
                        lpOverlappedLocal);
                }
            }
        }
        finally
        {
            if (hFileLocked)
            {
                hFile!.DangerousRelease();
            }
        }
    }

    [LibraryImport("KERNEL32.dll", SetLastError = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows5.1.2600")]
    internal static unsafe partial BOOL WriteFile(
        HANDLE hFile,
        [Optional] byte* lpBuffer,
        uint nNumberOfBytesToWrite,
        [Optional] uint* lpNumberOfBytesWritten,
        [Optional] NativeOverlapped* lpOverlapped);

    [SupportedOSPlatform("windows5.1.2600")]
    internal static unsafe BOOL WriteFile(SafeHandle hFile, [Optional] ReadOnlySpan<byte> lpBuffer)
    {
        bool hFileLocked = false;
        try
        {
            fixed (byte* lpBufferLocal = &lpBuffer.GetPinnableReference())
            {
                if (hFile != null)
                {
                    hFile.DangerousAddRef(ref hFileLocked);
                }
                else { throw new ArgumentNullException(nameof(hFile)); }
                {
                    return WriteFile(
                        (HANDLE)hFile.DangerousGetHandle(),
                        lpBufferLocal,
                        (uint)lpBuffer.Length,
                        null,
                        null);
                }
            }
        }
        finally
        {
            if (hFileLocked)
            {
                hFile!.DangerousRelease();
            }
        }
    }

    [LibraryImport("KERNEL32.dll", SetLastError = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows6.0.6000")]
    internal static unsafe partial BOOL CancelIoEx(
        HANDLE hFile,
        [Optional] NativeOverlapped* lpOverlapped);

    [SupportedOSPlatform("windows6.0.6000")]
    [OverloadResolutionPriority(1)]
    internal static unsafe BOOL CancelIoEx(SafeHandle hFile, [Optional] NativeOverlapped* lpOverlapped)
    {
        bool hFileLocked = false;
        try
        {
            if (hFile != null)
            {
                hFile.DangerousAddRef(ref hFileLocked);
            }
            else { throw new ArgumentNullException(nameof(hFile)); }
            {
                return CancelIoEx(
                    (HANDLE)hFile.DangerousGetHandle(),
                    lpOverlapped);
            }
        }
        finally
        {
            if (hFileLocked)
            {
                hFile!.DangerousRelease();
            }
        }
    }

    [LibraryImport("KERNEL32.dll", SetLastError = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows6.0.6000")]
    internal static unsafe partial BOOL SetFileCompletionNotificationModes(
        HANDLE FileHandle,
        byte Flags);

    [SupportedOSPlatform("windows6.0.6000")]
    [OverloadResolutionPriority(1)]
    internal static BOOL SetFileCompletionNotificationModes(SafeHandle FileHandle, byte Flags)
    {
        bool FileHandleLocked = false;
        try
        {
            if (FileHandle != null)
            {
                FileHandle.DangerousAddRef(ref FileHandleLocked);
            }
            else { throw new ArgumentNullException(nameof(FileHandle)); }
            {
                return SetFileCompletionNotificationModes(
                    (HANDLE)FileHandle.DangerousGetHandle(),
                    Flags);
            }
        }
        finally
        {
            if (FileHandleLocked)
            {
                FileHandle!.DangerousRelease();
            }
        }
    }

    [LibraryImport("KERNEL32.dll", SetLastError = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows5.1.2600")]
    internal static unsafe partial BOOL GetOverlappedResult(
        HANDLE hFile,
        NativeOverlapped* lpOverlapped,
        uint* lpNumberOfBytesTransferred,
        BOOL bWait);

    [SupportedOSPlatform("windows5.1.2600")]
    [OverloadResolutionPriority(1)]
    internal static unsafe BOOL GetOverlappedResult(SafeHandle hFile, in NativeOverlapped lpOverlapped, out uint lpNumberOfBytesTransferred, BOOL bWait)
    {
        bool hFileLocked = false;
        try
        {
            fixed (uint* lpNumberOfBytesTransferredLocal = &lpNumberOfBytesTransferred)
            fixed (NativeOverlapped* lpOverlappedLocal = &lpOverlapped)
            {
                if (hFile != null)
                {
                    hFile.DangerousAddRef(ref hFileLocked);
                }
                else { throw new ArgumentNullException(nameof(hFile)); }
                {
                    return GetOverlappedResult(
                        (HANDLE)hFile.DangerousGetHandle(),
                        lpOverlappedLocal,
                        lpNumberOfBytesTransferredLocal,
                        bWait);
                }
            }
        }
        finally
        {
            if (hFileLocked)
            {
                hFile!.DangerousRelease();
            }
        }
    }

    [SupportedOSPlatform("windows5.1.2600")]
    [OverloadResolutionPriority(1)]
    internal static unsafe HRESULT PSGetNameFromPropertyKey(
        in PROPERTYKEY propkey,
        out PWSTR ppszCanonicalName)
    {
        fixed(PWSTR* ppszCanonicalNameLocal = &ppszCanonicalName)
        fixed(PROPERTYKEY* propkeyLocal = &propkey)
        {
            return PSGetNameFromPropertyKey(propkeyLocal, ppszCanonicalNameLocal);
        }
    }

    [LibraryImport("PROPSYS.dll")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows5.1.2600")]
    internal static unsafe partial HRESULT PSGetNameFromPropertyKey(
        PROPERTYKEY* propkey,
        PWSTR* ppszCanonicalName);

    [LibraryImport("OLE32.dll")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows5.0")]
    internal static unsafe partial HRESULT CreateStreamOnHGlobal(
        [Optional] HGLOBAL hGlobal,
        BOOL fDeleteOnRelease,
        out IStream? ppstm);

    internal static unsafe BOOL EnumPrinters(
        uint Flags,
        [Optional] string? Name,
        uint Level,
        [Optional] Span<byte> pPrinterEnum,
        out uint pcbNeeded,
        out uint pcReturned)
    {
        fixed(uint* pcReturnedLocal = &pcReturned)
        fixed(uint* pcbNeededLocal = &pcbNeeded)
        fixed(byte* pPrinterEnumLocal = &pPrinterEnum.GetPinnableReference())
        fixed(char* NameLocal = Name)
        {
            return EnumPrinters(
                Flags,
                (PCWSTR)NameLocal,
                Level,
                pPrinterEnumLocal,
                (uint)pPrinterEnum.Length,
                pcbNeededLocal,
                pcReturnedLocal);
        }
    }

    [LibraryImport("winspool.drv", SetLastError = true, EntryPoint = "EnumPrintersW")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [return: MarshalUsing(typeof(BOOLMarshaller))]
    internal static unsafe partial BOOL EnumPrinters(
        uint Flags,
        [Optional] PCWSTR Name,
        uint Level,
        [Optional] byte* pPrinterEnum,
        uint cbBuf,
        uint* pcbNeeded,
        uint* pcReturned);

    [LibraryImport("winspool.drv", SetLastError = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [return: MarshalUsing(typeof(BOOLMarshaller))]
    internal static unsafe partial BOOL ClosePrinter(
        PRINTER_HANDLE hPrinter);

    [LibraryImport("winspool.drv", SetLastError = true, EntryPoint = "OpenPrinterW")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [return: MarshalUsing(typeof(BOOLMarshaller))]
    internal static unsafe partial BOOL OpenPrinter(
        [Optional] PCWSTR pPrinterName,
        PRINTER_HANDLE* phPrinter,
        [Optional] PRINTER_DEFAULTSW* pDefault);

    [OverloadResolutionPriority(1)]
    internal static unsafe BOOL SetPrinter(SafeHandle hPrinter, uint Level, [Optional] Span<byte> pPrinter, uint Command)
    {
        bool hPrinterLocked = false;
        try
        {
            fixed(byte* pPrinterLocal = &pPrinter.GetPinnableReference())
            {
                if (hPrinter != null)
                {
                    hPrinter.DangerousAddRef(ref hPrinterLocked);
                }
                else { throw new ArgumentNullException(nameof(hPrinter)); }
                {
                    return SetPrinter(
                        (PRINTER_HANDLE)hPrinter.DangerousGetHandle(),
                        Level,
                        pPrinterLocal,
                        Command);
                }
            }
        }
        finally
        {
            if (hPrinterLocked)
            {
                hPrinter!.DangerousRelease();
            }
        }
    }

    [LibraryImport("winspool.drv", SetLastError = true, EntryPoint = "SetPrinterW")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [return: MarshalUsing(typeof(BOOLMarshaller))]
    internal static unsafe partial BOOL SetPrinter(
        PRINTER_HANDLE hPrinter,
        uint Level,
        [Optional] byte* pPrinter,
        uint Command);

    internal static unsafe BOOL GetPrinter(SafeHandle hPrinter, uint Level, [Optional] Span<byte> pPrinter, out uint pcbNeeded)
    {
        bool hPrinterLocked = false;
        try
        {
            fixed(uint* pcbNeededLocal = &pcbNeeded)
            fixed(byte* pPrinterLocal = &pPrinter.GetPinnableReference())
            {
                if (hPrinter != null)
                {
                    hPrinter.DangerousAddRef(ref hPrinterLocked);
                }
                else { throw new ArgumentNullException(nameof(hPrinter)); }
                {
                    return GetPrinter(
                        (PRINTER_HANDLE)hPrinter.DangerousGetHandle(),
                        Level,
                        pPrinterLocal,
                        (uint)pPrinter.Length,
                        pcbNeededLocal);
                }
            }
        }
        finally
        {
            if (hPrinterLocked)
            {
                hPrinter!.DangerousRelease();
            }
        }
    }

    [LibraryImport("winspool.drv", SetLastError = true, EntryPoint = "GetPrinterW")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [return: MarshalUsing(typeof(BOOLMarshaller))]
    internal static unsafe partial BOOL GetPrinter(
        PRINTER_HANDLE hPrinter,
        uint Level,
        [Optional] byte* pPrinter,
        uint cbBuf,
        uint* pcbNeeded);

    [LibraryImport("winspool.drv", SetLastError = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [return: MarshalUsing(typeof(BOOLMarshaller))]
    internal static unsafe partial BOOL DeletePrinter(
        PRINTER_HANDLE hPrinter);

    internal static unsafe uint GetPrinterDataEx(
        SafeHandle hPrinter,
        string pKeyName,
        string pValueName,
        out uint pType,
        [Optional] Span<byte> pData,
        out uint pcbNeeded)
    {
        bool hPrinterLocked = false;
        try
        {
            fixed(uint* pcbNeededLocal = &pcbNeeded)
            fixed(byte* pDataLocal = &pData.GetPinnableReference())
            fixed(uint* pTypeLocal = &pType)
            fixed(char* pValueNameLocal = pValueName)
            fixed(char* pKeyNameLocal = pKeyName)
            {
                if (hPrinter != null)
                {
                    hPrinter.DangerousAddRef(ref hPrinterLocked);
                }
                else { throw new ArgumentNullException(nameof(hPrinter)); }
                {
                    return GetPrinterDataEx(
                        (PRINTER_HANDLE)hPrinter.DangerousGetHandle(),
                        (PCWSTR)pKeyNameLocal,
                        (PCWSTR)pValueNameLocal,
                        pTypeLocal,
                        pDataLocal,
                        (uint)pData.Length,
                        pcbNeededLocal);
                }
            }
        }
        finally
        {
            if (hPrinterLocked)
            {
                hPrinter!.DangerousRelease();
            }
        }
    }

    internal static unsafe uint GetPrinterDataEx(
        SafeHandle hPrinter,
        string pKeyName,
        string pValueName,
        [Optional] Span<byte> pData,
        out uint pcbNeeded)
    {
        bool hPrinterLocked = false;
        try
        {
            fixed(uint* pcbNeededLocal = &pcbNeeded)
            fixed(byte* pDataLocal = &pData.GetPinnableReference())
            fixed(char* pValueNameLocal = pValueName)
            fixed(char* pKeyNameLocal = pKeyName)
            {
                if (hPrinter != null)
                {
                    hPrinter.DangerousAddRef(ref hPrinterLocked);
                }
                else { throw new ArgumentNullException(nameof(hPrinter)); }
                {
                    return GetPrinterDataEx(
                        (PRINTER_HANDLE)hPrinter.DangerousGetHandle(),
                        (PCWSTR)pKeyNameLocal,
                        (PCWSTR)pValueNameLocal,
                        null,
                        pDataLocal,
                        (uint)pData.Length,
                        pcbNeededLocal);
                }
            }
        }
        finally
        {
            if (hPrinterLocked)
            {
                hPrinter!.DangerousRelease();
            }
        }
    }

    [LibraryImport("winspool.drv", EntryPoint = "GetPrinterDataExW")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    internal static unsafe partial uint GetPrinterDataEx(
        PRINTER_HANDLE hPrinter,
        PCWSTR pKeyName,
        PCWSTR pValueName,
        [Optional] uint* pType,
        [Optional] byte* pData,
        uint nSize,
        uint* pcbNeeded);

    internal static unsafe BOOL EnumJobs(
        SafeHandle hPrinter,
        uint FirstJob,
        uint NoJobs,
        uint Level,
        [Optional] Span<byte> pJob,
        out uint pcbNeeded,
        out uint pcReturned)
    {
        bool hPrinterLocked = false;
        try
        {
            fixed(uint* pcReturnedLocal = &pcReturned)
            fixed(uint* pcbNeededLocal = &pcbNeeded)
            fixed(byte* pJobLocal = &pJob.GetPinnableReference())
            {
                if (hPrinter != null)
                {
                    hPrinter.DangerousAddRef(ref hPrinterLocked);
                }
                else { throw new ArgumentNullException(nameof(hPrinter)); }
                {
                    return EnumJobs(
                        (PRINTER_HANDLE)hPrinter.DangerousGetHandle(),
                        FirstJob,
                        NoJobs,
                        Level,
                        pJobLocal,
                        (uint)pJob.Length,
                        pcbNeededLocal,
                        pcReturnedLocal);
                }
            }
        }
        finally
        {
            if (hPrinterLocked)
            {
                hPrinter!.DangerousRelease();
            }
        }
    }

    [LibraryImport("winspool.drv", SetLastError = true, EntryPoint = "EnumJobsW")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [return: MarshalUsing(typeof(BOOLMarshaller))]
    internal static unsafe partial BOOL EnumJobs(
        PRINTER_HANDLE hPrinter,
        uint FirstJob,
        uint NoJobs,
        uint Level,
        [Optional] byte* pJob,
        uint cbBuf,
        uint* pcbNeeded,
        uint* pcReturned);
}
