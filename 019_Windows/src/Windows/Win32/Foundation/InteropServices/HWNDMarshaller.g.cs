namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.HWND), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.HWNDMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class HWNDMarshaller
{
    public static unsafe void* ConvertToUnmanaged(global::Windows.Win32.Foundation.HWND managed) => managed.Value;
    public static unsafe global::Windows.Win32.Foundation.HWND ConvertToManaged(void* unmanaged) => new global::Windows.Win32.Foundation.HWND(unmanaged);
}
