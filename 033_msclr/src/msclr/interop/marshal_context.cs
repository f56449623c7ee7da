using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
   //
   // "context_node_base" class
   //

   // Flag indicating whether class requires context
   internal class context_node_base
   {
      // Static member indicating whether context is needed.
      public static bool _Needs_Context = true;
   }

   /// <summary>
   /// This context object manages the marshaling of a .NET string to a where the lifetime of the string is tied to the lifetime of the context object.  The string data will be destroyed when the context is destroyed.
   /// If the user needs the lifetime to extend beyond the lifetime of the scope of the context object, a copy of the data should be made
   /// </summary>
   internal partial class UnmanagedStringBuffer : context_node_base, IDisposable
   {
      private IntPtr _ip;

      /// <summary >
      /// create an array of managed chareters from the supplied .NET sytsem::String
      /// </summary>
      /// <param name="_to_object">the array  of marshalled managed chars </param>
      /// <param name="_from_object">the string to marshal </param>
      public unsafe UnmanagedStringBuffer(char** _to_object, string _from_object)
      {
         IntPtr s = Marshal.StringToHGlobalUni(_from_object);
         _ip = s;
         // un-const_cast-ed cast: _to_object is already pointer
         (*(_to_object)) = (char*)_ip.ToPointer();
      }

      ~UnmanagedStringBuffer()
      {
         Dispose(false);
      }

      // Destructor and finalizer (dual)
      protected virtual void Dispose(bool disposing)
      {
         ReleaseBuffer();
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }

   //
   // "marshal_context" classes
   //

   internal class marshal_context : IDisposable
   {
      /// <summary>
      /// This linked list is only marked internal so sub_contexts can access the list when chaining contexts - don't access it otherwise
      /// </summary>
      internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

      public marshal_context()
      {
      }

      private void clean_up()
      {
         LinkedList<object>.Enumerator lle
            = _clean_up_list.GetEnumerator();

         if (lle.MoveNext())
         {
            do
            {
               IDisposable sys_disp = lle.Current as IDisposable;
               if (sys_disp != null)
               {
                  sys_disp.Dispose();
               }
            } while (lle.MoveNext());
         }
      }

      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            clean_up();
         }
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }
} // namespace "msclr.interop"
