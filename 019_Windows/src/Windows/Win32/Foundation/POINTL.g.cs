namespace Windows.Win32.Foundation;

/// <summary>The x- and y-coordinates of a point.</summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/windef/ns-windef-pointl"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct POINTL
{
    internal int x;

    internal int y;
}
