namespace Windows.Win32.Devices.Properties;

/// <summary>The type of a device property's value (DEVPROP_TYPE_*).</summary>
/// <see href="https://learn.microsoft.com/windows-hardware/drivers/install/property-data-type-identifiers"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum DEVPROPTYPE : uint
{
    DEVPROP_TYPE_EMPTY = 0x00000000,
    DEVPROP_TYPE_NULL = 0x00000001,
    DEVPROP_TYPE_UINT32 = 0x00000007,
    DEVPROP_TYPE_GUID = 0x0000000D,
    DEVPROP_TYPE_BOOLEAN = 0x00000011,
    DEVPROP_TYPE_STRING = 0x00000012,
    DEVPROP_TYPE_STRING_LIST = 0x00002012,
}
