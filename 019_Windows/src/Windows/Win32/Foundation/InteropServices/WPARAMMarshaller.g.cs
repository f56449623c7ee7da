namespace Windows.Win32.Foundation.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Foundation.WPARAM), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(global::Windows.Win32.Foundation.InteropServices.WPARAMMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class WPARAMMarshaller
{
    public static nuint ConvertToUnmanaged(global::Windows.Win32.Foundation.WPARAM managed) => managed.Value;
    public static global::Windows.Win32.Foundation.WPARAM ConvertToManaged(nuint unmanaged) => new global::Windows.Win32.Foundation.WPARAM(unmanaged);
}
