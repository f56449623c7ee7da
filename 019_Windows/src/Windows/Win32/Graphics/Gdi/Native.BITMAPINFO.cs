namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// The dimensions and color format of a device-independent bitmap, followed by its color table.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/wingdi/ns-wingdi-bitmapinfo"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct BITMAPINFO
{
    internal BITMAPINFOHEADER bmiHeader;

    internal global::Windows.Win32.VariableLengthInlineArray<RGBQUAD> bmiColors;
}
