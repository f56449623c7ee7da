/*
 * Full level 2 description of a printer: names, port, driver, device mode, security descriptor,
 * scheduling window and queue status. All pointers reference native memory and must be copied out
 * before that memory is freed.
 */
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.Security;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// PRINTER_INFO_2 structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/printer-info-2"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PRINTER_INFO_2W
{
    internal PWSTR pServerName;
    internal PWSTR pPrinterName;
    internal PWSTR pShareName;
    internal PWSTR pPortName;
    internal PWSTR pDriverName;
    internal PWSTR pComment;
    internal PWSTR pLocation;

    /// <summary>
    /// Points at a DEVMODEW whose driver-private bytes follow it in memory. It can be null.
    /// </summary>
    internal unsafe DEVMODEW* pDevMode;
    internal PWSTR pSepFile;
    internal PWSTR pPrintProcessor;
    internal PWSTR pDatatype;
    internal PWSTR pParameters;
    internal PSECURITY_DESCRIPTOR pSecurityDescriptor;
    internal uint Attributes;
    internal uint Priority;
    internal uint DefaultPriority;
    /// <summary>
    /// StartTime and UntilTime are minutes past midnight, e.g. 120 means 02:00. Equal values mean
    /// the printer is always available.
    /// </summary>
    internal uint StartTime;
    internal uint UntilTime;
    internal uint Status;
    internal uint cJobs;
    internal uint AveragePPM;
}
