using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
   internal partial class UnmanagedStringBuffer
   {
      // frees the native copy of the string
      private void ReleaseBuffer()
      {
         if (_ip != IntPtr.Zero)
         {
            Marshal.FreeHGlobal(_ip);
            _ip = IntPtr.Zero;
         }
      }
   }
} // namespace "msclr.interop"
