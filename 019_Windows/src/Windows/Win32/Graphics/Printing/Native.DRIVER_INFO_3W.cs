using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// DRIVER_INFO_3 structure.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/printdocs/driver-info-3"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct DRIVER_INFO_3W
{
    /// <summary>
    /// Level 3 driver description: a version number plus wide-string pointers to the driver's files
    /// and names. All strings point into native memory and must be copied before it is released.
    /// </summary>
    internal uint cVersion;
    internal PWSTR pName;
    internal PWSTR pEnvironment;
    internal PWSTR pDriverPath;
    internal PWSTR pDataFile;
    internal PWSTR pConfigFile;
    internal PWSTR pHelpFile;
    /// <summary>
    /// A multi-string: entries separated by nulls and ended by an extra null.
    /// </summary>
    internal PWSTR pDependentFiles;
    internal PWSTR pMonitorName;
    internal PWSTR pDefaultDataType;
}
