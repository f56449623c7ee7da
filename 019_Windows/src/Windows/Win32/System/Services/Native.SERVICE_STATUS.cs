namespace Windows.Win32.System.Services;

/// <summary>
/// The current state of a service (dwCurrentState of SERVICE_STATUS).
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/winsvc/ns-winsvc-service_status"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum SERVICE_STATUS_CURRENT_STATE : uint
{
    SERVICE_STOPPED = 1U,
    SERVICE_START_PENDING = 2U,
    SERVICE_STOP_PENDING = 3U,
    SERVICE_RUNNING = 4U,
    SERVICE_CONTINUE_PENDING = 5U,
    SERVICE_PAUSE_PENDING = 6U,
    SERVICE_PAUSED = 7U,
}

/// <summary>
/// The status of a service, as returned by QueryServiceStatus and ControlService.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/winsvc/ns-winsvc-service_status"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct SERVICE_STATUS
{
    internal uint dwServiceType;

    internal SERVICE_STATUS_CURRENT_STATE dwCurrentState;

    internal uint dwControlsAccepted;

    internal uint dwWin32ExitCode;

    internal uint dwServiceSpecificExitCode;

    internal uint dwCheckPoint;

    internal uint dwWaitHint;
}

/// <summary>
/// SERVICE_STATUS with the process id and flags of the process that hosts the service.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/winsvc/ns-winsvc-service_status_process"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct SERVICE_STATUS_PROCESS
{
    internal uint dwServiceType;

    internal SERVICE_STATUS_CURRENT_STATE dwCurrentState;

    internal uint dwControlsAccepted;

    internal uint dwWin32ExitCode;

    internal uint dwServiceSpecificExitCode;

    internal uint dwCheckPoint;

    internal uint dwWaitHint;

    internal uint dwProcessId;

    internal uint dwServiceFlags;
}

/// <summary>
/// The status changes NotifyServiceStatusChange reports (dwNotifyMask).
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/winsvc/nf-winsvc-notifyservicestatuschangew"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum SERVICE_NOTIFY : uint
{
    SERVICE_NOTIFY_STOPPED = 0x00000001,
    SERVICE_NOTIFY_START_PENDING = 0x00000002,
    SERVICE_NOTIFY_STOP_PENDING = 0x00000004,
    SERVICE_NOTIFY_RUNNING = 0x00000008,
    SERVICE_NOTIFY_CONTINUE_PENDING = 0x00000010,
    SERVICE_NOTIFY_PAUSE_PENDING = 0x00000020,
    SERVICE_NOTIFY_PAUSED = 0x00000040,
    SERVICE_NOTIFY_CREATED = 0x00000080,
    SERVICE_NOTIFY_DELETED = 0x00000100,
    SERVICE_NOTIFY_DELETE_PENDING = 0x00000200,
}

/// <summary>
/// The callback and its context for NotifyServiceStatusChange; the service control manager fills
/// in the status before it queues the callback as an APC.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/winsvc/ns-winsvc-service_notify_2w"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal unsafe partial struct SERVICE_NOTIFY_2W
{
    internal uint dwVersion;

    internal delegate* unmanaged[Stdcall]<void*, void> pfnNotifyCallback;

    internal void* pContext;

    internal uint dwNotificationStatus;

    internal SERVICE_STATUS_PROCESS ServiceStatus;

    internal uint dwNotificationTriggered;

    internal global::Windows.Win32.Foundation.PWSTR pszServiceNames;
}
