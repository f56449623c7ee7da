/*
 * Flag values for SendMessageTimeout, combined with bitwise OR, that choose how the call waits on
 * the receiving window's thread.
 */
namespace Windows.Win32.UI.WindowsAndMessaging;

/// <summary>
/// How SendMessageTimeout sends the message.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/api/winuser/nf-winuser-sendmessagetimeoutw"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[global::System.Flags]
internal enum SEND_MESSAGE_TIMEOUT_FLAGS : uint
{
    SMTO_ABORTIFHUNG = 0x00000002,
    SMTO_BLOCK = 0x00000001,
    /// <summary>
    /// Zero adds no bit, so it only stands for no other flag being set.
    /// </summary>
    SMTO_NORMAL = 0x00000000,
    SMTO_NOTIMEOUTIFNOTHUNG = 0x00000008,
    SMTO_ERRORONEXIT = 0x00000020,
}
