namespace Windows.Win32.Graphics.Printing.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(Windows.Win32.Graphics.Printing.InteropServices.FINDPRINTERCHANGENOTIFICATION_HANDLEMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class FINDPRINTERCHANGENOTIFICATION_HANDLEMarshaller
{
    public static unsafe void* ConvertToUnmanaged(global::Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE managed) => managed.Value;
    public static unsafe global::Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE ConvertToManaged(void* unmanaged) => new global::Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE(unmanaged);
}
