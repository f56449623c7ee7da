/*
 * Scope of print ticket settings, widening from page (0) to document (1) to the whole job (2).
 */
namespace Windows.Win32.Graphics.Printing.PrintTicket;

/// <summary>
/// EPrintTicketScope enumeration.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/eprintticketscope"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum EPrintTicketScope : int
{
    kPTPageScope = 0,
    kPTDocumentScope = 1,
    kPTJobScope = 2,
}
