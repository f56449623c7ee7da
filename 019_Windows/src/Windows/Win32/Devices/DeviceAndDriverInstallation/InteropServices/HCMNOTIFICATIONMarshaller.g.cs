namespace Windows.Win32.Devices.DeviceAndDriverInstallation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Devices.DeviceAndDriverInstallation.InteropServices.HCMNOTIFICATIONMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static unsafe class HCMNOTIFICATIONMarshaller
{
    public static unsafe void* ConvertToUnmanaged(global::Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION managed) => managed.Value;
    public static unsafe global::Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION ConvertToManaged(void* unmanaged) => new global::Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION(unmanaged);
}
