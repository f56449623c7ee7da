/*
 * Declares the raw Windows entry points and constants the library uses to find, watch and drive
 * printers. Configuration Manager calls walk and watch the device tree; spooler calls list and
 * control printers, jobs, drivers and ports; GDI calls create printer device contexts and draw
 * bitmaps onto pages; print-ticket calls turn tickets into DEVMODEs; and service-control calls
 * start, stop and watch services. Most variable-size queries use two calls: the first, with no
 * buffer, reports the size, then the caller allocates and calls again, retrying if the size grew
 * in between. Handles cross as void* and BOOL results as int, so nonzero means success, while
 * several calls return an HRESULT or Win32 error code instead. Every handle or buffer the system
 * hands back has a matching release call declared here, and each must be released exactly once.
 */
using global::Windows.Win32.Devices.DeviceAndDriverInstallation;
using global::Windows.Win32.Devices.Properties;
using global::Windows.Win32.Foundation;
using global::Windows.Win32.Graphics.Gdi;
using global::Windows.Win32.Graphics.Printing;
using global::Windows.Win32.Storage.FileSystem;
using global::Windows.Win32.Storage.Xps;
using global::Windows.Win32.System.Services;
using global::Windows.Win32.UI.WindowsAndMessaging;
using global::System.Runtime.InteropServices;

namespace Windows.Win32 {
    internal static partial class PInvoke {
        /// <summary>
        /// Values for the ulFlags of CM_Query_And_Remove_SubTree_Native, choosing whether the
        /// system may show its own removal UI to the user.
        /// </summary>
        internal const uint CM_REMOVE_UI_OK = 0u;
        internal const uint CM_REMOVE_UI_NOT_OK = 1u;
        /// <summary>
        /// Filter flags for CM_Get_Device_ID_List and CM_Get_Device_ID_List_Size, which must get
        /// the same filter and flags or the size will not match the list. NONE lists every device
        /// ID and ignores pszFilter. ENUMERATOR and SERVICE take pszFilter as an enumerator or
        /// service name. The relation filters take it as a device instance ID and return that
        /// device's related devices.
        /// </summary>
        internal const uint CM_GETIDLIST_FILTER_NONE = 0u;
        internal const uint CM_GETIDLIST_FILTER_ENUMERATOR = 1u;
        internal const uint CM_GETIDLIST_FILTER_SERVICE = 2u;
        internal const uint CM_GETIDLIST_FILTER_EJECTRELATIONS = 4u;
        internal const uint CM_GETIDLIST_FILTER_REMOVALRELATIONS = 8u;
        internal const uint CM_GETIDLIST_FILTER_POWERRELATIONS = 16u;
        internal const uint CM_GETIDLIST_FILTER_BUSRELATIONS = 32u;
        /// <summary>
        /// DONOTGENERATE's bits lie inside FILTER_BITS (both share the 0x10000000 bit), so a mask
        /// taken with FILTER_BITS keeps it.
        /// </summary>
        internal const uint CM_GETIDLIST_DONOTGENERATE = 268435520u;
        internal const uint CM_GETIDLIST_FILTER_BITS = 268435583u;
        internal const uint CM_GETIDLIST_FILTER_TRANSPORTRELATIONS = 128u;
        internal const uint CM_GETIDLIST_FILTER_PRESENT = 256u;
        internal const uint CM_GETIDLIST_FILTER_CLASS = 512u;
        /// <summary>
        /// Maximum path length in UTF-16 chars, including the terminator; a usual size for fixed
        /// char buffers such as the destination INF path of UploadPrinterDriverPackage_Native.
        /// </summary>
        internal const uint MAX_PATH = 260u;
        /// <summary>
        /// JOB_STATUS_ values are separate bits of a job's Status field. Test them with a bitwise
        /// AND, never with equality, since several can be set at once (for example PRINTING |
        /// PAPEROUT = 80).
        /// </summary>
        internal const uint JOB_STATUS_PAUSED = 1u;
        internal const uint JOB_STATUS_ERROR = 2u;
        internal const uint JOB_STATUS_DELETING = 4u;
        internal const uint JOB_STATUS_SPOOLING = 8u;
        internal const uint JOB_STATUS_PRINTING = 16u;
        internal const uint JOB_STATUS_OFFLINE = 32u;
        internal const uint JOB_STATUS_PAPEROUT = 64u;
        internal const uint JOB_STATUS_PRINTED = 128u;
        internal const uint JOB_STATUS_DELETED = 256u;
        internal const uint JOB_STATUS_BLOCKED_DEVQ = 512u;
        internal const uint JOB_STATUS_USER_INTERVENTION = 1024u;
        internal const uint JOB_STATUS_RESTART = 2048u;
        internal const uint JOB_STATUS_COMPLETE = 4096u;
        internal const uint JOB_STATUS_RETAINED = 8192u;
        internal const uint JOB_STATUS_RENDERING_LOCALLY = 16384u;
        /// <summary>
        /// JOB_CONTROL_ values are sequential command codes for the Command argument of
        /// SetJob_Native, not bit flags, so exactly one is passed per call and they must not be
        /// ORed together.
        /// </summary>
        internal const uint JOB_CONTROL_PAUSE = 1u;
        internal const uint JOB_CONTROL_RESUME = 2u;
        internal const uint JOB_CONTROL_CANCEL = 3u;
        internal const uint JOB_CONTROL_RESTART = 4u;
        internal const uint JOB_CONTROL_DELETE = 5u;
        internal const uint JOB_CONTROL_SENT_TO_PRINTER = 6u;
        internal const uint JOB_CONTROL_LAST_PAGE_EJECTED = 7u;
        internal const uint JOB_CONTROL_RETAIN = 8u;
        internal const uint JOB_CONTROL_RELEASE = 9u;
        internal const uint JOB_CONTROL_SEND_TOAST = 10u;
        internal const uint JOB_CONTROL_PENDING_ON_DEVICE = 11u;
        /// <summary>
        /// PRINTER_ENUM_ flags pick which printers EnumPrinters_Native returns. LOCAL | CONNECTIONS
        /// = 6 lists both the local printers and the per-user connections.
        /// </summary>
        internal const uint PRINTER_ENUM_DEFAULT = 1u;
        internal const uint PRINTER_ENUM_LOCAL = 2u;
        internal const uint PRINTER_ENUM_CONNECTIONS = 4u;
        /// <summary>
        /// FAVORITE has the same value as CONNECTIONS, so a flags word cannot tell the two apart.
        /// </summary>
        internal const uint PRINTER_ENUM_FAVORITE = 4u;
        internal const uint PRINTER_ENUM_NAME = 8u;
        internal const uint PRINTER_ENUM_REMOTE = 16u;
        internal const uint PRINTER_ENUM_SHARED = 32u;
        internal const uint PRINTER_ENUM_NETWORK = 64u;
        internal const uint PRINTER_ENUM_EXPAND = 16384u;
        internal const uint PRINTER_ENUM_CONTAINER = 32768u;
        /// <summary>
        /// ICONMASK is ICON1 through ICON8 ORed together (bits 16 to 23), so (Flags &amp; ICONMASK)
        /// isolates the icon hint of an enumerated entry.
        /// </summary>
        internal const uint PRINTER_ENUM_ICONMASK = 16711680u;
        internal const uint PRINTER_ENUM_ICON1 = 65536u;
        internal const uint PRINTER_ENUM_ICON2 = 131072u;
        internal const uint PRINTER_ENUM_ICON3 = 262144u;
        internal const uint PRINTER_ENUM_ICON4 = 524288u;
        internal const uint PRINTER_ENUM_ICON5 = 1048576u;
        internal const uint PRINTER_ENUM_ICON6 = 2097152u;
        internal const uint PRINTER_ENUM_ICON7 = 4194304u;
        internal const uint PRINTER_ENUM_ICON8 = 8388608u;
        internal const uint PRINTER_ENUM_HIDE = 16777216u;
        internal const uint PRINTER_ENUM_CATEGORY_ALL = 33554432u;
        internal const uint PRINTER_ENUM_CATEGORY_3D = 67108864u;
        /// <summary>
        /// The command code for SetPrinter_Native at level 0 with a null buffer; it removes every
        /// job queued on the printer.
        /// </summary>
        internal const uint PRINTER_CONTROL_PURGE = 3u;
        /// <summary>
        /// PRINTER_ATTRIBUTE_ bits of a printer's Attributes field. Like the status bits, several
        /// are set at once and must be tested individually.
        /// </summary>
        internal const uint PRINTER_ATTRIBUTE_QUEUED = 1u;
        internal const uint PRINTER_ATTRIBUTE_DIRECT = 2u;
        internal const uint PRINTER_ATTRIBUTE_DEFAULT = 4u;
        internal const uint PRINTER_ATTRIBUTE_SHARED = 8u;
        internal const uint PRINTER_ATTRIBUTE_NETWORK = 16u;
        internal const uint PRINTER_ATTRIBUTE_HIDDEN = 32u;
        internal const uint PRINTER_ATTRIBUTE_LOCAL = 64u;
        internal const uint PRINTER_ATTRIBUTE_ENABLE_DEVQ = 128u;
        internal const uint PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS = 256u;
        internal const uint PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST = 512u;
        internal const uint PRINTER_ATTRIBUTE_WORK_OFFLINE = 1024u;
        internal const uint PRINTER_ATTRIBUTE_ENABLE_BIDI = 2048u;
        internal const uint PRINTER_ATTRIBUTE_RAW_ONLY = 4096u;
        internal const uint PRINTER_ATTRIBUTE_PUBLISHED = 8192u;
        internal const uint PRINTER_ATTRIBUTE_FAX = 16384u;
        internal const uint PRINTER_ATTRIBUTE_TS = 32768u;
        internal const uint PRINTER_ATTRIBUTE_PUSHED_USER = 131072u;
        internal const uint PRINTER_ATTRIBUTE_PUSHED_MACHINE = 262144u;
        internal const uint PRINTER_ATTRIBUTE_MACHINE = 524288u;
        internal const uint PRINTER_ATTRIBUTE_FRIENDLY_NAME = 1048576u;
        internal const uint PRINTER_ATTRIBUTE_TS_GENERIC_DRIVER = 2097152u;
        internal const uint PRINTER_ATTRIBUTE_PER_USER = 4194304u;
        internal const uint PRINTER_ATTRIBUTE_ENTERPRISE_CLOUD = 8388608u;
        /// <summary>
        /// Flag for the printer-notify options that are passed back through
        /// FindNextPrinterChangeNotification_Native. It asks for a full snapshot of every watched
        /// field instead of only the changes, which is needed after notifications were lost.
        /// </summary>
        internal const uint PRINTER_NOTIFY_OPTIONS_REFRESH = 1u;
        /// <summary>
        /// DPD_ bits for the dwDeleteFlag of DeletePrinterDriverEx_Native. When SPECIFIC_VERSION is
        /// set, dwVersionFlag names the driver version to remove.
        /// </summary>
        internal const uint DPD_DELETE_UNUSED_FILES = 1u;
        internal const uint DPD_DELETE_SPECIFIC_VERSION = 2u;
        internal const uint DPD_DELETE_ALL_FILES = 4u;
        /// <summary>
        /// PORT_TYPE_ bits describing a port in level-2 port info from EnumPorts_Native; a port may
        /// carry several (for example WRITE | READ = 3).
        /// </summary>
        internal const uint PORT_TYPE_WRITE = 1u;
        internal const uint PORT_TYPE_READ = 2u;
        internal const uint PORT_TYPE_REDIRECTED = 4u;
        internal const uint PORT_TYPE_NET_ATTACHED = 8u;
        /// <summary>
        /// UPDP_ bits for the dwFlags of UploadPrinterDriverPackage_Native.
        /// </summary>
        internal const uint UPDP_SILENT_UPLOAD = 1u;
        internal const uint UPDP_UPLOAD_ALWAYS = 2u;
        internal const uint UPDP_CHECK_DRIVERSTORE = 4u;
        /// <summary>
        /// Flag for the dwFlags of InstallPrinterDriverFromPackage_Native.
        /// </summary>
        internal const uint IPDFP_COPY_ALL_FILES = 1u;
        /// <summary>
        /// PRINTER_CHANGE_ bits form both the filter given to
        /// FindFirstPrinterChangeNotification_Native and the pdwChange value reported by
        /// FindNextPrinterChangeNotification_Native. The group masks below are the ORs of their
        /// members.
        /// </summary>
        internal const uint PRINTER_CHANGE_ADD_PRINTER = 1u;
        internal const uint PRINTER_CHANGE_SET_PRINTER = 2u;
        internal const uint PRINTER_CHANGE_DELETE_PRINTER = 4u;
        internal const uint PRINTER_CHANGE_FAILED_CONNECTION_PRINTER = 8u;
        /// <summary>
        /// Mask for the whole low byte (bits 0 to 7), covering ADD, SET, DELETE and
        /// FAILED_CONNECTION printer changes.
        /// </summary>
        internal const uint PRINTER_CHANGE_PRINTER = 255u;
        internal const uint PRINTER_CHANGE_ADD_JOB = 256u;
        internal const uint PRINTER_CHANGE_SET_JOB = 512u;
        internal const uint PRINTER_CHANGE_DELETE_JOB = 1024u;
        internal const uint PRINTER_CHANGE_WRITE_JOB = 2048u;
        /// <summary>
        /// 65280 is 256 + 512 + 1024 + 2048 plus the other bits of the second byte, so any job add,
        /// set, delete or write event tests true against it.
        /// </summary>
        internal const uint PRINTER_CHANGE_JOB = 65280u;
        internal const uint PRINTER_CHANGE_ADD_FORM = 65536u;
        internal const uint PRINTER_CHANGE_SET_FORM = 131072u;
        internal const uint PRINTER_CHANGE_DELETE_FORM = 262144u;
        /// <summary>
        /// 458752 = 65536 + 131072 + 262144, the three form bits.
        /// </summary>
        internal const uint PRINTER_CHANGE_FORM = 458752u;
        internal const uint PRINTER_CHANGE_ADD_PORT = 1048576u;
        internal const uint PRINTER_CHANGE_CONFIGURE_PORT = 2097152u;
        internal const uint PRINTER_CHANGE_DELETE_PORT = 4194304u;
        /// <summary>
        /// 7340032 = 1048576 + 2097152 + 4194304, the three port bits.
        /// </summary>
        internal const uint PRINTER_CHANGE_PORT = 7340032u;
        internal const uint PRINTER_CHANGE_ADD_PRINT_PROCESSOR = 16777216u;
        internal const uint PRINTER_CHANGE_DELETE_PRINT_PROCESSOR = 67108864u;
        /// <summary>
        /// 117440512 spans bits 24 to 26; it contains the ADD (16777216) and DELETE (67108864)
        /// print-processor bits and also the bit between them.
        /// </summary>
        internal const uint PRINTER_CHANGE_PRINT_PROCESSOR = 117440512u;
        internal const uint PRINTER_CHANGE_SERVER = 134217728u;
        internal const uint PRINTER_CHANGE_ADD_PRINTER_DRIVER = 268435456u;
        internal const uint PRINTER_CHANGE_SET_PRINTER_DRIVER = 536870912u;
        internal const uint PRINTER_CHANGE_DELETE_PRINTER_DRIVER = 1073741824u;
        /// <summary>
        /// 1879048192 = 268435456 + 536870912 + 1073741824, the three driver bits.
        /// </summary>
        internal const uint PRINTER_CHANGE_PRINTER_DRIVER = 1879048192u;
        /// <summary>
        /// The top bit, reported in pdwChange when a wait on the change handle ended by timeout
        /// rather than by an event; it is never a filter bit.
        /// </summary>
        internal const uint PRINTER_CHANGE_TIMEOUT = 2147483648u;
        /// <summary>
        /// ALL is 0x7F77FFFF: every group mask plus SERVER, but not TIMEOUT, since the top bit is
        /// clear.
        /// </summary>
        internal const uint PRINTER_CHANGE_ALL = 2138570751u;
        /// <summary>
        /// PRINTER_STATUS_ bits of a printer's Status field; zero means no condition is reported,
        /// and several bits (such as PAPER_OUT | OFFLINE = 144) can be set together.
        /// </summary>
        internal const uint PRINTER_STATUS_PAUSED = 1u;
        internal const uint PRINTER_STATUS_ERROR = 2u;
        internal const uint PRINTER_STATUS_PENDING_DELETION = 4u;
        internal const uint PRINTER_STATUS_PAPER_JAM = 8u;
        internal const uint PRINTER_STATUS_PAPER_OUT = 16u;
        internal const uint PRINTER_STATUS_MANUAL_FEED = 32u;
        internal const uint PRINTER_STATUS_PAPER_PROBLEM = 64u;
        internal const uint PRINTER_STATUS_OFFLINE = 128u;
        internal const uint PRINTER_STATUS_IO_ACTIVE = 256u;
        internal const uint PRINTER_STATUS_BUSY = 512u;
        internal const uint PRINTER_STATUS_PRINTING = 1024u;
        internal const uint PRINTER_STATUS_OUTPUT_BIN_FULL = 2048u;
        internal const uint PRINTER_STATUS_NOT_AVAILABLE = 4096u;
        internal const uint PRINTER_STATUS_WAITING = 8192u;
        internal const uint PRINTER_STATUS_PROCESSING = 16384u;
        internal const uint PRINTER_STATUS_INITIALIZING = 32768u;
        internal const uint PRINTER_STATUS_WARMING_UP = 65536u;
        internal const uint PRINTER_STATUS_TONER_LOW = 131072u;
        internal const uint PRINTER_STATUS_NO_TONER = 262144u;
        internal const uint PRINTER_STATUS_PAGE_PUNT = 524288u;
        internal const uint PRINTER_STATUS_USER_INTERVENTION = 1048576u;
        internal const uint PRINTER_STATUS_OUT_OF_MEMORY = 2097152u;
        internal const uint PRINTER_STATUS_DOOR_OPEN = 4194304u;
        internal const uint PRINTER_STATUS_SERVER_UNKNOWN = 8388608u;
        internal const uint PRINTER_STATUS_POWER_SAVE = 16777216u;
        internal const uint PRINTER_STATUS_SERVER_OFFLINE = 33554432u;
        internal const uint PRINTER_STATUS_DRIVER_UPDATE_NEEDED = 67108864u;
        /// <summary>
        /// Notification type values for printer-notify options and info entries. A field index
        /// means something only together with its type, so both must be checked.
        /// </summary>
        internal const uint JOB_NOTIFY_TYPE = 1u;
        /// <summary>
        /// Shares the value 0 with PRINTER_NOTIFY_FIELD_SERVER_NAME; only the entry's type tells
        /// them apart.
        /// </summary>
        internal const uint JOB_NOTIFY_FIELD_PRINTER_NAME = 0u;
        internal const uint PRINTER_NOTIFY_TYPE = 0u;
        /// <summary>
        /// Field indexes for printer notifications, used both to request fields in the options and
        /// to identify each returned entry. They run 0 to 28 with no gaps.
        /// </summary>
        internal const uint PRINTER_NOTIFY_FIELD_SERVER_NAME = 0u;
        internal const uint PRINTER_NOTIFY_FIELD_PRINTER_NAME = 1u;
        internal const uint PRINTER_NOTIFY_FIELD_SHARE_NAME = 2u;
        internal const uint PRINTER_NOTIFY_FIELD_PORT_NAME = 3u;
        internal const uint PRINTER_NOTIFY_FIELD_DRIVER_NAME = 4u;
        internal const uint PRINTER_NOTIFY_FIELD_COMMENT = 5u;
        internal const uint PRINTER_NOTIFY_FIELD_LOCATION = 6u;
        internal const uint PRINTER_NOTIFY_FIELD_DEVMODE = 7u;
        internal const uint PRINTER_NOTIFY_FIELD_SEPFILE = 8u;
        internal const uint PRINTER_NOTIFY_FIELD_PRINT_PROCESSOR = 9u;
        internal const uint PRINTER_NOTIFY_FIELD_PARAMETERS = 10u;
        internal const uint PRINTER_NOTIFY_FIELD_DATATYPE = 11u;
        internal const uint PRINTER_NOTIFY_FIELD_SECURITY_DESCRIPTOR = 12u;
        internal const uint PRINTER_NOTIFY_FIELD_ATTRIBUTES = 13u;
        internal const uint PRINTER_NOTIFY_FIELD_PRIORITY = 14u;
        internal const uint PRINTER_NOTIFY_FIELD_DEFAULT_PRIORITY = 15u;
        internal const uint PRINTER_NOTIFY_FIELD_START_TIME = 16u;
        internal const uint PRINTER_NOTIFY_FIELD_UNTIL_TIME = 17u;
        internal const uint PRINTER_NOTIFY_FIELD_STATUS = 18u;
        internal const uint PRINTER_NOTIFY_FIELD_STATUS_STRING = 19u;
        internal const uint PRINTER_NOTIFY_FIELD_CJOBS = 20u;
        internal const uint PRINTER_NOTIFY_FIELD_AVERAGE_PPM = 21u;
        internal const uint PRINTER_NOTIFY_FIELD_TOTAL_PAGES = 22u;
        internal const uint PRINTER_NOTIFY_FIELD_PAGES_PRINTED = 23u;
        internal const uint PRINTER_NOTIFY_FIELD_TOTAL_BYTES = 24u;
        internal const uint PRINTER_NOTIFY_FIELD_BYTES_PRINTED = 25u;
        internal const uint PRINTER_NOTIFY_FIELD_OBJECT_GUID = 26u;
        internal const uint PRINTER_NOTIFY_FIELD_FRIENDLY_NAME = 27u;
        internal const uint PRINTER_NOTIFY_FIELD_BRANCH_OFFICE_PRINTING = 28u;
        /// <summary>
        /// The DEVMODE paper-size code for a custom size; with it, the paper length and width
        /// fields of the DEVMODE give the size.
        /// </summary>
        internal const uint DMPAPER_USER = 256u;
        /// <summary>
        /// Orientation codes for the DEVMODE orientation field; they are values, not flags.
        /// </summary>
        internal const uint DMORIENT_PORTRAIT = 1u;
        internal const uint DMORIENT_LANDSCAPE = 2u;
        /// <summary>
        /// Message code broadcast through SendMessageTimeout_Native to tell top-level windows that
        /// a system setting changed.
        /// </summary>
        internal const uint WM_SETTINGCHANGE = 26u;
        /// <summary>
        /// 983103 = 0xF003F: the low six bits are the six SC_MANAGER_ rights below (1 + 2 + 4 + 8 +
        /// 16 + 32 = 63), plus the standard required rights. It needs administrative rights,
        /// whereas CONNECT alone is enough to call OpenService_Native.
        /// </summary>
        internal const uint SC_MANAGER_ALL_ACCESS = 983103u;
        internal const uint SC_MANAGER_CONNECT = 1u;
        internal const uint SC_MANAGER_CREATE_SERVICE = 2u;
        internal const uint SC_MANAGER_ENUMERATE_SERVICE = 4u;
        internal const uint SC_MANAGER_LOCK = 8u;
        internal const uint SC_MANAGER_QUERY_LOCK_STATUS = 16u;
        internal const uint SC_MANAGER_MODIFY_BOOT_CONFIG = 32u;
        /// <summary>
        /// Access rights requested from OpenService_Native. A handle lacks any right not asked for
        /// here, so stopping needs SERVICE_STOP, starting needs SERVICE_START, and
        /// QueryServiceStatus_Native or status notifications need SERVICE_QUERY_STATUS.
        /// </summary>
        internal const uint SERVICE_STOP = 32u;
        internal const uint SERVICE_START = 16u;
        internal const uint SERVICE_QUERY_STATUS = 4u;
        /// <summary>
        /// Control code for ControlService_Native that asks the service to stop. The call returns
        /// once the request is sent, so callers poll or wait for the stopped state.
        /// </summary>
        internal const uint SERVICE_CONTROL_STOP = 1u;
        /// <summary>
        /// The version value that must be stored in the SERVICE_NOTIFY_2W buffer passed to
        /// NotifyServiceStatusChange_Native.
        /// </summary>
        internal const uint SERVICE_NOTIFY_STATUS_CHANGE = 2u;
        /// <summary>
        /// Flag for SetFileCompletionNotificationModes_Native. That function's Flags parameter is a
        /// byte, so this uint must be cast. Once set, the system does not signal the file handle
        /// itself when an I/O completes, so waits must use the event in the overlapped structure.
        /// </summary>
        internal const uint FILE_SKIP_SET_EVENT_ON_HANDLE = 2u;

        /// <summary>
        /// Fills Buffer with a double-null-terminated list of device instance IDs; for example, IDs
        /// "A" and "BC" arrive as "A\0BC\0\0", six chars. BufferLen is in chars and must come from
        /// CM_Get_Device_ID_List_Size with the same filter and flags. If devices appear in between,
        /// the call returns CR_BUFFER_SMALL and the size must be fetched again.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_ID_ListW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern CONFIGRET CM_Get_Device_ID_List([Optional] PCWSTR pszFilter, PZZWSTR Buffer, uint BufferLen, uint ulFlags);
    
        /// <summary>
        /// Writes to pulLen the number of chars the matching CM_Get_Device_ID_List call needs,
        /// final terminator included. The value is an upper bound, so the list may end early inside
        /// the buffer.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_ID_List_SizeW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Device_ID_List_Size(uint* pulLen, [Optional] PCWSTR pszFilter, uint ulFlags);
    
        /// <summary>
        /// CM_Get_Child, CM_Get_Parent and CM_Get_Sibling walk the device tree by devnode handle.
        /// Each writes the related node to pdnDevInst, or returns CR_NO_SUCH_DEVNODE when there is
        /// none, which is how a loop over siblings ends.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Child", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Child(uint* pdnDevInst, uint dnDevInst, uint ulFlags);
    
        /// <summary>
        /// Parent lookup; called on the root node it returns CR_NO_SUCH_DEVNODE, so an upward walk
        /// stops there.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Parent", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Parent(uint* pdnDevInst, uint dnDevInst, uint ulFlags);
    
        /// <summary>
        /// Walks children in order: start with the node from CM_Get_Child, then call this
        /// repeatedly on the last result until it fails.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Sibling", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Sibling(uint* pdnDevInst, uint dnDevInst, uint ulFlags);
    
        /// <summary>
        /// Reports the length of a devnode's instance ID in chars without the terminator, so the
        /// buffer for CM_Get_Device_ID_Native must be one char longer. For example, a size of 20
        /// needs 21 chars.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_ID_Size", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Device_ID_Size(uint* pulLen, uint dnDevInst, uint ulFlags);
    
        /// <summary>
        /// Reads one property of a device interface by key. First call with a null PropertyBuffer
        /// to get CR_BUFFER_SMALL and the byte size in PropertyBufferSize, then allocate and call
        /// again. PropertyType tells how to read the bytes (string, string list, GUID and so on).
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_Interface_PropertyW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern unsafe CONFIGRET CM_Get_Device_Interface_Property(PCWSTR pszDeviceInterface, DEVPROPKEY* PropertyKey, DEVPROPTYPE* PropertyType, [Optional] byte* PropertyBuffer, uint* PropertyBufferSize, uint ulFlags);
    
        /// <summary>
        /// Lists the property keys a device interface has. A first call with a null array returns
        /// CR_BUFFER_SMALL and the count in PropertyKeyCount, counted in keys rather than bytes.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_Interface_Property_KeysW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern unsafe CONFIGRET CM_Get_Device_Interface_Property_Keys(PCWSTR pszDeviceInterface, [Optional] DEVPROPKEY* PropertyKeyArray, uint* PropertyKeyCount, uint ulFlags);
    
        /// <summary>
        /// The devnode counterpart of CM_Get_Device_Interface_Property, with the same null-buffer
        /// sizing call and byte-counted PropertyBufferSize.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_DevNode_PropertyW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern unsafe CONFIGRET CM_Get_DevNode_Property(uint dnDevInst, DEVPROPKEY* PropertyKey, DEVPROPTYPE* PropertyType, [Optional] byte* PropertyBuffer, uint* PropertyBufferSize, uint ulFlags);
    
        /// <summary>
        /// The devnode counterpart of CM_Get_Device_Interface_Property_Keys; the count is in keys.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_DevNode_Property_Keys", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern unsafe CONFIGRET CM_Get_DevNode_Property_Keys(uint dnDevInst, [Optional] DEVPROPKEY* PropertyKeyArray, uint* PropertyKeyCount, uint ulFlags);
    
        /// <summary>
        /// Writes the devnode's status bits and, when a problem bit is set, its problem code. The
        /// problem number has meaning only when the status reports a problem.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_DevNode_Status", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_DevNode_Status(CM_DEVNODE_STATUS_FLAGS* pulStatus, CM_PROB* pulProblemNumber, uint dnDevInst, uint ulFlags);
    
        /// <summary>
        /// Writes the node's depth in the tree, where the root is 0 and each child is one deeper
        /// than its parent.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Depth", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Depth(uint* pulDepth, uint dnDevInst, uint ulFlags);
    
        /// <summary>
        /// Registers pCallback for device events matching pFilter and writes a handle to
        /// pNotifyContext. The callback must be an unmanaged-callable static method; it runs on a
        /// system thread and gets pContext back unchanged. Whatever pContext refers to must stay
        /// alive until CM_Unregister_Notification_Native returns for that handle, or the callback
        /// may touch freed memory.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Register_Notification", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
        internal static extern unsafe CONFIGRET CM_Register_Notification(CM_NOTIFY_FILTER* pFilter, [Optional] void* pContext, delegate* unmanaged[Stdcall]<HCMNOTIFICATION, void*, CM_NOTIFY_ACTION, CM_NOTIFY_EVENT_DATA*, uint, uint> pCallback, HCMNOTIFICATION* pNotifyContext);
    
        /// <summary>
        /// Removes the devnode and its subtree from the system; the device is detected again the
        /// next time the bus is enumerated.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Uninstall_DevNode", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern CONFIGRET CM_Uninstall_DevNode(uint dnDevInst, uint ulFlags);
    
        /// <summary>
        /// Asks the bus to enumerate the node again, so removed or new children reappear. The flags
        /// choose synchronous versus queued behaviour.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Reenumerate_DevNode", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern CONFIGRET CM_Reenumerate_DevNode(uint dnDevInst, CM_REENUMERATE_FLAGS ulFlags);
    
        /// <summary>
        /// Computes nNumber * nNumerator / nDenominator with a 64-bit intermediate and rounds to
        /// the nearest integer. For example, MulDiv(10, 300, 72) = 3000 / 72 = 41.67, which becomes
        /// 42. It returns -1 when the denominator is zero or the result overflows 32 bits, so -1 is
        /// ambiguous when -1 is also a valid answer.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "MulDiv", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
        internal static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);
    
        /// <summary>
        /// Frees memory from the COM task allocator, such as the name string written by
        /// PSGetNameFromPropertyKey_Native; a null pointer does nothing.
        /// </summary>
        [DllImport("OLE32.dll", EntryPoint = "CoTaskMemFree", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern unsafe void CoTaskMemFree([Optional] void* pv);

        /// <summary>
        /// Fills a double-null-terminated list of interface paths of the class at the GUID pointer.
        /// A null pDeviceID means all devices, and the flags choose present-only or all. The length
        /// in chars must come from CM_Get_Device_Interface_List_Size_Native with the same
        /// arguments; an interface arriving in between yields CR_BUFFER_SMALL and requires a retry.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_Interface_ListW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe CONFIGRET CM_Get_Device_Interface_List_Native(global::System.Guid* __InterfaceClassGuid_native, char* __pDeviceID_native, PZZWSTR __Buffer_native, uint __BufferLen_native, CM_GET_DEVICE_INTERFACE_LIST_FLAGS __ulFlags_native);

        /// <summary>
        /// Writes to pulLen the chars needed for the matching interface list, including the final
        /// extra null. When nothing matches, the size is 1 and the list is just one null.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_Interface_List_SizeW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe CONFIGRET CM_Get_Device_Interface_List_Size_Native(uint* __pulLen_native, global::System.Guid* __InterfaceClassGuid_native, char* __pDeviceID_native, CM_GET_DEVICE_INTERFACE_LIST_FLAGS __ulFlags_native);

        /// <summary>
        /// Copies a devnode's instance ID into Buffer; BufferLen is in chars and should be
        /// CM_Get_Device_ID_Size plus one for the terminator.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_IDW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe CONFIGRET CM_Get_Device_ID_Native(uint __dnDevInst_native, char* __Buffer_native, uint __BufferLen_native, uint __ulFlags_native);

        /// <summary>
        /// Turns a device instance ID into a devnode handle for the tree and property calls above.
        /// A null ID returns the root node, and the flags decide whether a device that is not
        /// present can still be found.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Locate_DevNodeW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe CONFIGRET CM_Locate_DevNode_Native(uint* __pdnDevInst_native, char* __pDeviceID_native, CM_LOCATE_DEVNODE_FLAGS __ulFlags_native);

        /// <summary>
        /// Asks the system to remove a devnode subtree. If a driver or application refuses, the
        /// call fails and writes the veto type and the vetoing component's name into pszVetoName,
        /// whose length is in chars. The CM_REMOVE_UI_ flags choose whether the system may prompt.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Query_And_Remove_SubTreeW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe CONFIGRET CM_Query_And_Remove_SubTree_Native(uint __dnAncestor_native, PNP_VETO_TYPE* __pVetoType_native, char* __pszVetoName_native, uint __ulNameLength_native, uint __ulFlags_native);

        /// <summary>
        /// Ends a CM_Register_Notification registration. Once it returns, no further callbacks run,
        /// so the context passed at registration may then be freed; it must not be called from
        /// inside the callback itself.
        /// </summary>
        [DllImport("CFGMGR32.dll", EntryPoint = "CM_Unregister_Notification", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe CONFIGRET CM_Unregister_Notification_Native(void* __NotifyContext_native);

        /// <summary>
        /// Closes a kernel handle such as one from CreateFile_Native. Closing the same value twice
        /// can close an unrelated handle that reused it.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "CloseHandle", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int CloseHandle_Native(void* __hObject_native);

        /// <summary>
        /// Frees a global memory handle. It returns null on success and the same handle on failure,
        /// the reverse of most calls here.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "GlobalFree", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* GlobalFree_Native(void* __hMem_native);

        /// <summary>
        /// Sleeps for the given milliseconds. With a nonzero alertable flag it wakes early to run
        /// queued APCs, such as the callback of NotifyServiceStatusChange_Native, and then returns
        /// WAIT_IO_COMPLETION rather than 0.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "SleepEx", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern uint SleepEx_Native(uint __dwMilliseconds_native, int __bAlertable_native);

        /// <summary>
        /// Opens a file or device path. On failure it returns INVALID_HANDLE_VALUE (all bits set),
        /// not null, so a null check alone misses failures. When opened with the overlapped flag,
        /// every ReadFile_Native and WriteFile_Native call on the handle needs a NativeOverlapped.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "CreateFileW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* CreateFile_Native(PCWSTR __lpFileName_native, uint __dwDesiredAccess_native, FILE_SHARE_MODE __dwShareMode_native, global::Windows.Win32.Security.SECURITY_ATTRIBUTES* __lpSecurityAttributes_native, FILE_CREATION_DISPOSITION __dwCreationDisposition_native, FILE_FLAGS_AND_ATTRIBUTES __dwFlagsAndAttributes_native, void* __hTemplateFile_native);

        /// <summary>
        /// Reads into lpBuffer. On an overlapped handle, a zero result with ERROR_IO_PENDING means
        /// the read is still in flight, and the buffer and NativeOverlapped must stay pinned until
        /// GetOverlappedResult_Native or a completion reports it done.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "ReadFile", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int ReadFile_Native(void* __hFile_native, byte* __lpBuffer_native, uint __nNumberOfBytesToRead_native, uint* __lpNumberOfBytesRead_native, global::System.Threading.NativeOverlapped* __lpOverlapped_native);

        /// <summary>
        /// Writes from lpBuffer with the same pending rules as ReadFile_Native. The byte count is
        /// known only once the operation completes, so for overlapped writes lpNumberOfBytesWritten
        /// is not reliable on return.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "WriteFile", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int WriteFile_Native(void* __hFile_native, byte* __lpBuffer_native, uint __nNumberOfBytesToWrite_native, uint* __lpNumberOfBytesWritten_native, global::System.Threading.NativeOverlapped* __lpOverlapped_native);

        /// <summary>
        /// Requests cancellation of the given overlapped operation, or of all of this process's
        /// operations on the handle when the pointer is null. The operation still completes (with
        /// ERROR_OPERATION_ABORTED), so its buffers stay pinned until that completion is observed.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "CancelIoEx", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int CancelIoEx_Native(void* __hFile_native, global::System.Threading.NativeOverlapped* __lpOverlapped_native);

        /// <summary>
        /// Sets completion modes on a handle, such as FILE_SKIP_SET_EVENT_ON_HANDLE; Flags is a
        /// byte, so the uint constants must be cast.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "SetFileCompletionNotificationModes", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetFileCompletionNotificationModes_Native(void* __FileHandle_native, byte __Flags_native);

        /// <summary>
        /// Gets the byte count of a finished overlapped operation. With a nonzero bWait it blocks
        /// until completion; with zero it returns zero and ERROR_IO_INCOMPLETE while the operation
        /// is still running.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "GetOverlappedResult", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int GetOverlappedResult_Native(void* __hFile_native, global::System.Threading.NativeOverlapped* __lpOverlapped_native, uint* __lpNumberOfBytesTransferred_native, int __bWait_native);

        /// <summary>
        /// Looks up a property key's canonical name and returns an HRESULT. The written string
        /// belongs to the caller and must be freed with CoTaskMemFree.
        /// </summary>
        [DllImport("PROPSYS.dll", EntryPoint = "PSGetNameFromPropertyKey", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int PSGetNameFromPropertyKey_Native(PROPERTYKEY* __propkey_native, PWSTR* __ppszCanonicalName_native);

        /// <summary>
        /// Creates an IStream over global memory and writes its COM pointer into ppstm. A null
        /// hGlobal allocates fresh memory, and a nonzero fDeleteOnRelease frees that memory when
        /// the stream's last reference is released. The caller owns one reference.
        /// </summary>
        [DllImport("OLE32.dll", EntryPoint = "CreateStreamOnHGlobal", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int CreateStreamOnHGlobal_Native(void* __hGlobal_native, int __fDeleteOnRelease_native, void** __ppstm_native);

        /// <summary>
        /// Lists printers chosen by PRINTER_ENUM_ flags at the given info level. The first call
        /// with cbBuf 0 fails with ERROR_INSUFFICIENT_BUFFER and sets pcbNeeded; the second fills
        /// an array of pcReturned structs. The strings those structs point to live in the same
        /// buffer, so it must outlive every read of them.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPrintersW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int EnumPrinters_Native(uint __Flags_native, PCWSTR __Name_native, uint __Level_native, byte* __pPrinterEnum_native, uint __cbBuf_native, uint* __pcbNeeded_native, uint* __pcReturned_native);

        /// <summary>
        /// Releases a handle from OpenPrinter_Native; every successful open needs exactly one
        /// close.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int ClosePrinter_Native(void* __hPrinter_native);

        /// <summary>
        /// Opens a printer by name and writes the handle. The desired access in pDefault bounds
        /// what SetPrinter_Native, DeletePrinter_Native and the job commands may do later; a null
        /// pDefault gives only the default user access.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int OpenPrinter_Native(PCWSTR __pPrinterName_native, PRINTER_HANDLE* __phPrinter_native, PRINTER_DEFAULTSW* __pDefault_native);

        /// <summary>
        /// Changes a printer. At level 0 pPrinter is null and Command carries a control code such
        /// as PRINTER_CONTROL_PURGE; at other levels pPrinter holds the matching info structure and
        /// Command is 0.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "SetPrinterW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetPrinter_Native(void* __hPrinter_native, uint __Level_native, byte* __pPrinter_native, uint __Command_native);

        /// <summary>
        /// Reads printer info at a level, using the two-call sizing of EnumPrinters_Native. Strings
        /// point into the same buffer.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "GetPrinterW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int GetPrinter_Native(void* __hPrinter_native, uint __Level_native, byte* __pPrinter_native, uint __cbBuf_native, uint* __pcbNeeded_native);

        /// <summary>
        /// Marks the printer for deletion. It needs a handle opened with administer rights, and
        /// while jobs remain the printer can linger with PRINTER_STATUS_PENDING_DELETION set; the
        /// handle must still be closed afterwards.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeletePrinter", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int DeletePrinter_Native(void* __hPrinter_native);

        /// <summary>
        /// Reads one value from a key of the printer's data. Unlike most spooler calls it returns a
        /// Win32 error code directly: 0 on success, ERROR_MORE_DATA with pcbNeeded set when nSize
        /// is too small. pType reports how to read the bytes.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "GetPrinterDataExW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe uint GetPrinterDataEx_Native(void* __hPrinter_native, PCWSTR __pKeyName_native, PCWSTR __pValueName_native, uint* __pType_native, byte* __pData_native, uint __nSize_native, uint* __pcbNeeded_native);

        /// <summary>
        /// Lists up to NoJobs jobs starting at the zero-based queue position FirstJob, using the
        /// usual two-call sizing. The queue can change between calls, so a job ID read here may
        /// already be gone when SetJob_Native uses it.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumJobsW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int EnumJobs_Native(void* __hPrinter_native, uint __FirstJob_native, uint __NoJobs_native, uint __Level_native, byte* __pJob_native, uint __cbBuf_native, uint* __pcbNeeded_native, uint* __pcReturned_native);

        /// <summary>
        /// Applies a JOB_CONTROL_ command to a job by ID. At level 0, pJob is null and only Command
        /// matters; the job ID can come from EnumJobs_Native or from the return value of
        /// StartDoc_Native.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "SetJobW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetJob_Native(void* __hPrinter_native, uint __JobId_native, uint __Level_native, byte* __pJob_native, uint __Command_native);

        /// <summary>
        /// Lists installed drivers for an environment using two-call sizing. A null server name
        /// means the local machine, and a null environment means the current platform.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPrinterDriversW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int EnumPrinterDrivers_Native(PCWSTR __pName_native, PCWSTR __pEnvironment_native, uint __Level_native, byte* __pDriverInfo_native, uint __cbBuf_native, uint* __pcbNeeded_native, uint* __pcReturned_native);

        /// <summary>
        /// Reads the driver info of an open printer, with the same sizing and in-buffer strings as
        /// the enumeration calls.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "GetPrinterDriverW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int GetPrinterDriver_Native(void* __hPrinter_native, PCWSTR __pEnvironment_native, uint __Level_native, byte* __pDriverInfo_native, uint __cbBuf_native, uint* __pcbNeeded_native);

        /// <summary>
        /// Removes a driver by name. dwDeleteFlag takes DPD_ bits, and dwVersionFlag is read only
        /// when DPD_DELETE_SPECIFIC_VERSION is set; a driver still used by a printer cannot be
        /// removed.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeletePrinterDriverExW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int DeletePrinterDriverEx_Native(PCWSTR __pName_native, PCWSTR __pEnvironment_native, PCWSTR __pDriverName_native, uint __dwDeleteFlag_native, uint __dwVersionFlag_native);

        /// <summary>
        /// Lists ports using the same two-call sizing. pName is a raw char pointer where null means
        /// the local machine; level-2 entries carry the PORT_TYPE_ bits.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPortsW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int EnumPorts_Native(char* __pName_native, uint __Level_native, byte* __pPort_native, uint __cbBuf_native, uint* __pcbNeeded_native, uint* __pcReturned_native);

        /// <summary>
        /// Deletes a port by name on the given server; hWnd is the parent for any UI the port
        /// monitor shows.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeletePortW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int DeletePort_Native(PCWSTR __pName_native, void* __hWnd_native, PCWSTR __pPortName_native);

        /// <summary>
        /// Removes a driver package from the driver store by INF path and returns an HRESULT. It
        /// fails while a driver from that package is still installed, so the drivers go first.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeletePrinterDriverPackageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int DeletePrinterDriverPackage_Native(PCWSTR __pszServer_native, PCWSTR __pszInfPath_native, PCWSTR __pszEnvironment_native);

        /// <summary>
        /// Copies a driver package to the server's driver store and returns an HRESULT. The store's
        /// INF path is written into pszDestInfPath; pcchDestInfPath passes in the buffer size in
        /// chars and returns the chars used. That path is what
        /// InstallPrinterDriverFromPackage_Native and DeletePrinterDriverPackage_Native then take.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "UploadPrinterDriverPackageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int UploadPrinterDriverPackage_Native(PCWSTR __pszServer_native, PCWSTR __pszInfPath_native, PCWSTR __pszEnvironment_native, uint __dwFlags_native, void* __hwnd_native, char* __pszDestInfPath_native, uint* __pcchDestInfPath_native);

        /// <summary>
        /// Installs a named driver from a package already in the driver store, given by INF path;
        /// it returns an HRESULT.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "InstallPrinterDriverFromPackageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int InstallPrinterDriverFromPackage_Native(PCWSTR __pszServer_native, PCWSTR __pszInfPath_native, PCWSTR __pszDriverName_native, PCWSTR __pszEnvironment_native, uint __dwFlags_native);

        /// <summary>
        /// Closes a change handle from FindFirstPrinterChangeNotification_Native; it must run once
        /// per successful FindFirst and is separate from ClosePrinter_Native.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "FindClosePrinterChangeNotification", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int FindClosePrinterChangeNotification_Native(void* __hChange_native);

        /// <summary>
        /// Creates a waitable change handle for the printer or server handle. Failure returns
        /// INVALID_HANDLE_VALUE, not null. When the handle is signalled,
        /// FindNextPrinterChangeNotification_Native must be called to learn what changed and to
        /// reset it, or the handle stays signalled.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "FindFirstPrinterChangeNotification", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* FindFirstPrinterChangeNotification_Native(void* __hPrinter_native, uint __fdwFilter_native, uint __fdwOptions_native, void* __pPrinterNotifyOptions_native);

        /// <summary>
        /// Resets a signalled change handle and writes the PRINTER_CHANGE_ bits that fired. When
        /// notify options were given, it also writes a PRINTER_NOTIFY_INFO that the caller must
        /// release with FreePrinterNotifyInfo_Native. Passing options with the refresh flag through
        /// pvReserved asks for a full snapshot.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "FindNextPrinterChangeNotification", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int FindNextPrinterChangeNotification_Native(void* __hChange_native, uint* __pdwChange_native, void* __pvReserved_native, void** __ppPrinterNotifyInfo_native);

        /// <summary>
        /// Releases the notification data from FindNextPrinterChangeNotification_Native; that data
        /// must not be read afterwards.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "FreePrinterNotifyInfo", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int FreePrinterNotifyInfo_Native(PRINTER_NOTIFY_INFO* __pPrinterNotifyInfo_native);

        /// <summary>
        /// Gets or changes a printer's DEVMODE. A call with fMode 0 returns the full size in bytes,
        /// which includes driver-private bytes past the public struct, so the output buffer must be
        /// that size rather than sizeof(DEVMODEW). A later call with the output flag fills it and
        /// returns a negative value on failure.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DocumentPropertiesW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int DocumentProperties_Native(void* __hWnd_native, void* __hPrinter_native, char* __pDeviceName_native, DEVMODEW* __pDevModeOutput_native, DEVMODEW* __pDevModeInput_native, uint __fMode_native);

        /// <summary>
        /// Queries one capability of a printer. With a null pOutput it returns the item count, so
        /// the buffer is count times the item size for that capability; -1 means failure.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int DeviceCapabilities_Native(PCWSTR __pDevice_native, PCWSTR __pPort_native, PRINTER_DEVICE_CAPABILITIES __fwCapability_native, char* __pOutput_native, DEVMODEW* __pDevMode_native);

        /// <summary>
        /// Creates a device context; for a printer, the device is the printer name and pdm sets
        /// page size and orientation. Null means failure, and the context must be freed with
        /// DeleteDC_Native.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "CreateDCW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* CreateDC_Native(PCWSTR __pwszDriver_native, PCWSTR __pwszDevice_native, PCWSTR __pszPort_native, DEVMODEW* __pdm_native);

        /// <summary>
        /// Applies a new DEVMODE to a printer context, for example to switch orientation. It is
        /// valid only between pages, not between StartPage_Native and EndPage_Native.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "ResetDCW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* ResetDC_Native(void* __hdc_native, DEVMODEW* __lpdm_native);

        /// <summary>
        /// Frees a context from CreateDC_Native or CreateCompatibleDC_Native; any object selected
        /// into it should first be swapped back out with SelectObject_Native.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "DeleteDC", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int DeleteDC_Native(void* __hdc_native);

        /// <summary>
        /// Reads a device metric by index, such as pixels per inch. Combined with MulDiv, it
        /// converts sizes: for example, 2 inches at 300 dpi is 600 pixels.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "GetDeviceCaps", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int GetDeviceCaps_Native(void* __hdc_native, int __index_native);

        /// <summary>
        /// Starts a print job on a printer context. It returns the spooler job ID (greater than
        /// zero) or a value of zero or less on failure, and it must come before any
        /// StartPage_Native.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "StartDocW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int StartDoc_Native(void* __hdc_native, DOCINFOW* __lpdi_native);

        /// <summary>
        /// Ends the job begun by StartDoc_Native and lets the spooler send it; EndPage_Native must
        /// already have closed the last page.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "EndDoc", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int EndDoc_Native(void* __hdc_native);

        /// <summary>
        /// Opens a page; each StartPage_Native must be matched by EndPage_Native before the next
        /// page or EndDoc_Native.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "StartPage", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int StartPage_Native(void* __hdc_native);

        /// <summary>
        /// Closes the page and hands it to the spooler; a result of zero or less means the page
        /// failed.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "EndPage", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int EndPage_Native(void* __hdc_native);

        /// <summary>
        /// Creates a memory context compatible with the given context (null means the screen), used
        /// as the source for BitBlt_Native and StretchBlt_Native once a bitmap is selected into it.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "CreateCompatibleDC", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* CreateCompatibleDC_Native(void* __hdc_native);

        /// <summary>
        /// Frees a GDI object such as a bitmap from CreateDIBSection_Native. It fails while the
        /// object is still selected into a context.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "DeleteObject", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int DeleteObject_Native(void* __ho_native);

        /// <summary>
        /// Copies an object's description into pv, with c as the size of the destination struct; it
        /// returns the bytes written, or 0 on failure.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "GetObjectW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int GetObject_Native(void* __h_native, int __c_native, void* __pv_native);

        /// <summary>
        /// Selects an object into a context and returns the previously selected object. That result
        /// must be selected back in before the new object or the context is deleted.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "SelectObject", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* SelectObject_Native(void* __hdc_native, void* __h_native);

        /// <summary>
        /// Sets how logical units map to device pixels. SetWindowExtEx_Native and
        /// SetViewportExtEx_Native only take effect in isotropic or anisotropic mode, so this call
        /// must come first.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "SetMapMode", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetMapMode_Native(void* __hdc_native, HDC_MAP_MODE __iMode_native);

        /// <summary>
        /// Chooses how StretchBlt_Native combines pixels when shrinking. With halftone mode,
        /// SetBrushOrgEx_Native must be called afterwards or the brush alignment is undefined.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "SetStretchBltMode", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetStretchBltMode_Native(void* __hdc_native, STRETCH_BLT_MODE __mode_native);

        /// <summary>
        /// Sets the device-unit size paired with the window extent. The scale is viewport extent
        /// over window extent, so a window extent of 1000 with a viewport extent of 300 draws 1000
        /// logical units as 300 pixels.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "SetViewportExtEx", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetViewportExtEx_Native(void* __hdc_native, int __x_native, int __y_native, SIZE* __lpsz_native);

        /// <summary>
        /// Moves the device point that logical (0,0) maps to, shifting the whole drawing, and
        /// writes the old origin when the pointer is not null.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "SetViewportOrgEx", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetViewportOrgEx_Native(void* __hdc_native, int __x_native, int __y_native, global::System.Drawing.Point* __lppt_native);

        /// <summary>
        /// Sets the logical-unit side of the scaling pair used with SetViewportExtEx_Native; in
        /// isotropic mode the system may adjust the viewport to keep the aspect ratio.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "SetWindowExtEx", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetWindowExtEx_Native(void* __hdc_native, int __x_native, int __y_native, SIZE* __lpsz_native);

        /// <summary>
        /// Sets the brush origin; required after switching SetStretchBltMode_Native to halftone so
        /// the halftone pattern lines up.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "SetBrushOrgEx", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int SetBrushOrgEx_Native(void* __hdc_native, int __x_native, int __y_native, global::System.Drawing.Point* __lppt_native);

        /// <summary>
        /// Copies a source rectangle into a destination rectangle of another size, scaling by the
        /// width and height ratios; a source of 100×50 into 300×150 scales by 3. Zero means
        /// failure.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "StretchBlt", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int StretchBlt_Native(void* __hdcDest_native, int __xDest_native, int __yDest_native, int __wDest_native, int __hDest_native, void* __hdcSrc_native, int __xSrc_native, int __ySrc_native, int __wSrc_native, int __hSrc_native, ROP_CODE __rop_native);

        /// <summary>
        /// Creates a bitmap whose pixel memory is written to ppvBits; that memory belongs to the
        /// bitmap and is valid until DeleteObject_Native. Rows are padded to 4 bytes, so a
        /// 100-pixel 1-bit row uses ((100 + 31) / 32) * 4 = 16 bytes. A negative height in the
        /// header makes row 0 the top row.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "CreateDIBSection", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* CreateDIBSection_Native(void* __hdc_native, BITMAPINFO* __pbmi_native, DIB_USAGE __usage_native, void** __ppvBits_native, void* __hSection_native, uint __offset_native);

        /// <summary>
        /// Copies a rectangle 1:1 from the source context with the given raster operation, without
        /// scaling.
        /// </summary>
        [DllImport("GDI32.dll", EntryPoint = "BitBlt", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int BitBlt_Native(void* __hdc_native, int __x_native, int __y_native, int __cx_native, int __cy_native, void* __hdcSrc_native, int __x1_native, int __y1_native, ROP_CODE __rop_native);

        /// <summary>
        /// Sends a message and gives up after uTimeout milliseconds, so one hung window cannot
        /// block a broadcast of WM_SETTINGCHANGE. A zero return means failure or timeout, and
        /// lpdwResult receives the message result.
        /// </summary>
        [DllImport("USER32.dll", EntryPoint = "SendMessageTimeoutW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe nint SendMessageTimeout_Native(void* __hWnd_native, uint __Msg_native, nuint __wParam_native, nint __lParam_native, SEND_MESSAGE_TIMEOUT_FLAGS __fuFlags_native, uint __uTimeout_native, nuint* __lpdwResult_native);

        /// <summary>
        /// Closes a provider from PTOpenProvider_Native; it returns an HRESULT.
        /// </summary>
        [DllImport("prntvpt.dll", EntryPoint = "PTCloseProvider", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int PTCloseProvider_Native(void* __hProvider_native);

        /// <summary>
        /// Opens a print-ticket provider for a printer name and schema version and writes the
        /// handle; it returns an HRESULT, and the handle must be closed with
        /// PTCloseProvider_Native.
        /// </summary>
        [DllImport("prntvpt.dll", EntryPoint = "PTOpenProvider", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int PTOpenProvider_Native(PCWSTR __pszPrinterName_native, uint __dwVersion_native, global::Windows.Win32.Graphics.Printing.PrintTicket.HPTPROVIDER* __phProvider_native);

        /// <summary>
        /// Converts a ticket stream, passed as an IStream pointer, into a DEVMODE allocated by the
        /// provider. pcbDevmode gets its byte size, and the DEVMODE must be freed with
        /// PTReleaseMemory_Native. On failure an error text may be written to pbstrErrorMessage,
        /// which must be freed with SysFreeString_Native.
        /// </summary>
        [DllImport("prntvpt.dll", EntryPoint = "PTConvertPrintTicketToDevMode", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int PTConvertPrintTicketToDevMode_Native(void* __hProvider_native, void* __pPrintTicket_native, global::Windows.Win32.Graphics.Printing.PrintTicket.EDefaultDevmodeType __baseDevmodeType_native, global::Windows.Win32.Graphics.Printing.PrintTicket.EPrintTicketScope __scope_native, uint* __pcbDevmode_native, DEVMODEA** __ppDevmode_native, BSTR* __pbstrErrorMessage_native);

        /// <summary>
        /// Writes the printer's capabilities for a ticket into the pCapabilities stream; both
        /// pointers are IStreams, such as those from CreateStreamOnHGlobal_Native. Any error text
        /// follows the same SysFreeString_Native rule.
        /// </summary>
        [DllImport("prntvpt.dll", EntryPoint = "PTGetPrintCapabilities", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int PTGetPrintCapabilities_Native(void* __hProvider_native, void* __pPrintTicket_native, void* __pCapabilities_native, BSTR* __pbstrErrorMessage_native);

        /// <summary>
        /// Frees memory allocated by the print-ticket provider, such as the DEVMODE from
        /// PTConvertPrintTicketToDevMode_Native; other allocators' memory must not be passed here.
        /// </summary>
        [DllImport("prntvpt.dll", EntryPoint = "PTReleaseMemory", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int PTReleaseMemory_Native(void* __pBuffer_native);

        /// <summary>
        /// Frees a BSTR such as a print-ticket error message; a null pointer does nothing.
        /// </summary>
        [DllImport("OLEAUT32.dll", EntryPoint = "SysFreeString", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void SysFreeString_Native(char* __bstrString_native);

        /// <summary>
        /// Closes a handle from OpenSCManager_Native or OpenService_Native, each exactly once.
        /// </summary>
        [DllImport("ADVAPI32.dll", EntryPoint = "CloseServiceHandle", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int CloseServiceHandle_Native(void* __hSCObject_native);

        /// <summary>
        /// Opens the service control manager of a machine (null means the local one) with
        /// SC_MANAGER_ rights. Null means failure; the handle is the parent for OpenService_Native.
        /// </summary>
        [DllImport("ADVAPI32.dll", EntryPoint = "OpenSCManagerW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* OpenSCManager_Native(PCWSTR __lpMachineName_native, PCWSTR __lpDatabaseName_native, uint __dwDesiredAccess_native);

        /// <summary>
        /// Opens a service by name with SERVICE_ rights; calls that need a right not requested here
        /// fail with access denied.
        /// </summary>
        [DllImport("ADVAPI32.dll", EntryPoint = "OpenServiceW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* OpenService_Native(void* __hSCManager_native, PCWSTR __lpServiceName_native, uint __dwDesiredAccess_native);

        /// <summary>
        /// Starts the service with optional arguments. It returns once the start is requested, so
        /// callers check QueryServiceStatus_Native for the running state; a service that is already
        /// running makes it fail.
        /// </summary>
        [DllImport("ADVAPI32.dll", EntryPoint = "StartServiceW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int StartService_Native(void* __hService_native, uint __dwNumServiceArgs_native, PCWSTR* __lpServiceArgVectors_native);

        /// <summary>
        /// Writes the service's current state, accepted controls and wait hints into
        /// lpServiceStatus.
        /// </summary>
        [DllImport("ADVAPI32.dll", EntryPoint = "QueryServiceStatus", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int QueryServiceStatus_Native(void* __hService_native, SERVICE_STATUS* __lpServiceStatus_native);

        /// <summary>
        /// Sends a control code such as SERVICE_CONTROL_STOP. On success lpServiceStatus gets the
        /// latest status, which may still show a pending state rather than stopped.
        /// </summary>
        [DllImport("ADVAPI32.dll", EntryPoint = "ControlService", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int ControlService_Native(void* __hService_native, uint __dwControl_native, SERVICE_STATUS* __lpServiceStatus_native);

        /// <summary>
        /// Registers a one-shot status notification and returns a Win32 error code directly (0 on
        /// success). The callback in pNotifyBuffer runs as an APC on the calling thread, so that
        /// thread must later wait alertably (for example SleepEx_Native with a nonzero flag). The
        /// buffer must stay fixed until the callback runs or the service handle is closed, and each
        /// callback covers only one change, so watching again means registering again.
        /// </summary>
        [DllImport("ADVAPI32.dll", EntryPoint = "NotifyServiceStatusChangeW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe uint NotifyServiceStatusChange_Native(void* __hService_native, SERVICE_NOTIFY __dwNotifyMask_native, SERVICE_NOTIFY_2W* __pNotifyBuffer_native);

    }
}
