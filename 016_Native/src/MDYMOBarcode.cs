/*
 * Wraps a native barcode object for managed callers. The constructor allocates and builds it, and
 * Dispose destroys and frees it. In between, properties either read and write its fields directly
 * at fixed byte offsets or go through native getter and setter calls, and Validate and Draw
 * forward to native routines. Draw builds a temporary point and a device-context wrapper around a
 * caller-supplied handle on each call. The same code also holds a 24-byte native block helper, a
 * singleton that runs registered handlers under a lock when the domain unloads or the process
 * exits, and enums whose values are cast straight to native types.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace Native
{
    [StructLayout(LayoutKind.Sequential, Size = 24), UnsafeValueType, NativeCppClass]
    internal struct NativeBlock
    {
        /// <summary>
        /// Clears the two 32-bit fields at byte offsets 16 and 20 first, so the Tidy call with
        /// false runs on that zeroed state; Assign then fills target from source with the arguments
        /// 0 and uint.MaxValue.
        /// </summary>
        [SpecialName]
        public static unsafe void CopyFrom(NativeBlock* target, NativeBlock* source)
        {
            *(int*)((void*)((nint)target + 16L)) = 0;
            *(int*)((void*)((nint)target + 20L)) = 0;
            NativeCalls.NativeBlock_Tidy(target, false, 0u);
            NativeCalls.NativeBlock_Assign(target, source, 0u, uint.MaxValue);
        }

        /// <summary>
        /// Frees what the block holds by calling the same Tidy routine, this time with true.
        /// </summary>
        [SpecialName]
        public static unsafe void Release(NativeBlock* block)
        {
            NativeCalls.NativeBlock_Tidy(block, true, 0u);
        }
    }
}
#region MDYMOBarcode.cs
namespace MDYMOBarcode
{
    public class MDYMOBarcode : IDisposable
    {
        /// <summary>
        /// Owned pointer to the native barcode, set once by the constructor and reset to null by
        /// DestroyBarcode; every property and method dereferences it, so none may be used after
        /// Dispose.
        /// </summary>
        private unsafe CBarcode* _unmanagedBarcode;

        /// <summary>
        /// Reads and writes the 32-bit field at byte offset 56 of the native object. The int is
        /// reinterpreted as uint, so 0xFFFFFFFF is stored as -1 and reads back as 4294967295.
        /// </summary>
        public unsafe uint BackColor
        {
            get
            {
                return (uint)(*(int*)((void*)((nint)_unmanagedBarcode + 56L)));
            }
            set
            {
                *(int*)((void*)((nint)_unmanagedBarcode + 56L)) = (int)value;
            }
        }

        /// <summary>
        /// Same raw access as BackColor, but at byte offset 52.
        /// </summary>
        public unsafe uint ForeColor
        {
            get
            {
                return (uint)(*(int*)((void*)((nint)_unmanagedBarcode + 52L)));
            }
            set
            {
                *(int*)((void*)((nint)_unmanagedBarcode + 52L)) = (int)value;
            }
        }

        /// <summary>
        /// Converted between int and uint by casts, so a negative value such as -1 reaches the
        /// native setter as uint.MaxValue.
        /// </summary>
        public unsafe int BarcodeECLevel
        {
            get
            {
                return (int)NativeCalls.CBarcode_GetECLevel(_unmanagedBarcode);
            }
            set
            {
                NativeCalls.CBarcode_SetECLevel(_unmanagedBarcode, (uint)value);
            }
        }

        /// <summary>
        /// Marshaled as a one-byte boolean in both directions.
        /// </summary>
        public unsafe bool IsTransparent
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NativeCalls.CBarcode_GetTransparent(_unmanagedBarcode);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                NativeCalls.CBarcode_SetTransparent(_unmanagedBarcode, value);
            }
        }

        /// <summary>
        /// Read-only; the count comes from the native object on every access.
        /// </summary>
        public unsafe int HRTPortionsCount
        {
            get
            {
                return NativeCalls.CBarcode_GetHRTPortionsCount(_unmanagedBarcode);
            }
        }

        /// <summary>
        /// Stores the enum's numeric value as it stands at byte offset 60, so the degree values 0,
        /// 90, 180 and 270 are written as those numbers.
        /// </summary>
        public unsafe MBarcodeRotation BarcodeRotation
        {
            get
            {
                return (MBarcodeRotation)(*(int*)((void*)((nint)_unmanagedBarcode + 60L)));
            }
            set
            {
                *(int*)((void*)((nint)_unmanagedBarcode + 60L)) = (int)value;
            }
        }

        /// <summary>
        /// Cast between the managed and native enum types by ordinal, so MBarcodeSize must keep the
        /// native order.
        /// </summary>
        public unsafe MBarcodeSize BarcodeSize
        {
            get
            {
                return (MBarcodeSize)NativeCalls.CBarcode_GetSize(_unmanagedBarcode);
            }
            set
            {
                NativeCalls.CBarcode_SetSize(_unmanagedBarcode, (TBarcodeSize)value);
            }
        }

        /// <summary>
        /// Cast by ordinal between MBarcodeType and the native type.
        /// </summary>
        public unsafe MBarcodeType BarcodeType
        {
            get
            {
                return (MBarcodeType)NativeCalls.CBarcode_GetType(_unmanagedBarcode);
            }
            set
            {
                NativeCalls.CBarcode_SetType(_unmanagedBarcode, (TBarcodeType)value);
            }
        }

        /// <summary>
        /// Cast by ordinal between HRPosition and the native position type.
        /// </summary>
        public unsafe HRPosition HumanReadablePosition
        {
            get
            {
                return (HRPosition)NativeCalls.CBarcode_GetHRPosition(_unmanagedBarcode);
            }
            set
            {
                NativeCalls.CBarcode_SetHRPosition(_unmanagedBarcode, (THRPosition)value);
            }
        }

        public unsafe MDYMOBarcode()
        {
            // Allocates 192 bytes of native memory and constructs the barcode in place.
            CBarcode* memory = (CBarcode*)NativeCalls.@new(192u);
            bool constructed = false;
            CBarcode* barcode;
            try
            {
                if (memory != null)
                {
                    barcode = NativeCalls.CBarcode_Construct(memory);
                }
                else
                {
                    barcode = null;
                }

                // Set only after construction returns. If CBarcode_Construct throws, the flag
                // stays false, the finally block frees the raw memory, the exception propagates,
                // and the field is never assigned.
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeCalls.delete(memory);
                }
            }

            _unmanagedBarcode = barcode;
        }

        /// <summary>
        /// Runs the native destructor before freeing the memory, then nulls the field. A second
        /// call therefore finds null and does nothing, which makes repeated Dispose calls harmless.
        /// </summary>
        private unsafe void DestroyBarcode()
        {
            CBarcode* barcode = _unmanagedBarcode;
            if (barcode != null)
            {
                NativeCalls.CBarcode_Destruct(barcode);
                NativeCalls.delete(barcode);
                _unmanagedBarcode = null;
            }
        }

        /// <summary>
        /// The native result is cast straight to BarcodeError, so the enum order has to match the
        /// native codes.
        /// </summary>
        public unsafe BarcodeError Validate()
        {
            return (BarcodeError)NativeCalls.CBarcode_Validate(_unmanagedBarcode);
        }

        /// <summary>
        /// Draws onto the device-context handle DC. The rotation int is cast directly to the native
        /// rotation type, and EnableHumanReadableText is passed as 1 or 0.
        /// </summary>
        public unsafe void Draw(int DC, int ResX, int ResY, int X, int Y, int BarcodeHeight, [MarshalAs(UnmanagedType.U1)] bool EnableHumanReadableText, int rotation)
        {
            CDC* dc;
            CPoint* point;
            // Builds an 8-byte native point with X at offset 0 and Y at offset 4. It is copied by
            // value into CBarcode_Draw and deleted at the end of the method.
            CPoint* pointMemory = (CPoint*)NativeCalls.@new(8u);
            if (pointMemory != null)
            {
                *(int*)pointMemory = X;
                *(int*)((void*)((nint)pointMemory + 4L)) = Y;
                point = pointMemory;
            }
            else
            {
                point = null;
            }

            // Allocates a 16-byte wrapper for the device context. If its constructor throws, the
            // unwind helper destroys and frees that memory.
            CDC* dcMemory = (CDC*)NativeCalls.@new(16u);
            bool constructed = false;
            try
            {
                if (dcMemory != null)
                {
                    dc = NativeCalls.CDC_Construct(dcMemory);
                }
                else
                {
                    dc = null;
                }

                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeCalls.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&NativeCalls.CDC_Destruct), dcMemory);
                }
            }

            // The handle is attached before drawing and released right after, so the wrapper holds
            // it only for the duration of CBarcode_Draw.
            NativeCalls.CDC_Attach(dc, DC);
            NativeCalls.CBarcode_Draw(_unmanagedBarcode, dc, ResX, ResY, *point, BarcodeHeight, EnableHumanReadableText ? 1 : 0, (TBarcodeRotation)rotation);
            NativeCalls.CDC_Release(dc);
            NativeCalls.delete(point);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            DestroyBarcode();
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalization once the native object has been released.
            GC.SuppressFinalize(this);
        }
    }
}
#endregion

namespace CrtImplementationDetails
{
    /// <summary>
    /// Process-wide stack of EventHandlers that all run when the current domain unloads or the
    /// process exits.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        /// <summary>
        /// Guards every push and the whole handler run, so AddHandler calls from other threads wait
        /// until a run finishes.
        /// </summary>
        private static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Prepares a constrained region so that the finally block, which releases the lock, is
            // ready to run before the try begins.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler ahead of time so it can run inside the constrained unload
                // path.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// Creates the lock before the singleton, so it exists before any AddHandler call can reach
        /// it.
        /// </summary>
        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler unloadHandler = SingletonDomainUnload;
            // The same handler is subscribed to both DomainUnload and ProcessExit.
            AppDomain.CurrentDomain.DomainUnload += unloadHandler;
            AppDomain.CurrentDomain.ProcessExit += unloadHandler;
        }

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Stack enumeration yields items in last-in, first-out order, so the most recently
                // added handler runs first.
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    // The as-cast disposes the enumerator only if it implements IDisposable.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        /// <summary>
        /// Serialization constructor used when a serialized instance is rebuilt.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}

namespace MDYMOBarcode
{
    /// <summary>
    /// Values run from 0 for BarcodeError_None to 29 for InvalidSyntax; Validate maps native codes
    /// onto them by number.
    /// </summary>
    public enum BarcodeError
    {
        BarcodeError_None,
        BarcodeError_InvalidChar,
        BarcodeError_TooLong,
        BarcodeError_NoText,
        BarcodeError_Unsupported,
        BarcodeError_NumericOnly,
        BarcodeError_OddCount,
        BarcodeError_HasControl,
        BarcodeError_HasLowerCase,
        BarcodeError_HasHighChars,
        BarcodeError_InvalidStartStop,
        BarcodeError_PostnetLength,
        BarcodeError_LibLength,
        BarcodeError_PlanetLength,
        BarcodeError_ECLevel,
        BarcodeError_IMail_LoadLibrary,
        BarcodeError_IMail_SelftestFailed,
        BarcodeError_IMail_BarStringIsNull,
        BarcodeError_IMail_ByteConversionFailed,
        BarcodeError_IMail_RetriveTableFailed,
        BarcodeError_IMail_CodewordConversionFailed,
        BarcodeError_IMail_CharacterRangeError,
        BarcodeError_IMail_TrackStringIsNull,
        BarcodeError_IMail_RouteStringIsNull,
        BarcodeError_IMail_TrackStringBadLength,
        BarcodeError_IMail_TrackStringHasInvalidData,
        BarcodeError_IMail_TrackStringHasInvalidDigit2,
        BarcodeError_IMail_RouteStringBadLength,
        BarcodeError_IMail_RouteStringHasInvalidData,
        InvalidSyntax
    }
    /// <summary>
    /// Ordinals 0 to 2, cast directly to the native position type.
    /// </summary>
    public enum HRPosition
    {
        HRPosition_None,
        HRPosition_Top,
        HRPosition_Bottom
    }
    /// <summary>
    /// Explicit degree values, so that both the raw field write and Draw's integer cast carry the
    /// angle itself.
    /// </summary>
    public enum MBarcodeRotation
    {
        BarcodeRotation_0 = 0,
        BarcodeRotation_90 = 90,
        BarcodeRotation_180 = 180,
        BarcodeRotation_270 = 270
    }
    public enum MBarcodeSize
    {
        /// <summary>
        /// BarcodeSize_SmallMedium is 3, after Large, so adding entries must not shift the existing
        /// ordinals.
        /// </summary>
        BarcodeSize_Small,
        BarcodeSize_Medium,
        BarcodeSize_Large,
        BarcodeSize_SmallMedium
    }
    public enum MBarcodeType
    {
        /// <summary>
        /// Unknown is 0, and every later entry keeps the ordinal that the native type expects.
        /// </summary>
        BarcodeType_Unknown,
        BarcodeType_Code39,
        BarcodeType_Code39CS,
        BarcodeType_Code128Auto,
        BarcodeType_Code128A,
        BarcodeType_Code128B,
        BarcodeType_Code128C,
        BarcodeType_Code2of5,
        BarcodeType_UPCA,
        BarcodeType_UPCE,
        BarcodeType_EAN8,
        BarcodeType_EAN13,
        BarcodeType_Codabar,
        BarcodeType_POSTNET,
        BarcodeType_Code39LibR,
        BarcodeType_Code39LibL,
        BarcodeType_CodabarLibR,
        BarcodeType_CodabarLibL,
        BarcodeType_Code128EAN,
        BarcodeType_ITF14,
        BarcodeType_PLANET,
        BarcodeType_PDF417,
        BarcodeType_QRCode,
        BarcodeType_IMail
    }
}
