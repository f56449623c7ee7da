namespace Windows.Win32.Foundation;

/// <summary>
/// A pointer to a null-terminated string of 16-bit Unicode characters.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal unsafe readonly partial struct PWSTR : global::System.IEquatable<PWSTR>
{
    internal readonly char* Value;

    internal PWSTR(char* value) => Value = value;

    public static implicit operator char*(PWSTR value) => value.Value;

    public static implicit operator PWSTR(char* value) => new PWSTR(value);

    public static bool operator ==(PWSTR left, PWSTR right) => left.Value == right.Value;

    public static bool operator !=(PWSTR left, PWSTR right) => !(left == right);

    public bool Equals(PWSTR other) => Value == other.Value;

    public override bool Equals(object obj) => obj is PWSTR other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public static implicit operator PCWSTR(PWSTR value) => new PCWSTR(value.Value);

    /// <summary>The count of characters up to, but not including, the null terminator.</summary>
    internal int Length
    {
        get
        {
            char* p = Value;
            if (p is null)
                return 0;
            while (*p != '\0')
                p++;
            return checked((int)(p - Value));
        }
    }

    public override string ToString() => Value is null ? null : new string(Value);

    /// <summary>The characters up to, but not including, the null terminator.</summary>
    internal global::System.Span<char> AsSpan() => Value is null ? default(global::System.Span<char>) : new global::System.Span<char>(Value, Length);
}
