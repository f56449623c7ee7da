namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.LRESULT), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.LRESULTMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class LRESULTMarshaller
{
    public static nint ConvertToUnmanaged(global::Windows.Win32.Foundation.LRESULT managed) => managed.Value;
    public static global::Windows.Win32.Foundation.LRESULT ConvertToManaged(nint unmanaged) => new global::Windows.Win32.Foundation.LRESULT(unmanaged);
}
