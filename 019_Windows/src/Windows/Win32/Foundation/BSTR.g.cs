namespace Windows.Win32.Foundation;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Foundation.InteropServices.BSTRMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal unsafe readonly partial struct BSTR : global::System.IEquatable<BSTR>
{
    internal readonly char* Value;

    internal BSTR(char* value) => Value = value;

    public static explicit operator char*(BSTR value) => value.Value;

    public static implicit operator BSTR(char* value) => new BSTR(value);

    public static implicit operator nint(BSTR value) => (nint)value.Value;

    public static explicit operator BSTR(nint value) => new BSTR((char*)value);

    public static bool operator ==(BSTR left, BSTR right) => left.Value == right.Value;

    public static bool operator !=(BSTR left, BSTR right) => !(left == right);

    public bool Equals(BSTR other) => Value == other.Value;

    public override bool Equals(object obj) => obj is BSTR other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    /// <summary>The length in characters, read from the 4-byte byte count that precedes the string.</summary>
    internal int Length => Value is null ? 0 : checked((int)(*(((uint*)Value) - 1) / sizeof(char)));

    public override string ToString() => Value is null ? null : new string(Value, 0, Length);

    public static implicit operator global::System.ReadOnlySpan<char>(BSTR bstr) => bstr.AsSpan();

    internal global::System.ReadOnlySpan<char> AsSpan() => Value is null ? default(global::System.ReadOnlySpan<char>) : new global::System.ReadOnlySpan<char>(Value, Length);
}
