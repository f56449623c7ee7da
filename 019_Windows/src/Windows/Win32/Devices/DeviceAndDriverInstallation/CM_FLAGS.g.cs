namespace Windows.Win32.Devices.DeviceAndDriverInstallation;

/// <summary>Flags of CM_Get_Device_Interface_List and its size query.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum CM_GET_DEVICE_INTERFACE_LIST_FLAGS : uint
{
    CM_GET_DEVICE_INTERFACE_LIST_PRESENT = 0x00000000,
    CM_GET_DEVICE_INTERFACE_LIST_ALL_DEVICES = 0x00000001,
    CM_GET_DEVICE_INTERFACE_LIST_BITS = 0x00000001,
}

/// <summary>Flags of CM_Locate_DevNode.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum CM_LOCATE_DEVNODE_FLAGS : uint
{
    CM_LOCATE_DEVNODE_NORMAL = 0x00000000,
    CM_LOCATE_DEVNODE_PHANTOM = 0x00000001,
    CM_LOCATE_DEVNODE_CANCELREMOVE = 0x00000002,
    CM_LOCATE_DEVNODE_NOVALIDATION = 0x00000004,
    CM_LOCATE_DEVNODE_BITS = 0x00000007,
}

/// <summary>Flags of CM_Reenumerate_DevNode.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum CM_REENUMERATE_FLAGS : uint
{
    CM_REENUMERATE_NORMAL = 0x00000000,
    CM_REENUMERATE_SYNCHRONOUS = 0x00000001,
    CM_REENUMERATE_RETRY_INSTALLATION = 0x00000002,
    CM_REENUMERATE_ASYNCHRONOUS = 0x00000004,
    CM_REENUMERATE_BITS = 0x00000007,
}

/// <summary>The DN_ status bits of a devnode, from CM_Get_DevNode_Status.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum CM_DEVNODE_STATUS_FLAGS : uint
{
    DN_ROOT_ENUMERATED = 0x00000001,
    DN_DRIVER_LOADED = 0x00000002,
    DN_ENUM_LOADED = 0x00000004,
    DN_STARTED = 0x00000008,
    DN_MANUAL = 0x00000010,
    DN_NEED_TO_ENUM = 0x00000020,
    DN_NOT_FIRST_TIME = 0x00000040,
    DN_HARDWARE_ENUM = 0x00000080,
    DN_LIAR = 0x00000100,
    DN_HAS_MARK = 0x00000200,
    DN_HAS_PROBLEM = 0x00000400,
    DN_FILTERED = 0x00000800,
    DN_MOVED = 0x00001000,
    DN_DISABLEABLE = 0x00002000,
    DN_REMOVABLE = 0x00004000,
    DN_PRIVATE_PROBLEM = 0x00008000,
    DN_MF_PARENT = 0x00010000,
    DN_MF_CHILD = 0x00020000,
    DN_WILL_BE_REMOVED = 0x00040000,
}

/// <summary>The CM_PROB_ problem code of a devnode, from CM_Get_DevNode_Status (zero: no problem).</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum CM_PROB : uint
{
    CM_PROB_NOT_CONFIGURED = 0x00000001,
    CM_PROB_DEVLOADER_FAILED = 0x00000002,
    CM_PROB_OUT_OF_MEMORY = 0x00000003,
    CM_PROB_FAILED_START = 0x0000000A,
    CM_PROB_DISABLED = 0x00000016,
    CM_PROB_PHANTOM = 0x0000002D,
}

/// <summary>Who refused a removal in CM_Query_And_Remove_SubTree.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum PNP_VETO_TYPE
{
    PNP_VetoTypeUnknown = 0,
    PNP_VetoLegacyDevice = 1,
    PNP_VetoPendingClose = 2,
    PNP_VetoWindowsApp = 3,
    PNP_VetoWindowsService = 4,
    PNP_VetoOutstandingOpen = 5,
    PNP_VetoDevice = 6,
    PNP_VetoDriver = 7,
    PNP_VetoIllegalDeviceRequest = 8,
    PNP_VetoInsufficientPower = 9,
    PNP_VetoNonDisableable = 10,
    PNP_VetoLegacyDriver = 11,
    PNP_VetoInsufficientRights = 12,
    PNP_VetoAlreadyRemoved = 13,
}
