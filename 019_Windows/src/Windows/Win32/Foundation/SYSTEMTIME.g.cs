namespace Windows.Win32.Foundation;

/// <summary>A date and time, field by field, in UTC or local time.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/minwinbase/ns-minwinbase-systemtime"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct SYSTEMTIME
{
    internal ushort wYear;

    internal ushort wMonth;

    internal ushort wDayOfWeek;

    internal ushort wDay;

    internal ushort wHour;

    internal ushort wMinute;

    internal ushort wSecond;

    internal ushort wMilliseconds;
}
