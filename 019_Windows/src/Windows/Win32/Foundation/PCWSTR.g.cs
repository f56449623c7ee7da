namespace Windows.Win32.Foundation;

/// <summary>
/// A pointer to a constant, null-terminated string of 16-bit Unicode characters.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{" + nameof(DebuggerDisplay) + "}")]
internal unsafe readonly partial struct PCWSTR : global::System.IEquatable<PCWSTR>
{
    internal readonly char* Value;

    internal PCWSTR(char* value) => Value = value;

    public static explicit operator char*(PCWSTR value) => value.Value;

    public static implicit operator PCWSTR(char* value) => new PCWSTR(value);

    public bool Equals(PCWSTR other) => Value == other.Value;

    public override bool Equals(object obj) => obj is PCWSTR other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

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

    private string DebuggerDisplay => ToString();

    /// <summary>The characters up to, but not including, the null terminator.</summary>
    internal global::System.ReadOnlySpan<char> AsSpan() => Value is null ? default(global::System.ReadOnlySpan<char>) : new global::System.ReadOnlySpan<char>(Value, Length);
}
