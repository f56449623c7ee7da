namespace Windows.Win32.Devices.DeviceAndDriverInstallation;

/// <summary>What a CM_Register_Notification callback is told happened.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/cfgmgr32/ne-cfgmgr32-cm_notify_action"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum CM_NOTIFY_ACTION
{
    CM_NOTIFY_ACTION_DEVICEINTERFACEARRIVAL = 0,
    CM_NOTIFY_ACTION_DEVICEINTERFACEREMOVAL = 1,
    CM_NOTIFY_ACTION_DEVICEQUERYREMOVE = 2,
    CM_NOTIFY_ACTION_DEVICEQUERYREMOVEFAILED = 3,
    CM_NOTIFY_ACTION_DEVICEREMOVEPENDING = 4,
    CM_NOTIFY_ACTION_DEVICEREMOVECOMPLETE = 5,
    CM_NOTIFY_ACTION_DEVICECUSTOMEVENT = 6,
    CM_NOTIFY_ACTION_DEVICEINSTANCEENUMERATED = 7,
    CM_NOTIFY_ACTION_DEVICEINSTANCESTARTED = 8,
    CM_NOTIFY_ACTION_DEVICEINSTANCEREMOVED = 9,
    CM_NOTIFY_ACTION_MAX = 10,
}

/// <summary>Which kind of target a notification filter names.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/cfgmgr32/ne-cfgmgr32-cm_notify_filter_type"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum CM_NOTIFY_FILTER_TYPE
{
    CM_NOTIFY_FILTER_TYPE_DEVICEINTERFACE = 0,
    CM_NOTIFY_FILTER_TYPE_DEVICEHANDLE = 1,
    CM_NOTIFY_FILTER_TYPE_DEVICEINSTANCE = 2,
    CM_NOTIFY_FILTER_TYPE_MAX = 3,
}

/// <summary>What CM_Register_Notification watches: an interface class, a device handle or a device instance.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/cfgmgr32/ns-cfgmgr32-cm_notify_filter"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct CM_NOTIFY_FILTER
{
    internal uint cbSize;

    internal uint Flags;

    internal CM_NOTIFY_FILTER_TYPE FilterType;

    internal uint Reserved;

    internal _u_e__Union u;

    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal partial struct _u_e__Union
    {
        [global::System.Runtime.InteropServices.FieldOffset(0)]
        internal _DeviceInterface_e__Struct DeviceInterface;

        [global::System.Runtime.InteropServices.FieldOffset(0)]
        internal _DeviceHandle_e__Struct DeviceHandle;

        [global::System.Runtime.InteropServices.FieldOffset(0)]
        internal _DeviceInstance_e__Struct DeviceInstance;

        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _DeviceInterface_e__Struct
        {
            internal global::System.Guid ClassGuid;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _DeviceHandle_e__Struct
        {
            internal global::Windows.Win32.Foundation.HANDLE hTarget;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _DeviceInstance_e__Struct
        {
            internal global::Windows.Win32.__char_200 InstanceId;
        }
    }
}

/// <summary>The event data handed to a CM_Register_Notification callback; its strings run past the struct's size.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/cfgmgr32/ns-cfgmgr32-cm_notify_event_data"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct CM_NOTIFY_EVENT_DATA
{
    internal CM_NOTIFY_FILTER_TYPE FilterType;

    internal uint Reserved;

    internal _u_e__Union u;

    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal partial struct _u_e__Union
    {
        [global::System.Runtime.InteropServices.FieldOffset(0)]
        internal _DeviceInterface_e__Struct DeviceInterface;

        [global::System.Runtime.InteropServices.FieldOffset(0)]
        internal _DeviceHandle_e__Struct DeviceHandle;

        [global::System.Runtime.InteropServices.FieldOffset(0)]
        internal _DeviceInstance_e__Struct DeviceInstance;

        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _DeviceInterface_e__Struct
        {
            internal global::System.Guid ClassGuid;

            internal global::Windows.Win32.VariableLengthInlineArray<char> SymbolicLink;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _DeviceHandle_e__Struct
        {
            internal global::System.Guid EventGuid;

            internal int NameOffset;

            internal uint DataSize;

            internal global::Windows.Win32.VariableLengthInlineArray<byte> Data;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal partial struct _DeviceInstance_e__Struct
        {
            internal global::Windows.Win32.VariableLengthInlineArray<char> InstanceId;
        }
    }
}
