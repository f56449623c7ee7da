/*
 * Level 8 driver description. It starts with the level 3 members in the same order, then adds
 * dates, versions, vendor, INF and attribute data. FILETIME here comes from
 * System.Runtime.InteropServices.ComTypes.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// DRIVER_INFO_8 structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/driver-info-8"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct DRIVER_INFO_8W
{
    internal uint cVersion;
    internal PWSTR pName;
    internal PWSTR pEnvironment;
    internal PWSTR pDriverPath;
    internal PWSTR pDataFile;
    internal PWSTR pConfigFile;
    internal PWSTR pHelpFile;
    internal PWSTR pDependentFiles;
    internal PWSTR pMonitorName;
    internal PWSTR pDefaultDataType;
    /// <summary>
    /// A multi-string, like the other pszz fields: null-separated entries ending in an extra null,
    /// so reading must continue past the first terminator.
    /// </summary>
    internal PWSTR pszzPreviousNames;
    /// <summary>
    /// Tick count split into two 32-bit halves that must be combined before converting.
    /// </summary>
    internal FILETIME ftDriverDate;
    /// <summary>
    /// Four 16-bit version parts packed into 64 bits, with the major part in the top word.
    /// </summary>
    internal ulong dwlDriverVersion;
    internal PWSTR pszMfgName;
    internal PWSTR pszOEMUrl;
    internal PWSTR pszHardwareID;
    internal PWSTR pszProvider;
    internal PWSTR pszPrintProcessor;
    internal PWSTR pszVendorSetup;
    internal PWSTR pszzColorProfiles;
    internal PWSTR pszInfPath;
    internal uint dwPrinterDriverAttributes;
    internal PWSTR pszzCoreDriverDependencies;
    internal FILETIME ftMinInboxDriverVerDate;
    internal ulong dwlMinInboxDriverVerVersion;
}
