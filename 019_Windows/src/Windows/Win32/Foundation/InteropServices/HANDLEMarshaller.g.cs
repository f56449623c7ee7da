namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.HANDLE), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.HANDLEMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class HANDLEMarshaller
{
    public static unsafe void* ConvertToUnmanaged(global::Windows.Win32.Foundation.HANDLE managed) => managed.Value;
    public static unsafe global::Windows.Win32.Foundation.HANDLE ConvertToManaged(void* unmanaged) => new global::Windows.Win32.Foundation.HANDLE(unmanaged);
}
