namespace Windows.Win32.Devices.DeviceAndDriverInstallation;

[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(global::Windows.Win32.Devices.DeviceAndDriverInstallation.InteropServices.HCMNOTIFICATIONMarshaller))]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Diagnostics.DebuggerDisplay("{Value}")]
internal readonly unsafe struct HCMNOTIFICATION : global::System.IEquatable<HCMNOTIFICATION>
{
    internal readonly void* Value;

    internal HCMNOTIFICATION(void* value) => Value = value;

    internal HCMNOTIFICATION(nint value) : this((void*)value)
    {
    }

    internal static HCMNOTIFICATION Null => default;

    internal bool IsNull => Value == default;

    public static implicit operator void*(HCMNOTIFICATION value) => value.Value;

    public static explicit operator HCMNOTIFICATION(void* value) => new HCMNOTIFICATION(value);

    public static bool operator ==(HCMNOTIFICATION left, HCMNOTIFICATION right) => left.Value == right.Value;

    public static bool operator !=(HCMNOTIFICATION left, HCMNOTIFICATION right) => !(left == right);

    public bool Equals(HCMNOTIFICATION other) => Value == other.Value;

    public override bool Equals(object obj) => obj is HCMNOTIFICATION other && Equals(other);

    public override int GetHashCode() => unchecked((int)Value);

    public override string ToString() => $"0x{(nuint)Value:x}";

    public static implicit operator nint(HCMNOTIFICATION value) => new global::System.IntPtr(value.Value);

    public static explicit operator HCMNOTIFICATION(nint value) => new HCMNOTIFICATION(value.ToPointer());

    public static explicit operator HCMNOTIFICATION(nuint value) => new HCMNOTIFICATION(value.ToPointer());
}
