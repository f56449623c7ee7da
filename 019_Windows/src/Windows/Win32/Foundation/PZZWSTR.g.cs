namespace Windows.Win32.Foundation;

/// <summary>
/// A pointer to a list of null-terminated strings of 16-bit Unicode characters, ended by an empty string (two nulls).
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal unsafe readonly partial struct PZZWSTR : global::System.IEquatable<PZZWSTR>
{
    internal readonly char* Value;

    internal PZZWSTR(char* value) => Value = value;

    public static implicit operator char*(PZZWSTR value) => value.Value;

    public static implicit operator PZZWSTR(char* value) => new PZZWSTR(value);

    public static bool operator ==(PZZWSTR left, PZZWSTR right) => left.Value == right.Value;

    public static bool operator !=(PZZWSTR left, PZZWSTR right) => !(left == right);

    public bool Equals(PZZWSTR other) => Value == other.Value;

    public override bool Equals(object obj) => obj is PZZWSTR other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    /// <summary>The count of characters up to, but not including, the final null of the double terminator.</summary>
    internal int Length
    {
        get
        {
            char* p = Value;
            if (p is null)
                return 0;
            while (!(p[0] == '\0' && p[1] == '\0'))
                p++;
            return checked((int)(p - Value + 1));
        }
    }

    public override string ToString() => Value is null ? null : new string(Value, 0, Length);

    internal global::System.Span<char> AsSpan() => Value is null ? default(global::System.Span<char>) : new global::System.Span<char>(Value, Length);
}
