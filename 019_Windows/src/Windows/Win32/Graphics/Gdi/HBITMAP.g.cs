namespace Windows.Win32.Graphics.Gdi;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct HBITMAP : global::System.IEquatable<HBITMAP>
{
    internal readonly void* Value;

    internal HBITMAP(void* value) => Value = value;

    internal HBITMAP(nint value) : this((void*)value)
    {
    }

    internal static HBITMAP Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(HBITMAP value) => value.Value;

    public static explicit operator HBITMAP(void* value) => new HBITMAP(value);

    public static bool operator ==(HBITMAP left, HBITMAP right) => left.Value == right.Value;

    public static bool operator !=(HBITMAP left, HBITMAP right) => !(left == right);

    public bool Equals(HBITMAP other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HBITMAP other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(HBITMAP value) => new global::System.IntPtr(value.Value);

    public static explicit operator HBITMAP(nint value) => new HBITMAP(value.ToPointer());

    public static explicit operator HBITMAP(nuint value) => new HBITMAP(value.ToPointer());

    public static implicit operator HGDIOBJ(HBITMAP value) => new HGDIOBJ(value.Value);
}
