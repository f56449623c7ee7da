/*
 * Passed to object-creating calls to set a security descriptor and handle inheritance. nLength
 * must hold the struct's size before use.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Security;

/// <summary>
/// SECURITY_ATTRIBUTES structure.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/api/minwinbase/ns-minwinbase-security_attributes"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal unsafe partial struct SECURITY_ATTRIBUTES
{
    internal uint nLength;
    /// <summary>
    /// Null selects the default security descriptor.
    /// </summary>
    internal void* lpSecurityDescriptor;
    internal BOOL bInheritHandle;
}
