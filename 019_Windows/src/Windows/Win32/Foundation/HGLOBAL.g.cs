namespace Windows.Win32.Foundation;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Foundation.InteropServices.HGLOBALMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct HGLOBAL : global::System.IEquatable<HGLOBAL>
{
    internal readonly void* Value;

    internal HGLOBAL(void* value) => Value = value;

    internal HGLOBAL(nint value) : this((void*)value)
    {
    }

    internal static HGLOBAL Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(HGLOBAL value) => value.Value;

    public static explicit operator HGLOBAL(void* value) => new HGLOBAL(value);

    public static bool operator ==(HGLOBAL left, HGLOBAL right) => left.Value == right.Value;

    public static bool operator !=(HGLOBAL left, HGLOBAL right) => !(left == right);

    public bool Equals(HGLOBAL other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HGLOBAL other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(HGLOBAL value) => new global::System.IntPtr(value.Value);

    public static explicit operator HGLOBAL(nint value) => new HGLOBAL(value.ToPointer());

    public static explicit operator HGLOBAL(nuint value) => new HGLOBAL(value.ToPointer());
}
