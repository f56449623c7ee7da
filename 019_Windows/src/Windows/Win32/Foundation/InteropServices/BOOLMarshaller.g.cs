namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.BOOL), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.BOOLMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class BOOLMarshaller
{
    public static int ConvertToUnmanaged(global::Windows.Win32.Foundation.BOOL managed) => managed.Value;
    public static global::Windows.Win32.Foundation.BOOL ConvertToManaged(int unmanaged) => new global::Windows.Win32.Foundation.BOOL(unmanaged);
}
