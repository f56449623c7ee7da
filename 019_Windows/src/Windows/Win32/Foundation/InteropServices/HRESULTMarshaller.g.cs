namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.HRESULT), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.HRESULTMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class HRESULTMarshaller
{
    public static int ConvertToUnmanaged(global::Windows.Win32.Foundation.HRESULT managed) => managed.Value;
    public static global::Windows.Win32.Foundation.HRESULT ConvertToManaged(int unmanaged) => new global::Windows.Win32.Foundation.HRESULT(unmanaged);
}
