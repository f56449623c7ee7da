namespace Windows.Win32.Graphics.Gdi;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct HGDIOBJ : global::System.IEquatable<HGDIOBJ>
{
    internal readonly void* Value;

    internal HGDIOBJ(void* value) => Value = value;

    internal HGDIOBJ(nint value) : this((void*)value)
    {
    }

    internal static HGDIOBJ Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(HGDIOBJ value) => value.Value;

    public static explicit operator HGDIOBJ(void* value) => new HGDIOBJ(value);

    public static bool operator ==(HGDIOBJ left, HGDIOBJ right) => left.Value == right.Value;

    public static bool operator !=(HGDIOBJ left, HGDIOBJ right) => !(left == right);

    public bool Equals(HGDIOBJ other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HGDIOBJ other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(HGDIOBJ value) => new global::System.IntPtr(value.Value);

    public static explicit operator HGDIOBJ(nint value) => new HGDIOBJ(value.ToPointer());

    public static explicit operator HGDIOBJ(nuint value) => new HGDIOBJ(value.ToPointer());
}
