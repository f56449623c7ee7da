namespace Windows.Win32.Foundation;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Foundation.InteropServices.HRESULTMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly partial struct HRESULT : global::System.IEquatable<HRESULT>
{
    internal readonly int Value;

    internal HRESULT(int value) => Value = value;

    internal static readonly HRESULT S_OK = new HRESULT(0);

    internal static readonly HRESULT S_FALSE = new HRESULT(1);

    public static implicit operator int(HRESULT value) => value.Value;

    public static explicit operator HRESULT(int value) => new HRESULT(value);

    public static bool operator ==(HRESULT left, HRESULT right) => left.Value == right.Value;

    public static bool operator !=(HRESULT left, HRESULT right) => !(left == right);

    public bool Equals(HRESULT other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HRESULT other && Equals(other);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "0x{0:X8}", Value);

    public static implicit operator uint(HRESULT value) => (uint)value.Value;

    public static explicit operator HRESULT(uint value) => new HRESULT((int)value);

    /// <summary>Severity bit clear: the call succeeded (S_OK, S_FALSE and other non-negative codes).</summary>
    internal bool Succeeded => Value >= 0;

    internal bool Failed => Value < 0;

    /// <summary>Throws the exception that matches a failure code; does nothing on success.</summary>
    internal HRESULT ThrowOnFailure(nint errorInfo = default)
    {
        global::System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(Value, errorInfo);
        return this;
    }

    internal string ToString(string format, global::System.IFormatProvider formatProvider) => ((uint)Value).ToString(format, formatProvider);
}
