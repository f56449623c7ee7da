namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// Map mode values for GDI DCs.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/gdi/mapping-modes"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum HDC_MAP_MODE : int
{
    MM_ANISOTROPIC = 8,
    MM_HIENGLISH = 5,
    MM_HIMETRIC = 3,
    MM_ISOTROPIC = 7,
    MM_LOENGLISH = 4,
    MM_LOMETRIC = 2,
    MM_TEXT = 1,
    MM_TWIPS = 6,
}
