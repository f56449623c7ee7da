namespace Windows.Win32.Foundation;

/// <summary>The width and height of a rectangle.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/windef/ns-windef-size"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct SIZE
{
    internal int cx;

    internal int cy;
}
