/*
 * One changed item from a printer change notification: Type tells printer or job, Field which item
 * changed, and Id which job. NotifyData holds either two integers inline or a byte count and
 * pointer in the same bytes, and Field decides which view to read.
 */
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Printing;

/// <summary>
/// Specifies data about a printer or printer job.
/// </summary>
/// <see href="https://docs.microsoft.com/windows/win32/printdocs/printer-notify-info-data"/>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal partial struct PRINTER_NOTIFY_INFO_DATA
{
    internal ushort Type;
    internal ushort Field;
    internal uint Reserved;
    internal uint Id;

    [StructLayout(LayoutKind.Explicit)]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal partial struct _NotifyData_e__Union
    {
        /// <summary>
        /// adwData and Data overlap at offset 0. In a 64-bit process the pointer plus padding make
        /// the union 16 bytes, wider than the two uints.
        /// </summary>
        [FieldOffset(0)]
        internal __uint_2 adwData;

        [FieldOffset(0)]
        internal _Data_e__Struct Data;

        [StructLayout(LayoutKind.Sequential)]
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal unsafe partial struct _Data_e__Struct
        {
            /// <summary>
            /// Number of bytes at pBuf, e.g. a string's bytes including its terminator.
            /// </summary>
            internal uint cbBuf;
            internal void* pBuf;
        }
    }

    internal PRINTER_NOTIFY_INFO_DATA._NotifyData_e__Union NotifyData;
}
