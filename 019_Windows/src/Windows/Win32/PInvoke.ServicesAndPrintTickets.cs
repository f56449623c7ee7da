/*
 * Adds managed-friendly wrappers to the PInvoke class for printer handles, GDI printer queries,
 * file creation, print-ticket providers and the service control manager. Each wrapper pins
 * strings, spans and out parameters with fixed, turns an absent optional struct into a null
 * pointer, and forwards to a LibraryImport declaration of the same name that takes raw pointers
 * and handle types. A SafeHandle passed in is reference-counted for the length of the native call.
 * A handle the native call returns or writes is wrapped in an owning SafeHandle, so disposing the
 * wrapper closes it. The print-ticket calls take the provider handle that PTOpenProvider produces,
 * so that call comes first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.Graphics.Printing;
using Windows.Win32.Graphics.Printing.PrintTicket;
using Windows.Win32.Security;
using Windows.Win32.Storage.FileSystem;
using Windows.Win32.System.Com;
using Windows.Win32.System.Services;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        /// <summary>Generic access rights for CreateFile's dwDesiredAccess.</summary>
        internal const uint GENERIC_READ = 0x80000000u;
        /// <summary>
        /// Uses a different bit from GENERIC_READ, so the two can be ORed together to ask for read
        /// and write access at once.
        /// </summary>
        internal const uint GENERIC_WRITE = 0x40000000u;

        /// <summary>
        /// Opens a printer by name into a SafeHandle that closes it with ClosePrinter. A null
        /// pDefault opens with the default user access.
        /// </summary>
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL OpenPrinter(string pPrinterName, out ClosePrinterSafeHandle phPrinter, [Optional] PRINTER_DEFAULTSW? pDefault)
        {
            // A null pPrinterName pins to a null pointer here rather than throwing, and the native
            // call receives it as such.
            fixed (char* pPrinterNameLocal = pPrinterName)
            {
                // The nullable struct is copied into a local only so that its address can be
                // taken. The default fill never reaches native code, because the pointer passed
                // below is null whenever pDefault has no value.
                PRINTER_DEFAULTSW pDefaultLocal = pDefault ?? default(PRINTER_DEFAULTSW);
                // Initialized so that phPrinter gets a defined value even if the native call
                // writes nothing into it.
                PRINTER_HANDLE phPrinterLocal = default;
                BOOL __result = OpenPrinter(pPrinterNameLocal, &phPrinterLocal, pDefault.HasValue ? &pDefaultLocal : null);
                // The handle is wrapped before the result is looked at, so phPrinter is set even
                // when the open fails. Callers must test the returned BOOL before using it.
                phPrinter = new ClosePrinterSafeHandle((nint)phPrinterLocal, ownsHandle: true);
                return __result;
            }
        }

        /// <summary>
        /// Gets or changes a printer's DEVMODE through a SafeHandle; with fMode 0 it returns the
        /// DEVMODE's full size in bytes.
        /// </summary>
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe int DocumentProperties(HWND hWnd, SafeHandle hPrinter, PWSTR pDeviceName, [Optional] DEVMODEW* pDevModeOutput, [Optional] DEVMODEW* pDevModeInput, uint fMode)
        {
            // DangerousAddRef sets this only once the reference is really taken, so the finally
            // block releases exactly what was added.
            bool hPrinterAddRef = false;
            try
            {
                PRINTER_HANDLE hPrinterLocal;
                if (hPrinter is object)
                {
                    // Holding the reference keeps another thread from closing the handle, and its
                    // value from being reused, while the native call is running.
                    hPrinter.DangerousAddRef(ref hPrinterAddRef);
                    hPrinterLocal = (PRINTER_HANDLE)hPrinter.DangerousGetHandle();
                }
                else
                    throw new ArgumentNullException(nameof(hPrinter));
                // Both DEVMODE pointers pass straight through. The caller owns those buffers and
                // can size pDevModeOutput from the byte count that an fMode 0 call returns.
                return DocumentProperties(hWnd, hPrinterLocal, pDeviceName, pDevModeOutput, pDevModeInput, fMode);
            }
            finally
            {
                // This also runs when the native call throws, so every successful AddRef is
                // matched by a release.
                if (hPrinterAddRef)
                    hPrinter.DangerousRelease();
            }
        }

        /// <summary>
        /// Queries one capability of a printer by name into a char buffer; an empty buffer asks for
        /// the item count. Returns the count, or -1 on failure.
        /// </summary>
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe int DeviceCapabilities(string pDevice, string pPort, global::Windows.Win32.Storage.Xps.PRINTER_DEVICE_CAPABILITIES fwCapability, [Optional] Span<char> pOutput, [Optional] DEVMODEW? pDevMode)
        {
            // An empty pOutput pins to a null pointer, and that null pointer is what turns the
            // call into a count query. The span's length is never passed, so a non-empty buffer
            // must already be large enough for the count that an earlier call reported.
            fixed (char* pOutputLocal = pOutput)
            fixed (char* pPortLocal = pPort)
            fixed (char* pDeviceLocal = pDevice)
            {
                // As in OpenPrinter, a missing DEVMODE arrives as a null pointer, not as a zeroed
                // struct.
                DEVMODEW pDevModeLocal = pDevMode ?? default(DEVMODEW);
                return DeviceCapabilities(pDeviceLocal, pPortLocal, fwCapability, pOutputLocal, pDevMode.HasValue ? &pDevModeLocal : null);
            }
        }

        /// <summary>
        /// Creates a device context for a device (for a printer, its name) with the given DEVMODE;
        /// a null context means failure.
        /// </summary>
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe HDC CreateDCW(string pwszDriver, string pwszDevice, string pszPort, [Optional] DEVMODEW? pdm)
        {
            // Each string is pinned on its own, and a null string arrives as a null pointer.
            fixed (char* pszPortLocal = pszPort)
            fixed (char* pwszDeviceLocal = pwszDevice)
            fixed (char* pwszDriverLocal = pwszDriver)
            {
                DEVMODEW pdmLocal = pdm ?? default(DEVMODEW);
                // The HDC comes back as a raw value with no SafeHandle around it, so the caller
                // must release the device context itself.
                return CreateDCW(pwszDriverLocal, pwszDeviceLocal, pszPortLocal, pdm.HasValue ? &pdmLocal : null);
            }
        }

        /// <summary>
        /// Opens a file or device path into a SafeFileHandle; on failure the handle is invalid and
        /// the error is in Marshal.GetLastWin32Error.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe global::Microsoft.Win32.SafeHandles.SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, FILE_SHARE_MODE dwShareMode, [Optional] SECURITY_ATTRIBUTES? lpSecurityAttributes, FILE_CREATION_DISPOSITION dwCreationDisposition, FILE_FLAGS_AND_ATTRIBUTES dwFlagsAndAttributes, SafeHandle hTemplateFile)
        {
            // This flag guards only the template handle, which is the one SafeHandle this wrapper
            // borrows.
            bool hTemplateFileAddRef = false;
            try
            {
                fixed (char* lpFileNameLocal = lpFileName)
                {
                    HANDLE hTemplateFileLocal;
                    // Unlike the other wrappers, a null template is accepted here and is passed as
                    // a zero handle instead of throwing.
                    if (hTemplateFile is object)
                    {
                        hTemplateFile.DangerousAddRef(ref hTemplateFileAddRef);
                        hTemplateFileLocal = (HANDLE)hTemplateFile.DangerousGetHandle();
                    }
                    else
                        hTemplateFileLocal = (HANDLE)new IntPtr(0L);
                    // Uses the same nullable-struct pattern: the security attributes go through by
                    // address only when a value was given.
                    SECURITY_ATTRIBUTES lpSecurityAttributesLocal = lpSecurityAttributes ?? default(SECURITY_ATTRIBUTES);
                    HANDLE __result = CreateFile(lpFileNameLocal, dwDesiredAccess, dwShareMode, lpSecurityAttributes.HasValue ? &lpSecurityAttributesLocal : null, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFileLocal);
                    // The result is wrapped with ownsHandle true even when the open failed.
                    // SafeFileHandle reports such a value through IsInvalid, so callers check that
                    // before doing I/O.
                    return new global::Microsoft.Win32.SafeHandles.SafeFileHandle(__result, ownsHandle: true);
                }
            }
            finally
            {
                if (hTemplateFileAddRef)
                    hTemplateFile.DangerousRelease();
            }
        }

        /// <summary>
        /// Opens a print-ticket provider for a printer; the SafeHandle closes it with
        /// PTCloseProvider. dwVersion is the highest schema version the caller understands (1).
        /// </summary>
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe HRESULT PTOpenProvider(string pszPrinterName, uint dwVersion, out PTCloseProviderSafeHandle phProvider)
        {
            // A null printer name pins to a null pointer, as in the other string wrappers.
            fixed (char* pszPrinterNameLocal = pszPrinterName)
            {
                HPTPROVIDER phProviderLocal = default;
                HRESULT __result = PTOpenProvider(pszPrinterNameLocal, dwVersion, &phProviderLocal);
                // The provider handle is wrapped whatever the HRESULT is. Callers must check the
                // result, and still dispose the wrapper, before using the provider.
                phProvider = new PTCloseProviderSafeHandle((nint)phProviderLocal, ownsHandle: true);
                return __result;
            }
        }

        /// <summary>
        /// This raw import takes the pinned name and writes the provider through a pointer. The
        /// string overload above is the one to call from managed code.
        /// </summary>
        [LibraryImport("prntvpt.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe partial HRESULT PTOpenProvider(PCWSTR pszPrinterName, uint dwVersion, HPTPROVIDER* phProvider);

        /// <summary>
        /// Takes the raw HPTPROVIDER by value. No SafeHandle overload of it is declared here.
        /// </summary>
        [LibraryImport("prntvpt.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static partial HRESULT PTCloseProvider(HPTPROVIDER hProvider);

        /// <summary>
        /// Converts the print ticket in a stream into a DEVMODE that the provider allocates; the
        /// DEVMODE is freed with PTReleaseMemory. Any error text is not asked for.
        /// </summary>
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe HRESULT PTConvertPrintTicketToDevMode(SafeHandle hProvider, IStream pPrintTicket, EDefaultDevmodeType baseDevmodeType, EPrintTicketScope scope, out uint pcbDevmode, out DEVMODEA* ppDevmode)
        {
            bool hProviderAddRef = false;
            try
            {
                // Both out parameters are pinned so that the native call writes the DEVMODE size
                // and the DEVMODE pointer straight into the caller's variables.
                fixed (uint* pcbDevmodeLocal = &pcbDevmode)
                fixed (DEVMODEA** ppDevmodeLocal = &ppDevmode)
                {
                    HPTPROVIDER hProviderLocal;
                    if (hProvider is object)
                    {
                        hProvider.DangerousAddRef(ref hProviderAddRef);
                        hProviderLocal = (HPTPROVIDER)hProvider.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hProvider));
                    // The trailing null declines the error-message BSTR, so this path has no
                    // string to free. The DEVMODE that ppDevmode points to is provider memory and
                    // stays the caller's to release after this returns.
                    return PTConvertPrintTicketToDevMode(hProviderLocal, pPrintTicket, baseDevmodeType, scope, pcbDevmodeLocal, ppDevmodeLocal, null);
                }
            }
            finally
            {
                if (hProviderAddRef)
                    hProvider.DangerousRelease();
            }
        }

        /// <summary>
        /// The BSTR pointer is optional, which is what allows the wrapper above to pass null for
        /// it.
        /// </summary>
        [LibraryImport("prntvpt.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe partial HRESULT PTConvertPrintTicketToDevMode(HPTPROVIDER hProvider, IStream pPrintTicket, EDefaultDevmodeType baseDevmodeType, EPrintTicketScope scope, uint* pcbDevmode, DEVMODEA** ppDevmode, [Optional] BSTR* pbstrErrorMessage);

        /// <summary>
        /// Writes the printer's capabilities for a print ticket into the pCapabilities stream; any
        /// error text comes back in a SafeHandle that frees it with SysFreeString.
        /// </summary>
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe HRESULT PTGetPrintCapabilities(SafeHandle hProvider, IStream pPrintTicket, IStream pCapabilities, out SysFreeStringSafeHandle pbstrErrorMessage)
        {
            bool hProviderAddRef = false;
            try
            {
                // Filled only after the reference is taken, so the raw value cannot be closed out
                // from under the call.
                HPTPROVIDER hProviderLocal;
                if (hProvider is object)
                {
                    hProvider.DangerousAddRef(ref hProviderAddRef);
                    hProviderLocal = (HPTPROVIDER)hProvider.DangerousGetHandle();
                }
                else
                    throw new ArgumentNullException(nameof(hProvider));
                // Initialized so that the wrapper built below holds a defined value when no
                // message is produced.
                BSTR pbstrErrorMessageLocal = default;
                HRESULT __result = PTGetPrintCapabilities(hProviderLocal, pPrintTicket, pCapabilities, &pbstrErrorMessageLocal);
                // The string is wrapped whether or not the call failed. Disposing the wrapper
                // frees it, so dispose it on both paths.
                pbstrErrorMessage = new SysFreeStringSafeHandle((nint)pbstrErrorMessageLocal, ownsHandle: true);
                return __result;
            }
            finally
            {
                if (hProviderAddRef)
                    hProvider.DangerousRelease();
            }
        }

        /// <summary>
        /// The capabilities are written into the caller's pCapabilities stream, not returned, so
        /// that stream must be writable.
        /// </summary>
        [LibraryImport("prntvpt.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe partial HRESULT PTGetPrintCapabilities(HPTPROVIDER hProvider, IStream pPrintTicket, IStream pCapabilities, [Optional] BSTR* pbstrErrorMessage);

        /// <summary>
        /// Takes void* so that any buffer the provider allocated, such as the DEVMODEA* from the
        /// conversion, can be passed without a cast.
        /// </summary>
        [LibraryImport("prntvpt.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe partial HRESULT PTReleaseMemory(void* pBuffer);

        /// <summary>
        /// Takes the BSTR by value. The caller must not use the string again after passing it here.
        /// </summary>
        [LibraryImport("OLEAUT32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial void SysFreeString([Optional] BSTR bstrString);

        /// <summary>
        /// SetLastError is on, so after a false result Marshal.GetLastWin32Error gives the reason.
        /// </summary>
        [LibraryImport("ADVAPI32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static partial BOOL CloseServiceHandle(SC_HANDLE hSCObject);

        /// <summary>
        /// Opens the service control manager (null names: this machine's active database).
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        [OverloadResolutionPriority(1)]
        internal static unsafe CloseServiceHandleSafeHandle OpenSCManager(string lpMachineName, string lpDatabaseName, uint dwDesiredAccess)
        {
            // Null machine and database names pin to null pointers, and the defaults in the
            // summary rely on that.
            fixed (char* lpDatabaseNameLocal = lpDatabaseName)
            fixed (char* lpMachineNameLocal = lpMachineName)
            {
                SC_HANDLE __result = OpenSCManager(lpMachineNameLocal, lpDatabaseNameLocal, dwDesiredAccess);
                // The handle is wrapped without any check for failure. Callers must test it before
                // use, and because the import sets last error, Marshal.GetLastWin32Error gives the
                // reason.
                return new CloseServiceHandleSafeHandle((nint)__result, ownsHandle: true);
            }
        }

        /// <summary>
        /// Uses the W entry point, which matches the UTF-16 PCWSTR arguments.
        /// </summary>
        [LibraryImport("ADVAPI32.dll", EntryPoint = "OpenSCManagerW", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static partial SC_HANDLE OpenSCManager([Optional] PCWSTR lpMachineName, [Optional] PCWSTR lpDatabaseName, uint dwDesiredAccess);

        /// <summary>
        /// Opens a service by name with the given SERVICE_ rights.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe CloseServiceHandleSafeHandle OpenService(SafeHandle hSCManager, string lpServiceName, uint dwDesiredAccess)
        {
            bool hSCManagerAddRef = false;
            try
            {
                fixed (char* lpServiceNameLocal = lpServiceName)
                {
                    SC_HANDLE hSCManagerLocal;
                    if (hSCManager is object)
                    {
                        // The manager reference is held only for the duration of OpenService. The
                        // service handle that comes back is wrapped separately.
                        hSCManager.DangerousAddRef(ref hSCManagerAddRef);
                        hSCManagerLocal = (SC_HANDLE)hSCManager.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hSCManager));
                    SC_HANDLE __result = OpenService(hSCManagerLocal, lpServiceNameLocal, dwDesiredAccess);
                    // As with OpenSCManager, a failed open still produces an owning wrapper, so
                    // the caller checks it before use.
                    return new CloseServiceHandleSafeHandle((nint)__result, ownsHandle: true);
                }
            }
            finally
            {
                if (hSCManagerAddRef)
                    hSCManager.DangerousRelease();
            }
        }

        [LibraryImport("ADVAPI32.dll", EntryPoint = "OpenServiceW", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static partial SC_HANDLE OpenService(SC_HANDLE hSCManager, PCWSTR lpServiceName, uint dwDesiredAccess);

        /// <summary>
        /// Asks the service to start, with optional arguments.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL StartService(SafeHandle hService, [Optional] ReadOnlySpan<PCWSTR> lpServiceArgVectors)
        {
            bool hServiceAddRef = false;
            try
            {
                // An empty span pins to a null pointer, and its length of 0 becomes the argument
                // count, so the service starts with no arguments.
                fixed (PCWSTR* lpServiceArgVectorsLocal = lpServiceArgVectors)
                {
                    SC_HANDLE hServiceLocal;
                    if (hService is object)
                    {
                        hService.DangerousAddRef(ref hServiceAddRef);
                        hServiceLocal = (SC_HANDLE)hService.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hService));
                    // The argument count comes from the span length, so it always matches the
                    // pointer array that is passed.
                    return StartService(hServiceLocal, (uint)lpServiceArgVectors.Length, lpServiceArgVectorsLocal);
                }
            }
            finally
            {
                if (hServiceAddRef)
                    hService.DangerousRelease();
            }
        }

        [LibraryImport("ADVAPI32.dll", EntryPoint = "StartServiceW", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe partial BOOL StartService(SC_HANDLE hService, uint dwNumServiceArgs, [Optional] PCWSTR* lpServiceArgVectors);

        /// <summary>
        /// Reads the service's current status.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL QueryServiceStatus(SafeHandle hService, out SERVICE_STATUS lpServiceStatus)
        {
            bool hServiceAddRef = false;
            try
            {
                // The out struct is pinned in place, so the native call writes the status directly
                // into the caller's variable.
                fixed (SERVICE_STATUS* lpServiceStatusLocal = &lpServiceStatus)
                {
                    SC_HANDLE hServiceLocal;
                    if (hService is object)
                    {
                        hService.DangerousAddRef(ref hServiceAddRef);
                        hServiceLocal = (SC_HANDLE)hService.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hService));
                    return QueryServiceStatus(hServiceLocal, lpServiceStatusLocal);
                }
            }
            finally
            {
                if (hServiceAddRef)
                    hService.DangerousRelease();
            }
        }

        [LibraryImport("ADVAPI32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe partial BOOL QueryServiceStatus(SC_HANDLE hService, SERVICE_STATUS* lpServiceStatus);

        /// <summary>
        /// Sends a control code (such as SERVICE_CONTROL_STOP) and reads back the latest status.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL ControlService(SafeHandle hService, uint dwControl, out SERVICE_STATUS lpServiceStatus)
        {
            bool hServiceAddRef = false;
            try
            {
                // The status is pinned in the same way as in QueryServiceStatus. It is filled even
                // for a control code that only asks for an update.
                fixed (SERVICE_STATUS* lpServiceStatusLocal = &lpServiceStatus)
                {
                    SC_HANDLE hServiceLocal;
                    if (hService is object)
                    {
                        hService.DangerousAddRef(ref hServiceAddRef);
                        hServiceLocal = (SC_HANDLE)hService.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hService));
                    return ControlService(hServiceLocal, dwControl, lpServiceStatusLocal);
                }
            }
            finally
            {
                if (hServiceAddRef)
                    hService.DangerousRelease();
            }
        }

        [LibraryImport("ADVAPI32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe partial BOOL ControlService(SC_HANDLE hService, uint dwControl, SERVICE_STATUS* lpServiceStatus);

        /// <summary>
        /// Registers a one-shot status notification; returns a Win32 error code (0 on success). The
        /// callback runs as an APC, so the calling thread must later wait alertably.
        /// </summary>
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe uint NotifyServiceStatusChange(SafeHandle hService, SERVICE_NOTIFY dwNotifyMask, SERVICE_NOTIFY_2W* pNotifyBuffer)
        {
            bool hServiceAddRef = false;
            try
            {
                // pNotifyBuffer is a raw pointer that this method does not pin. The caller must
                // keep that buffer at a fixed address until the callback runs.
                SC_HANDLE hServiceLocal;
                if (hService is object)
                {
                    hService.DangerousAddRef(ref hServiceAddRef);
                    hServiceLocal = (SC_HANDLE)hService.DangerousGetHandle();
                }
                else
                    throw new ArgumentNullException(nameof(hService));
                // The reference on the service handle ends when this returns, not when the
                // notification fires. The handle must stay open until then.
                return NotifyServiceStatusChange(hServiceLocal, dwNotifyMask, pNotifyBuffer);
            }
            finally
            {
                if (hServiceAddRef)
                    hService.DangerousRelease();
            }
        }

        /// <summary>
        /// This import has no SetLastError, because the error code comes back as the return value
        /// instead.
        /// </summary>
        [LibraryImport("ADVAPI32.dll", EntryPoint = "NotifyServiceStatusChangeW")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static unsafe partial uint NotifyServiceStatusChange(SC_HANDLE hService, SERVICE_NOTIFY dwNotifyMask, SERVICE_NOTIFY_2W* pNotifyBuffer);
    }
}
