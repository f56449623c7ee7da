namespace Windows.Win32.Foundation;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Foundation.InteropServices.WPARAMMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly partial struct WPARAM : global::System.IEquatable<WPARAM>
{
    internal readonly nuint Value;

    internal WPARAM(nuint value) => Value = value;

    public static implicit operator nuint(WPARAM value) => value.Value;

    public static implicit operator WPARAM(nuint value) => new WPARAM(value);

    public static bool operator ==(WPARAM left, WPARAM right) => left.Value == right.Value;

    public static bool operator !=(WPARAM left, WPARAM right) => !(left == right);

    public bool Equals(WPARAM other) => Value == other.Value;

    public override bool Equals(object obj) => obj is WPARAM other && Equals(other);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => $"0x{Value:x}";
}
