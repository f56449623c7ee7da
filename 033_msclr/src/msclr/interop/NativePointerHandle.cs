using System;

namespace msclr.interop
{
   // class to wrap a native char buffer in an object which auto reclaims the memory
   internal class NativePointerHandle : context_node_base, IDisposable
   {
      private unsafe sbyte* _ptr;

      ~NativePointerHandle()
      {
         Dispose(false);
      }

      private unsafe void ReleasePointer()
      {
         Module1.DeleteCharBuffer(_ptr);
      }

      protected virtual void Dispose(bool disposing)
      {
         ReleasePointer();
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }
} // namespace "msclr.interop"
