using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.Graphics.Printing;
using Windows.Win32.Storage.Xps;
using Windows.Win32.Foundation.InteropServices;
using Windows.Win32.Graphics.Printing.InteropServices;
using Windows.Win32.Graphics.Gdi.InteropServices;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.SetJob(Windows.Win32.Graphics.Printing.PRINTER_HANDLE, uint, uint, byte*, uint)"/>
        internal static unsafe BOOL SetJob(global::System.Runtime.InteropServices.SafeHandle hPrinter, uint JobId, uint Level, uint Command)
        {
            // Records whether DangerousAddRef actually took a reference; the finally block
            // releases only when it did, so a failed or skipped AddRef never leads to an unmatched
            // DangerousRelease.
            bool hPrinter_addref = false;
            try
            {
                // Raw handle value for the native import, read only after the reference is taken
                // so the handle cannot be closed and its value reused while the call runs.
                PRINTER_HANDLE hPrinter_local;
                if (hPrinter != null)
                {
                    // Increments the SafeHandle's reference count; if the handle is already closed
                    // this throws ObjectDisposedException and hPrinter_addref stays false.
                    hPrinter.DangerousAddRef(ref hPrinter_addref);
                    hPrinter_local = (PRINTER_HANDLE)hPrinter.DangerousGetHandle();
                }
                else
                {
                    // A null handle is rejected before any native call; the finally block still
                    // runs but releases nothing because no reference was taken.
                    throw new global::System.ArgumentNullException(nameof(hPrinter));
                }

                // Passes null for pJob, so no job information structure is sent and only Command
                // acts on job JobId; Level is forwarded unchanged and the BOOL result is returned
                // as is.
                return SetJob(hPrinter_local, JobId, Level, null, Command);
            }
            finally
            {
                // Balances the reference taken above on every exit path, whether the native call
                // returns normally or an exception leaves the try block.
                if (hPrinter_addref)
                {
                    hPrinter.DangerousRelease();
                }
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.SetJob(Windows.Win32.Graphics.Printing.PRINTER_HANDLE, uint, uint, byte*, uint)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "SetJobW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL SetJob(Windows.Win32.Graphics.Printing.PRINTER_HANDLE hPrinter, uint JobId, uint Level, [global::System.Runtime.InteropServices.OptionalAttribute()] byte* pJob, uint Command);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.EnumPrinterDrivers(PCWSTR, PCWSTR, uint, Span{byte}, out uint, out uint)"/>
        internal static unsafe BOOL EnumPrinterDrivers([global::System.Runtime.InteropServices.OptionalAttribute()] string pName, [global::System.Runtime.InteropServices.OptionalAttribute()] string pEnvironment, uint Level, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> pDriverInfo, out uint pcbNeeded, out uint pcReturned)
        {
            // Pins the two out counters, the byte buffer and both strings for the call. An empty
            // span pins to a null pointer and a null string pins to a null pointer, so a call with
            // an empty span only asks how many bytes are needed.
            fixed (uint* pcReturned_local = &pcReturned)
            fixed (uint* pcbNeeded_local = &pcbNeeded)
            fixed (byte* pDriverInfo_local = &pDriverInfo.GetPinnableReference())
            fixed (char* pEnvironment_local = pEnvironment)
            fixed (char* pName_local = pName)
            {
                // cbBuf is the span length, so the spooler never writes past the span. In the
                // usual two-call use, an empty span returns FALSE with pcbNeeded set to, say,
                // 1200; the caller then allocates 1200 bytes and calls again, and pcReturned
                // counts the driver info structures at the start of the buffer. Null pName means
                // the local machine, and null pEnvironment means the current environment. This
                // import sets SetLastError, so Marshal.GetLastPInvokeError holds the failure code
                // after FALSE.
                return EnumPrinterDrivers((PCWSTR)pName_local, (PCWSTR)pEnvironment_local, Level, pDriverInfo_local, (uint)pDriverInfo.Length, pcbNeeded_local, pcReturned_local);
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.EnumPrinterDrivers(PCWSTR, PCWSTR, uint, byte*, uint, uint*, uint*)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "EnumPrinterDriversW", SetLastError = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL EnumPrinterDrivers([global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Foundation.PCWSTR pName, [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Foundation.PCWSTR pEnvironment, uint Level, [global::System.Runtime.InteropServices.OptionalAttribute()] byte* pDriverInfo, uint cbBuf, uint* pcbNeeded, uint* pcReturned);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.GetPrinterDriver(PRINTER_HANDLE, PCWSTR, uint, Span{byte}, out uint)"/>
        internal static unsafe BOOL GetPrinterDriver(global::System.Runtime.InteropServices.SafeHandle hPrinter, [global::System.Runtime.InteropServices.OptionalAttribute()] string pEnvironment, uint Level, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> pDriverInfo, out uint pcbNeeded)
        {
            // Reference flag for the printer handle, set only once DangerousAddRef succeeds
            // further down.
            bool hPrinter_addref = false;
            try
            {
                // Pins the out size, the buffer and the environment string before the handle is
                // referenced. An empty span and a null string each become null pointers.
                fixed (uint* pcbNeeded_local = &pcbNeeded)
                fixed (byte* pDriverInfo_local = &pDriverInfo.GetPinnableReference())
                fixed (char* pEnvironment_local = pEnvironment)
                {
                    // Native handle value for the call, taken from the SafeHandle only while it
                    // holds a reference.
                    PRINTER_HANDLE hPrinter_local;
                    if (hPrinter != null)
                    {
                        // Keeps the printer handle open for the whole native call; throws
                        // ObjectDisposedException if it was already closed.
                        hPrinter.DangerousAddRef(ref hPrinter_addref);
                        hPrinter_local = (PRINTER_HANDLE)hPrinter.DangerousGetHandle();
                    }
                    else
                    {
                        // Thrown inside the fixed block, after pinning but before the native call;
                        // nothing is released because hPrinter_addref is still false.
                        throw new global::System.ArgumentNullException(nameof(hPrinter));
                    }

                    // The buffer size sent is the span length, so an empty span returns the needed
                    // byte count in pcbNeeded, ready for a second, correctly sized call. Level
                    // selects which driver info layout fills the buffer, and the BOOL result is
                    // passed back unchanged.
                    return GetPrinterDriver(hPrinter_local, (PCWSTR)pEnvironment_local, Level, pDriverInfo_local, (uint)pDriverInfo.Length, pcbNeeded_local);
                }
            }
            finally
            {
                // Runs even when the fixed block or the native call ends in an exception, and
                // releases only the reference this method took.
                if (hPrinter_addref)
                {
                    hPrinter.DangerousRelease();
                }
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.GetPrinterDriver(PRINTER_HANDLE, PCWSTR, uint, Span{byte}, out uint)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "GetPrinterDriverW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL GetPrinterDriver(Windows.Win32.Graphics.Printing.PRINTER_HANDLE hPrinter, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pEnvironment, uint Level, [global::System.Runtime.InteropServices.OptionalAttribute()] byte* pDriverInfo, uint cbBuf, uint* pcbNeeded);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.DeletePrinterDriverEx(PCWSTR, PCWSTR, PCWSTR, uint, uint)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe BOOL DeletePrinterDriverEx([global::System.Runtime.InteropServices.OptionalAttribute()] string pName, [global::System.Runtime.InteropServices.OptionalAttribute()] string pEnvironment, string pDriverName, uint dwDeleteFlag, uint dwVersionFlag)
        {
            // Each string is pinned in place for the duration of the call. A null pName or
            // pEnvironment becomes a null pointer, which the spooler reads as the local server and
            // the current environment.
            fixed (char* pDriverName_local = pDriverName)
            fixed (char* pEnvironment_local = pEnvironment)
            fixed (char* pName_local = pName)
            {
                // dwDeleteFlag and dwVersionFlag reach the spooler unchanged. The wrapper adds no
                // validation, so a null pDriverName is passed on as a null pointer rather than
                // rejected here.
                return DeletePrinterDriverEx((PCWSTR)pName_local, (PCWSTR)pEnvironment_local, (PCWSTR)pDriverName_local, dwDeleteFlag, dwVersionFlag);
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.DeletePrinterDriverEx(PCWSTR, PCWSTR, PCWSTR, uint, uint)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "DeletePrinterDriverExW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static partial BOOL DeletePrinterDriverEx([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pName, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pEnvironment, Windows.Win32.Foundation.PCWSTR pDriverName, uint dwDeleteFlag, uint dwVersionFlag);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.EnumPorts(PWSTR, uint, Span{byte}, out uint, out uint)"/>
        internal static unsafe BOOL EnumPorts([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PWSTR pName, uint Level, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> pPort, out uint pcbNeeded, out uint pcReturned)
        {
            // Only the counters and the buffer need pinning, because pName is already a native
            // PWSTR whose memory the caller must keep alive. cbBuf is the span length, so an empty
            // span makes this a size query that fills pcbNeeded and leaves pcReturned for the
            // second call.
            fixed (uint* pcReturned_local = &pcReturned)
            fixed (uint* pcbNeeded_local = &pcbNeeded)
            fixed (byte* pPort_local = &pPort.GetPinnableReference())
                return EnumPorts(pName, Level, pPort_local, (uint)pPort.Length, pcbNeeded_local, pcReturned_local);
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.EnumPorts(PWSTR, uint, Span{byte}, out uint, out uint)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "EnumPortsW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL EnumPorts([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PWSTR pName, uint Level, [global::System.Runtime.InteropServices.OptionalAttribute()] byte* pPort, uint cbBuf, uint* pcbNeeded, uint* pcReturned);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.DeletePort(PCWSTR, HWND, PCWSTR)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe BOOL DeletePort([global::System.Runtime.InteropServices.OptionalAttribute()] string pName, HWND hWnd, string pPortName)
        {
            // Both strings are pinned for the call; a null pName becomes a null pointer and
            // selects the local machine.
            fixed (char* pPortName_local = pPortName)
            fixed (char* pName_local = pName)
            {
                // hWnd is forwarded unchanged as the owner for any window the port monitor shows.
                // This import sets SetLastError, so the reason for a FALSE result can be read with
                // Marshal.GetLastPInvokeError.
                return DeletePort((PCWSTR)pName_local, hWnd, (PCWSTR)pPortName_local);
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.DeletePort(PCWSTR, HWND, PCWSTR)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "DeletePortW", SetLastError = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL DeletePort([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pName, Windows.Win32.Foundation.HWND hWnd, Windows.Win32.Foundation.PCWSTR pPortName);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.DeletePrinterDriverPackage(PCWSTR, PCWSTR, PCWSTR)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe HRESULT DeletePrinterDriverPackage([global::System.Runtime.InteropServices.OptionalAttribute()] string pszServer, string pszInfPath, [global::System.Runtime.InteropServices.OptionalAttribute()] string pszEnvironment)
        {
            // Pins the server, INF path and environment strings; any null optional string becomes
            // a null pointer.
            fixed (char* pszEnvironment_local = pszEnvironment)
            fixed (char* pszInfPath_local = pszInfPath)
            fixed (char* pszServer_local = pszServer)
            {
                // The HRESULT is returned without conversion, so a failure arrives as an error
                // code the caller must test, not as an exception.
                return DeletePrinterDriverPackage((PCWSTR)pszServer_local, (PCWSTR)pszInfPath_local, (PCWSTR)pszEnvironment_local);
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.DeletePrinterDriverPackage(PCWSTR, PCWSTR, PCWSTR)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "DeletePrinterDriverPackageW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static partial HRESULT DeletePrinterDriverPackage([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszServer, Windows.Win32.Foundation.PCWSTR pszInfPath, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszEnvironment);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.UploadPrinterDriverPackage(PCWSTR, PCWSTR, PCWSTR, uint, HWND, PWSTR, ref uint)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe HRESULT UploadPrinterDriverPackage([global::System.Runtime.InteropServices.OptionalAttribute()] string pszServer, string pszInfPath, [global::System.Runtime.InteropServices.OptionalAttribute()] string pszEnvironment, uint dwFlags, HWND hwnd, global::System.Span<char> pszDestInfPath, ref uint pcchDestInfPath)
        {
            // Pins the in/out length, the destination span and the three input strings.
            // pcchDestInfPath is not derived from the span: the caller sets it to the span's
            // capacity in characters, for example 260 for a 260-character span. On return it holds
            // the length the spooler wrote or needs.
            fixed (uint* pcchDestInfPath_local = &pcchDestInfPath)
            fixed (char* pszDestInfPath_local = &pszDestInfPath.GetPinnableReference())
            fixed (char* pszEnvironment_local = pszEnvironment)
            fixed (char* pszInfPath_local = pszInfPath)
            fixed (char* pszServer_local = pszServer)
            {
                // pszDestInfPath receives the package's path in the driver store, which is the
                // form InstallPrinterDriverFromPackage accepts as its pszInfPath; dwFlags and hwnd
                // pass through unchanged.
                return UploadPrinterDriverPackage((PCWSTR)pszServer_local, (PCWSTR)pszInfPath_local, (PCWSTR)pszEnvironment_local, dwFlags, hwnd, (PWSTR)pszDestInfPath_local, pcchDestInfPath_local);
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.UploadPrinterDriverPackage(PCWSTR, PCWSTR, PCWSTR, uint, HWND, PWSTR, ref uint)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "UploadPrinterDriverPackageW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial HRESULT UploadPrinterDriverPackage([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszServer, Windows.Win32.Foundation.PCWSTR pszInfPath, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszEnvironment, uint dwFlags, Windows.Win32.Foundation.HWND hwnd, Windows.Win32.Foundation.PWSTR pszDestInfPath, uint* pcchDestInfPath);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.InstallPrinterDriverFromPackage(PCWSTR, PCWSTR, PCWSTR, PCWSTR, uint)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe HRESULT InstallPrinterDriverFromPackage([global::System.Runtime.InteropServices.OptionalAttribute()] string pszServer, [global::System.Runtime.InteropServices.OptionalAttribute()] string pszInfPath, string pszDriverName, [global::System.Runtime.InteropServices.OptionalAttribute()] string pszEnvironment, uint dwFlags)
        {
            // Pins all four strings. A null pszServer, pszInfPath or pszEnvironment becomes a null
            // pointer, while pszDriverName is required by the native call but not checked here.
            fixed (char* pszEnvironment_local = pszEnvironment)
            fixed (char* pszDriverName_local = pszDriverName)
            fixed (char* pszInfPath_local = pszInfPath)
            fixed (char* pszServer_local = pszServer)
            {
                // The HRESULT comes back unchanged; dwFlags are forwarded without interpretation,
                // and the caller decides whether a failure code is fatal.
                return InstallPrinterDriverFromPackage((PCWSTR)pszServer_local, (PCWSTR)pszInfPath_local, (PCWSTR)pszDriverName_local, (PCWSTR)pszEnvironment_local, dwFlags);
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.InstallPrinterDriverFromPackage(PCWSTR, PCWSTR, PCWSTR, PCWSTR, uint)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "InstallPrinterDriverFromPackageW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static partial HRESULT InstallPrinterDriverFromPackage([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszServer, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszInfPath, Windows.Win32.Foundation.PCWSTR pszDriverName, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszEnvironment, uint dwFlags);
        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.FindClosePrinterChangeNotification(FINDPRINTERCHANGENOTIFICATION_HANDLE)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL FindClosePrinterChangeNotification(Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE hChange);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.FindFirstPrinterChangeNotification(PRINTER_HANDLE, uint, uint, void*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe FindClosePrinterChangeNotificationSafeHandle FindFirstPrinterChangeNotification(global::System.Runtime.InteropServices.SafeHandle hPrinter, uint fdwFilter, uint fdwOptions, [global::System.Runtime.InteropServices.OptionalAttribute()] void* pPrinterNotifyOptions)
        {
            // Tracks the reference on the printer handle. That handle is only borrowed for this
            // call, while the notification handle created below is handed to the caller.
            bool hPrinter_addref = false;
            try
            {
                // Native printer handle for the call, read only after the reference is held.
                PRINTER_HANDLE hPrinter_local;
                if (hPrinter != null)
                {
                    // Keeps the printer handle from being closed by another thread while the
                    // notification is set up.
                    hPrinter.DangerousAddRef(ref hPrinter_addref);
                    hPrinter_local = (PRINTER_HANDLE)hPrinter.DangerousGetHandle();
                }
                else
                {
                    // Null is rejected before the result wrapper is allocated, so no notification
                    // handle exists yet and nothing leaks.
                    throw new global::System.ArgumentNullException(nameof(hPrinter));
                }

                // The wrapper is allocated before the native call, with ownsHandle true. No
                // managed allocation can then fail between receiving the native handle and storing
                // it, which would leave the handle with no owner.
                FindClosePrinterChangeNotificationSafeHandle __result = new FindClosePrinterChangeNotificationSafeHandle(global::System.IntPtr.Zero, true);
                // fdwFilter and fdwOptions select which printer changes signal the handle;
                // pPrinterNotifyOptions may be null and is passed through as the caller's raw
                // pointer.
                FINDPRINTERCHANGENOTIFICATION_HANDLE __retVal = FindFirstPrinterChangeNotification(hPrinter_local, fdwFilter, fdwOptions, pPrinterNotifyOptions);
                // Stores whatever value the native call returned, including a failure value, so
                // the caller must check the wrapper's validity before waiting on it.
                global::System.Runtime.InteropServices.Marshal.InitHandle(__result, (global::System.IntPtr)__retVal);
                // The caller owns the returned wrapper and must dispose it; the printer reference
                // taken above is still released by the finally block.
                return __result;
            }
            finally
            {
                // Releases the printer reference whether the wrapper was returned or an exception
                // occurred.
                if (hPrinter_addref)
                {
                    hPrinter.DangerousRelease();
                }
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.FindFirstPrinterChangeNotification(PRINTER_HANDLE, uint, uint, void*)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE FindFirstPrinterChangeNotification(Windows.Win32.Graphics.Printing.PRINTER_HANDLE hPrinter, uint fdwFilter, uint fdwOptions, [global::System.Runtime.InteropServices.OptionalAttribute()] void* pPrinterNotifyOptions);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.FindNextPrinterChangeNotification(FINDPRINTERCHANGENOTIFICATION_HANDLE, uint*, void*, void**)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe BOOL FindNextPrinterChangeNotification(global::System.Runtime.InteropServices.SafeHandle hChange, out uint pdwChange, [global::System.Runtime.InteropServices.OptionalAttribute()] void* pvReserved, out void* ppPrinterNotifyInfo)
        {
            // Reference flag for the notification handle, which must stay open while the native
            // call reads and resets its state.
            bool hChange_addref = false;
            try
            {
                // Pins the caller's out variables so the native call can write the change bits and
                // the notify info pointer straight into them.
                fixed (void** ppPrinterNotifyInfo_local = &ppPrinterNotifyInfo)
                fixed (uint* pdwChange_local = &pdwChange)
                {
                    // Native notification handle for the call, read only once the reference is
                    // held.
                    FINDPRINTERCHANGENOTIFICATION_HANDLE hChange_local;
                    if (hChange != null)
                    {
                        // Stops a concurrent Dispose from closing the notification handle during
                        // the call; throws ObjectDisposedException if it is already closed.
                        hChange.DangerousAddRef(ref hChange_addref);
                        hChange_local = (FINDPRINTERCHANGENOTIFICATION_HANDLE)hChange.DangerousGetHandle();
                    }
                    else
                    {
                        // Thrown after the out variables are pinned but before any native call, so
                        // both out values stay unset by the spooler.
                        throw new global::System.ArgumentNullException(nameof(hChange));
                    }

                    // On success pdwChange holds the change bits, and ppPrinterNotifyInfo may
                    // point to a PRINTER_NOTIFY_INFO allocated by the spooler. The caller must
                    // hand that block to FreePrinterNotifyInfo once it is read.
                    return FindNextPrinterChangeNotification(hChange_local, pdwChange_local, pvReserved, ppPrinterNotifyInfo_local);
                }
            }
            finally
            {
                // Releases the notification handle reference only if it was taken, on every exit
                // path.
                if (hChange_addref)
                {
                    hChange.DangerousRelease();
                }
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.FindNextPrinterChangeNotification(FINDPRINTERCHANGENOTIFICATION_HANDLE, uint*, void*, void**)"/>
        internal static unsafe BOOL FindNextPrinterChangeNotification(global::System.Runtime.InteropServices.SafeHandle hChange, [global::System.Runtime.InteropServices.OptionalAttribute()] void* pvReserved)
        {
            // Same reference-counting pattern as the overload above, for callers that need neither
            // the change bits nor the notify info.
            bool hChange_addref = false;
            try
            {
                FINDPRINTERCHANGENOTIFICATION_HANDLE hChange_local;
                if (hChange != null)
                {
                    hChange.DangerousAddRef(ref hChange_addref);
                    // Raw notification handle value, taken while the SafeHandle is referenced.
                    hChange_local = (FINDPRINTERCHANGENOTIFICATION_HANDLE)hChange.DangerousGetHandle();
                }
                else
                {
                    // Rejects a null handle before the native call; the finally block then has
                    // nothing to release.
                    throw new global::System.ArgumentNullException(nameof(hChange));
                }

                // Passes null for both pdwChange and ppPrinterNotifyInfo, so the call only resets
                // the handle's signalled state. No notify info block is returned, so nothing needs
                // FreePrinterNotifyInfo.
                return FindNextPrinterChangeNotification(hChange_local, null, pvReserved, null);
            }
            finally
            {
                // Balances the reference from above whether the native call returns or throws.
                if (hChange_addref)
                {
                    hChange.DangerousRelease();
                }
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.FindNextPrinterChangeNotification(FINDPRINTERCHANGENOTIFICATION_HANDLE, uint*, void*, void**)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL FindNextPrinterChangeNotification(Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE hChange, [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pdwChange, [global::System.Runtime.InteropServices.OptionalAttribute()] void* pvReserved, [global::System.Runtime.InteropServices.OptionalAttribute()] void** ppPrinterNotifyInfo);
        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.FreePrinterNotifyInfo(PRINTER_NOTIFY_INFO*)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial BOOL FreePrinterNotifyInfo(Windows.Win32.Graphics.Printing.PRINTER_NOTIFY_INFO* pPrinterNotifyInfo);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Printing.PInvoke.DocumentProperties(HWND, PRINTER_HANDLE, PWSTR, DEVMODEW*, DEVMODEW*, uint)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "DocumentPropertiesW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial int DocumentProperties([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.HWND hWnd, Windows.Win32.Graphics.Printing.PRINTER_HANDLE hPrinter, Windows.Win32.Foundation.PWSTR pDeviceName, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Graphics.Gdi.DEVMODEW* pDevModeOutput, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Graphics.Gdi.DEVMODEW* pDevModeInput, uint fMode);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Xps.PInvoke.DeviceCapabilities(PCWSTR, PCWSTR, PRINTER_DEVICE_CAPABILITIES, PWSTR, DEVMODEW*)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("winspool.drv", EntryPoint = "DeviceCapabilitiesW")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows5.0")]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial int DeviceCapabilities(Windows.Win32.Foundation.PCWSTR pDevice, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pPort, Windows.Win32.Storage.Xps.PRINTER_DEVICE_CAPABILITIES fwCapability, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PWSTR pOutput, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Graphics.Gdi.DEVMODEW* pDevMode);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Gdi.PInvoke.CreateDCW(PCWSTR, PCWSTR, PCWSTR, DEVMODEW*)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("GDI32.dll")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows5.0")]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial Windows.Win32.Graphics.Gdi.HDC CreateDCW([global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pwszDriver, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pwszDevice, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Foundation.PCWSTR pszPort, [global::System.Runtime.InteropServices.OptionalAttribute()] Windows.Win32.Graphics.Gdi.DEVMODEW* pdm);

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Gdi.PInvoke.ResetDCW(HDC, DEVMODEW*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        [global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows5.0")]
        internal static unsafe HDC ResetDCW(HDC hdc, in DEVMODEW lpdm)
        {
            // The in parameter refers to the caller's DEVMODEW without copying it, and fixed pins
            // that storage so its address stays put during the call. If dmDriverExtra is nonzero,
            // the driver data must follow the struct in the same memory, so the reference should
            // point into the full buffer, such as one filled by DocumentProperties.
            fixed (DEVMODEW* lpdm_local = &lpdm)
            {
                // Returns the native result unchanged: the original hdc on success and a null HDC
                // on failure, so the caller compares the result rather than assuming the context
                // was updated.
                return ResetDCW(hdc, lpdm_local);
            }
        }

        /// <inheritdoc cref="global::Windows.Win32.Graphics.Gdi.PInvoke.ResetDCW(HDC, DEVMODEW*)"/>
        [global::System.Runtime.InteropServices.LibraryImportAttribute("GDI32.dll")]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows5.0")]
        [global::System.Runtime.CompilerServices.SkipLocalsInit]
        internal static unsafe partial Windows.Win32.Graphics.Gdi.HDC ResetDCW(Windows.Win32.Graphics.Gdi.HDC hdc, Windows.Win32.Graphics.Gdi.DEVMODEW* lpdm);
    }
}
