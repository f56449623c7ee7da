namespace Windows.Win32.Graphics.Printing;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Graphics.Printing.InteropServices.FINDPRINTERCHANGENOTIFICATION_HANDLEMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct FINDPRINTERCHANGENOTIFICATION_HANDLE : global::System.IEquatable<FINDPRINTERCHANGENOTIFICATION_HANDLE>
{
    internal readonly void* Value;

    internal FINDPRINTERCHANGENOTIFICATION_HANDLE(void* value) => Value = value;

    internal FINDPRINTERCHANGENOTIFICATION_HANDLE(nint value) : this((void*)value)
    {
    }

    internal static FINDPRINTERCHANGENOTIFICATION_HANDLE Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(FINDPRINTERCHANGENOTIFICATION_HANDLE value) => value.Value;

    public static explicit operator FINDPRINTERCHANGENOTIFICATION_HANDLE(void* value) => new FINDPRINTERCHANGENOTIFICATION_HANDLE(value);

    public static bool operator ==(FINDPRINTERCHANGENOTIFICATION_HANDLE left, FINDPRINTERCHANGENOTIFICATION_HANDLE right) => left.Value == right.Value;

    public static bool operator !=(FINDPRINTERCHANGENOTIFICATION_HANDLE left, FINDPRINTERCHANGENOTIFICATION_HANDLE right) => !(left == right);

    public bool Equals(FINDPRINTERCHANGENOTIFICATION_HANDLE other) => Value == other.Value;

    public override bool Equals(object obj) => obj is FINDPRINTERCHANGENOTIFICATION_HANDLE other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(FINDPRINTERCHANGENOTIFICATION_HANDLE value) => new global::System.IntPtr(value.Value);

    public static explicit operator FINDPRINTERCHANGENOTIFICATION_HANDLE(nint value) => new FINDPRINTERCHANGENOTIFICATION_HANDLE(value.ToPointer());

    public static explicit operator FINDPRINTERCHANGENOTIFICATION_HANDLE(nuint value) => new FINDPRINTERCHANGENOTIFICATION_HANDLE(value.ToPointer());
}
