namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.BSTR), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.BSTRMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class BSTRMarshaller
{
    public static unsafe global::System.Char* ConvertToUnmanaged(global::Windows.Win32.Foundation.BSTR managed) => managed.Value;
    public static unsafe global::Windows.Win32.Foundation.BSTR ConvertToManaged(global::System.Char* unmanaged) => new global::Windows.Win32.Foundation.BSTR(unmanaged);
}
