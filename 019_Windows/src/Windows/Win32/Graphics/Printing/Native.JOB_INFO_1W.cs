/*
 * One print job's entry: its id, printer, submitting user, document name, status and page
 * progress. The string members point into native memory.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// JOB_INFO_1 structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/job-info-1"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct JOB_INFO_1W
{
    internal uint JobId;
    internal PWSTR pPrinterName;
    internal PWSTR pMachineName;
    internal PWSTR pUserName;
    internal PWSTR pDocument;
    internal PWSTR pDatatype;
    internal PWSTR pStatus;
    /// <summary>
    /// Bit mask of job states. When pStatus is not null, its text takes precedence over this mask.
    /// </summary>
    internal uint Status;
    internal uint Priority;
    internal uint Position;
    /// <summary>
    /// Can be zero when the page count is not known.
    /// </summary>
    internal uint TotalPages;
    internal uint PagesPrinted;
    internal SYSTEMTIME Submitted;
}
