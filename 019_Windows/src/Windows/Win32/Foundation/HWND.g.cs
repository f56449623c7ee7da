namespace Windows.Win32.Foundation;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Foundation.InteropServices.HWNDMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct HWND : global::System.IEquatable<HWND>
{
    internal readonly void* Value;

    internal HWND(void* value) => Value = value;

    internal HWND(nint value) : this((void*)value)
    {
    }

    internal static HWND Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(HWND value) => value.Value;

    public static explicit operator HWND(void* value) => new HWND(value);

    public static bool operator ==(HWND left, HWND right) => left.Value == right.Value;

    public static bool operator !=(HWND left, HWND right) => !(left == right);

    public bool Equals(HWND other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HWND other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(HWND value) => new global::System.IntPtr(value.Value);

    public static explicit operator HWND(nint value) => new HWND(value.ToPointer());

    public static explicit operator HWND(nuint value) => new HWND(value.ToPointer());

    public static implicit operator HANDLE(HWND value) => new HANDLE(value.Value);
}
