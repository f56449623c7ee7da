namespace Windows.Win32.Graphics.Gdi.InteropServices;

/// <summary>GetDeviceCaps takes its index as a C int, while the enum is declared unsigned.</summary>
[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Graphics.Gdi.GET_DEVICE_CAPS_INDEX), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Graphics.Gdi.InteropServices.GET_DEVICE_CAPS_INDEXToI4Marshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class GET_DEVICE_CAPS_INDEXToI4Marshaller
{
    public static int ConvertToUnmanaged(global::Windows.Win32.Graphics.Gdi.GET_DEVICE_CAPS_INDEX managed) => (int)managed;
    public static global::Windows.Win32.Graphics.Gdi.GET_DEVICE_CAPS_INDEX ConvertToManaged(int unmanaged) => (global::Windows.Win32.Graphics.Gdi.GET_DEVICE_CAPS_INDEX)unmanaged;
}
