namespace Windows.Win32.System.Services;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct SC_HANDLE : global::System.IEquatable<SC_HANDLE>
{
    internal readonly void* Value;

    internal SC_HANDLE(void* value) => Value = value;

    internal SC_HANDLE(nint value) : this((void*)value)
    {
    }

    internal static SC_HANDLE Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(SC_HANDLE value) => value.Value;

    public static explicit operator SC_HANDLE(void* value) => new SC_HANDLE(value);

    public static bool operator ==(SC_HANDLE left, SC_HANDLE right) => left.Value == right.Value;

    public static bool operator !=(SC_HANDLE left, SC_HANDLE right) => !(left == right);

    public bool Equals(SC_HANDLE other) => Value == other.Value;

    public override bool Equals(object obj) => obj is SC_HANDLE other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(SC_HANDLE value) => new global::System.IntPtr(value.Value);

    public static explicit operator SC_HANDLE(nint value) => new SC_HANDLE(value.ToPointer());

    public static explicit operator SC_HANDLE(nuint value) => new SC_HANDLE(value.ToPointer());
}
