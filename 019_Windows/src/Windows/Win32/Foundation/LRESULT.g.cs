namespace Windows.Win32.Foundation;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Foundation.InteropServices.LRESULTMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly partial struct LRESULT : global::System.IEquatable<LRESULT>
{
    internal readonly nint Value;

    internal LRESULT(nint value) => Value = value;

    public static implicit operator nint(LRESULT value) => value.Value;

    public static implicit operator LRESULT(nint value) => new LRESULT(value);

    public static bool operator ==(LRESULT left, LRESULT right) => left.Value == right.Value;

    public static bool operator !=(LRESULT left, LRESULT right) => !(left == right);

    public bool Equals(LRESULT other) => Value == other.Value;

    public override bool Equals(object obj) => obj is LRESULT other && Equals(other);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => $"0x{Value:x}";
}
