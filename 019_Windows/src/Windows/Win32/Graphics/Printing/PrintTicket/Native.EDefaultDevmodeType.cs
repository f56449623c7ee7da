/*
 * Chooses whose default device mode a conversion starts from: the user's (0) or the printer's (1).
 */
namespace Windows.Win32.Graphics.Printing.PrintTicket;

/// <summary>
/// EDefaultDevmodeType enumeration.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/edefaultdevmodetype"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum EDefaultDevmodeType : int
{
    kUserDefaultDevmode = 0,
    kPrinterDefaultDevmode = 1,
}
