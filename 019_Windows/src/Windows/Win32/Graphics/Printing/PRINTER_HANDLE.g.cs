namespace Windows.Win32.Graphics.Printing;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Graphics.Printing.InteropServices.PRINTER_HANDLEMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct PRINTER_HANDLE : global::System.IEquatable<PRINTER_HANDLE>
{
    internal readonly void* Value;

    internal PRINTER_HANDLE(void* value) => Value = value;

    internal PRINTER_HANDLE(nint value) : this((void*)value)
    {
    }

    internal static PRINTER_HANDLE Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(PRINTER_HANDLE value) => value.Value;

    public static explicit operator PRINTER_HANDLE(void* value) => new PRINTER_HANDLE(value);

    public static bool operator ==(PRINTER_HANDLE left, PRINTER_HANDLE right) => left.Value == right.Value;

    public static bool operator !=(PRINTER_HANDLE left, PRINTER_HANDLE right) => !(left == right);

    public bool Equals(PRINTER_HANDLE other) => Value == other.Value;

    public override bool Equals(object obj) => obj is PRINTER_HANDLE other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(PRINTER_HANDLE value) => new global::System.IntPtr(value.Value);

    public static explicit operator PRINTER_HANDLE(nint value) => new PRINTER_HANDLE(value.ToPointer());

    public static explicit operator PRINTER_HANDLE(nuint value) => new PRINTER_HANDLE(value.ToPointer());
}
