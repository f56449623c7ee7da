namespace Windows.Win32.Graphics.Printing.InteropServices;

[global::System.Runtime.InteropServices.Marshalling.CustomMarshaller(typeof(global::Windows.Win32.Graphics.Printing.PRINTER_HANDLE), global::System.Runtime.InteropServices.Marshalling.MarshalMode.Default, typeof(Windows.Win32.Graphics.Printing.InteropServices.PRINTER_HANDLEMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class PRINTER_HANDLEMarshaller
{
    public static unsafe void* ConvertToUnmanaged(global::Windows.Win32.Graphics.Printing.PRINTER_HANDLE managed) => managed.Value;
    public static unsafe global::Windows.Win32.Graphics.Printing.PRINTER_HANDLE ConvertToManaged(void* unmanaged) => new global::Windows.Win32.Graphics.Printing.PRINTER_HANDLE(unmanaged);
}
