namespace Windows.Win32.Graphics.Gdi;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe partial struct HDC : global::System.IEquatable<HDC>
{
    internal readonly void* Value;

    internal HDC(void* value) => Value = value;

    internal HDC(nint value) : this((void*)value)
    {
    }

    internal static HDC Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(HDC value) => value.Value;

    public static explicit operator HDC(void* value) => new HDC(value);

    public static bool operator ==(HDC left, HDC right) => left.Value == right.Value;

    public static bool operator !=(HDC left, HDC right) => !(left == right);

    public bool Equals(HDC other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HDC other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(HDC value) => new global::System.IntPtr(value.Value);

    public static explicit operator HDC(nint value) => new HDC(value.ToPointer());

    public static explicit operator HDC(nuint value) => new HDC(value.ToPointer());

    public static implicit operator HGDIOBJ(HDC value) => new HGDIOBJ(value.Value);
}
