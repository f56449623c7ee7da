namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.LPARAM), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.LPARAMMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class LPARAMMarshaller
{
    public static nint ConvertToUnmanaged(global::Windows.Win32.Foundation.LPARAM managed) => managed.Value;
    public static global::Windows.Win32.Foundation.LPARAM ConvertToManaged(nint unmanaged) => new global::Windows.Win32.Foundation.LPARAM(unmanaged);
}
