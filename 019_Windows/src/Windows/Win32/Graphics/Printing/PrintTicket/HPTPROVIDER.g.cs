namespace Windows.Win32.Graphics.Printing.PrintTicket;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct HPTPROVIDER : global::System.IEquatable<HPTPROVIDER>
{
    internal readonly void* Value;

    internal HPTPROVIDER(void* value) => Value = value;

    internal HPTPROVIDER(nint value) : this((void*)value)
    {
    }

    internal static HPTPROVIDER Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(HPTPROVIDER value) => value.Value;

    public static explicit operator HPTPROVIDER(void* value) => new HPTPROVIDER(value);

    public static bool operator ==(HPTPROVIDER left, HPTPROVIDER right) => left.Value == right.Value;

    public static bool operator !=(HPTPROVIDER left, HPTPROVIDER right) => !(left == right);

    public bool Equals(HPTPROVIDER other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HPTPROVIDER other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(HPTPROVIDER value) => new global::System.IntPtr(value.Value);

    public static explicit operator HPTPROVIDER(nint value) => new HPTPROVIDER(value.ToPointer());

    public static explicit operator HPTPROVIDER(nuint value) => new HPTPROVIDER(value.ToPointer());
}
