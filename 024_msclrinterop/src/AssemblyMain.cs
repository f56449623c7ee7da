/*
 * Provides the managed side of native interop: objects that free unmanaged memory, fixed-layout
 * structs whose static helpers copy and destroy native data through Module1, and two gateway
 * classes for printers. Marshalled strings and buffers derive from context_node_base, and
 * marshal_context disposes whatever disposable nodes have been placed in its list.
 * SpoolerMonitorGateway turns native spooler callbacks into InstalledPrinter objects and raises
 * OnSpoolerStatusChanged, while Start and Stop act only once spoolerMonitor_ is set.
 * ModuleUninitializer keeps a process-wide stack of handlers and runs them when the domain unloads
 * or the process exits.
 */
namespace msclr.interop {
    internal class context_node_base {
        public static bool _Needs_Context = true;
        public context_node_base() {
        }
    }

    internal class marshal_context : System.IDisposable {
        /// <summary>
        /// Holds cleanup nodes in insertion order; entries that do not implement IDisposable are
        /// kept but ignored by CleanUp.
        /// </summary>
        internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list = new System.Collections.Generic.LinkedList<object>();

        public marshal_context() {
        }

        /// <summary>
        /// Only an explicit Dispose call (disposing true) runs CleanUp; with false nothing is freed
        /// here.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                CleanUp();
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize((object)this);
        }

        /// <summary>
        /// Walks the list front to back and disposes each IDisposable entry, so nodes are released
        /// in the order they were added. An empty list makes the first MoveNext false and nothing
        /// runs. The list is not cleared afterwards.
        /// </summary>
        private void CleanUp() {
            System.IDisposable node;
            System.Collections.Generic.LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
            if (enumerator.MoveNext()) {
                do {
                    node = enumerator.Current as System.IDisposable;
                    if (node != null) {
                        node.Dispose();
                    }
                } while (enumerator.MoveNext());
            }
        }
    }

    internal class NativeBuffer : context_node_base, System.IDisposable {
        private unsafe sbyte* _ptr;

        public unsafe void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize((object)this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                Module1.DeleteBuffer((void*)_ptr);
            } else {
                FreeBuffer();
            }
        }

        private unsafe void FreeBuffer() {
            Module1.DeleteBuffer((void*)_ptr);
        }
    }

    internal class NativeStringHolder : context_node_base, System.IDisposable {
        private nint _ip;

        /// <summary>
        /// Copies the managed string into a newly allocated, null-terminated UTF-16 block on the
        /// unmanaged heap and writes its address into the caller's slot. The holder keeps
        /// ownership, so the caller's pointer is valid only until this object is disposed. A null
        /// string gives a zero pointer, which FreeString then skips.
        /// </summary>
        public unsafe NativeStringHolder(char** _to_object, string _from_object) {
            nint buffer = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);
            _ip = buffer;
            *_to_object = (char*)_ip;
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize((object)this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                FreeString();
            } else {
                FreeString();
            }
        }

        private void FreeString() {
            if (_ip != System.IntPtr.Zero) {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_ip);
            }
        }
    }
}

namespace std {
    /// <summary>
    /// Mirrors a 24-byte native object. Only the two ints at offsets 16 and 20 are touched directly
    /// from managed code.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeVectorBuffer {
        /// <summary>
        /// The ints at offsets 16 and 20 are zeroed before EmptyVector runs, so the target never
        /// carries over old values there. The range copy then passes 0 and uint.MaxValue as the
        /// start and count.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyConstruct(NativeVectorBuffer* target, NativeVectorBuffer* source) {
            *(int*)((nint)target + 16) = 0;
            *(int*)((nint)target + 20) = 0;
            Module1.EmptyVector(target, false, 0u);
            Module1.AssignVectorRange(target, source, 0u, uint.MaxValue);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Destroy(NativeVectorBuffer* target) {
            Module1.EmptyVector(target, true, 0u);
        }
    }
}

namespace ATL {
    /// <summary>
    /// Holds one 32-bit pointer that points 16 bytes past the start of a header block.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeCString {
        /// <summary>
        /// Steps back 16 bytes from the source pointer to reach the header, asks GetStringData for
        /// the target's header, and stores that result plus 16. For example, a source value of
        /// 0x1010 passes 0x1000, and a returned 0x2000 is stored as 0x2010. The previous value of
        /// target is overwritten without being released.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignFrom(NativeCString* target, NativeCString* source) {
            CStringData* data = Module1.GetStringData(*(int*)source - 16);
            *(int*)target = (int)((nint)data + 16);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Release(NativeCString* target) {
            Module1.ReleaseString((CStringBase*)target);
        }
    }
}

namespace DYMO.Managed {
    public partial class PrintingSupportGateway {
        public PrintingSupportGateway() {
        }

        /// <summary>
        /// Forwards to GetPrinterStatus with the Tape model; the Mls variant below differs only in
        /// that argument, and the Wireless pair calls GetPrinterStatusWireless the same way.
        /// </summary>
        public static byte[] GetTapePrinterStatus(string printerName) {
            return GetPrinterStatus(printerName, dymo.native.TapePrinterModel.Tape);
        }

        public static byte[] GetMlsPrinterStatus(string printerName) {
            return GetPrinterStatus(printerName, dymo.native.TapePrinterModel.Mls);
        }

        public static byte[] GetTapePrinterStatusWireless(string printerName) {
            return GetPrinterStatusWireless(printerName, dymo.native.TapePrinterModel.Tape);
        }

        public static byte[] GetMlsPrinterStatusWireless(string printerName) {
            return GetPrinterStatusWireless(printerName, dymo.native.TapePrinterModel.Mls);
        }
    }
}

namespace DYMO.Managed {
    public partial class SpoolerMonitorGateway : DYMO.Common.PrinterSupport.Interfaces.ISpoolerMonitorGateway, System.IDisposable {
        /// <summary>
        /// Backing delegate for OnSpoolerStatusChanged; it is null while no subscriber is attached.
        /// </summary>
        private DYMO.Common.PrinterSupport.SpoolerStatusChangedHandler spoolerStatusChanged_;
        private unsafe dymo.native.INativeSpoolerListener* nativeSpoolerListener_;
        private unsafe dymo.native.CNativeSpoolerMonitor* spoolerMonitor_;

        /// <summary>
        /// Returns false without calling native code when spoolerMonitor_ is null; otherwise it
        /// returns whatever StartSpoolerMonitor reports.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual unsafe bool Start() {
            dymo.native.CNativeSpoolerMonitor* monitor;
            bool started = false;
            monitor = spoolerMonitor_;
            if (monitor != null) {
                started = Module1.StartSpoolerMonitor(monitor);
            }
            return started;
        }

        /// <summary>
        /// Unlike Start, the result does not come from native code: it is true whenever a monitor
        /// exists, since StopSpoolerMonitor returns nothing.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual unsafe bool Stop() {
            dymo.native.CNativeSpoolerMonitor* monitor;
            bool stopped = false;
            monitor = spoolerMonitor_;
            if (monitor != null) {
                Module1.StopSpoolerMonitor(monitor);
                stopped = true;
            }
            return stopped;
        }

        /// <summary>
        /// Maps the native status codes 1 to 4 onto Added, Changed, Renamed and Deleted; for
        /// example, 3 becomes Renamed. Any other code becomes None, and the event is still raised
        /// with that value.
        /// </summary>
        private void ThrowPrinterSpoolerStatusChangedEvent(DYMO.Common.PrinterSupport.InstalledPrinter printer, int status) {
            DYMO.Common.EPrinterStatusChanged change;
            switch (status) {
                case 1:
                    change = DYMO.Common.EPrinterStatusChanged.Added;
                    break;
                case 2:
                    change = DYMO.Common.EPrinterStatusChanged.Changed;
                    break;
                case 3:
                    change = DYMO.Common.EPrinterStatusChanged.Renamed;
                    break;
                case 4:
                    change = DYMO.Common.EPrinterStatusChanged.Deleted;
                    break;
                default:
                    change = DYMO.Common.EPrinterStatusChanged.None;
                    break;
            }
            DYMO.Common.PrinterSupport.SpoolerStatusEventArgs args = new DYMO.Common.PrinterSupport.SpoolerStatusEventArgs(printer, change);
            raise_OnSpoolerStatusChanged((object)this, args);
        }

        /// <summary>
        /// Reads two wide-string pointers at the start of the native record, the first at offset 0
        /// and the second one pointer-width later. Each is copied into a managed string up to its
        /// null terminator, so the native record does not need to outlive this call.
        /// </summary>
        internal unsafe void OnNativePrinterSpoolerStatusChangedEvent(dymo.native.TPrinterInfoEx* nativePrinter, int newStatus) {
            DYMO.Common.PrinterSupport.InstalledPrinter printer;
            char* secondName = *(char**)((nint)nativePrinter + sizeof(char*));
            printer = new DYMO.Common.PrinterSupport.InstalledPrinter(new string(*(char**)nativePrinter), new string(secondName));
            ThrowPrinterSpoolerStatusChangedEvent(printer, newStatus);
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnSpoolerStatusChanged(object value0, DYMO.Common.PrinterSupport.SpoolerStatusEventArgs value1) {
            DYMO.Common.PrinterSupport.SpoolerStatusChangedHandler handler = spoolerStatusChanged_;
            if ((object)handler != null) {
                handler.Invoke(value0, value1);
            }
        }

        public virtual event DYMO.Common.PrinterSupport.SpoolerStatusChangedHandler OnSpoolerStatusChanged {
            // Synchronized add and remove lock on the instance, so concurrent subscribers do not
            // lose each other's updates to spoolerStatusChanged_.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                spoolerStatusChanged_ = (DYMO.Common.PrinterSupport.SpoolerStatusChangedHandler)System.Delegate.Combine((System.Delegate)spoolerStatusChanged_, (System.Delegate)value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                spoolerStatusChanged_ = (DYMO.Common.PrinterSupport.SpoolerStatusChangedHandler)System.Delegate.Remove((System.Delegate)spoolerStatusChanged_, (System.Delegate)value);
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize((object)this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                ReleaseNativeMonitor();
            } else {
                ReleaseNativeMonitor();
            }
        }
    }
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeReference {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void CopyConstruct(NativeReference* target, NativeReference* source) {
        Module1.CopyGcRoot(target, source);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Destroy(NativeReference* target) {
        Module1.ReleaseGcRoot(target);
    }
}

namespace CrtImplementationDetails {
    /// <summary>
    /// Its Stack base stores the registered EventHandlers; enumeration yields the newest first, so
    /// handlers run in reverse order of registration.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack {
        internal static ModuleUninitializer _ModuleUninitializer;
        private static object @lock;

        /// <summary>
        /// PrepareDelegate prepares the handler ahead of time so it can run inside the constrained
        /// region at unload. The ref lockTaken flag makes the finally release the lock only if it
        /// was actually acquired.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler) {
            bool lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate((System.Delegate)handler);
                Push((object)handler);
            } finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// The lock object is created before the singleton, so the lock already exists by the time
        /// code can reach AddHandler through _ModuleUninitializer.
        /// </summary>
        [System.Security.SecurityCritical]
        static ModuleUninitializer() {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(object source, System.EventArgs arguments) {
            System.Collections.IEnumerator enumerator;
            System.IDisposable disposable;
            bool lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                enumerator = GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        ((System.EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                } finally {
                    System.Collections.IEnumerator current = enumerator;
                    disposable = current as System.IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
            } finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer() {
            System.EventHandler handler = new System.EventHandler(SingletonDomainUnload);
            System.AppDomain.CurrentDomain.DomainUnload += handler;
            System.AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }

    [System.Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception {
        public OpenMPWithMultipleAppdomainsException() {
        }

        /// <summary>
        /// Serialization constructor that passes the stored data to the base Exception so the
        /// exception can be rebuilt after deserialization.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }
}
