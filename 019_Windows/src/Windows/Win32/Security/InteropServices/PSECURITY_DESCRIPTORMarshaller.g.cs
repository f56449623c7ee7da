namespace Windows.Win32.Security.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Security.PSECURITY_DESCRIPTOR), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(Windows.Win32.Security.InteropServices.PSECURITY_DESCRIPTORMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class PSECURITY_DESCRIPTORMarshaller
{
    public static unsafe void* ConvertToUnmanaged(global::Windows.Win32.Security.PSECURITY_DESCRIPTOR managed) => managed.Value;
    public static unsafe global::Windows.Win32.Security.PSECURITY_DESCRIPTOR ConvertToManaged(void* unmanaged) => new global::Windows.Win32.Security.PSECURITY_DESCRIPTOR(unmanaged);
}
