/*
 * Supplies the pieces the printer code uses to reach native Windows APIs. Static device-property
 * keys and device-class GUIDs are used to query and filter devices. SafeHandle subclasses each
 * hold one native handle and free it with the matching API when disposed or finalized.
 * Fixed-length inline buffers let a struct field hold chars, uints or bytes in place. Span-based
 * stream overloads pin managed memory and forward a pointer plus a byte count to COM stream
 * methods. None of these share state; each handle wrapper, buffer or call works only on what it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static Windows.Win32.PInvoke;

namespace Windows.Win32
{
	internal static partial class PInvoke
	{
		/// <summary>
		/// Each DEVPROPKEY pairs a property-set GUID (fmtid) with a property id (pid), and a lookup
		/// needs both to match, so keys that share one fmtid are told apart only by pid.
		/// </summary>
		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_NAME = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0xB725F130u, 0x47EF, 0x101A, 0xA5, 0xF1, 0x02, 0x60, 0x8C, 0x9E, 0xEB, 0xAC), pid = 10u };

		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_Device_InstanceId = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0x78C34FC8u, 0x104A, 0x4ACA, 0x9E, 0xA4, 0x52, 0x4D, 0x52, 0x99, 0x6E, 0x57), pid = 256u };

		/// <summary>
		/// Same pid (10) as DEVPKEY_NAME but a different fmtid, which shows that pid alone never
		/// identifies a property.
		/// </summary>
		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_Device_ClassGuid = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0xA45C254Eu, 0xDF1C, 0x4EFD, 0x80, 0x20, 0x67, 0xD1, 0x46, 0xA8, 0x50, 0xE0), pid = 10u };

		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_DeviceInterface_ClassGuid = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0x026E516Eu, 0xB814, 0x414B, 0x83, 0xCD, 0x85, 0x6D, 0x6F, 0xEF, 0x48, 0x22), pid = 4u };

		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_Device_DriverDesc = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0xA8B865DDu, 0x2E3D, 0x4094, 0xAD, 0x97, 0xE5, 0x93, 0xA7, 0x0C, 0x75, 0xD6), pid = 4u };

		/// <summary>
		/// Same fmtid as DEVPKEY_Device_DriverDesc and DEVPKEY_Device_DriverInfPath; only the pid
		/// differs (3 here, 4 and 5 there). A key copied with the pid left unchanged points at
		/// another property without any error.
		/// </summary>
		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_Device_DriverVersion = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0xA8B865DDu, 0x2E3D, 0x4094, 0xAD, 0x97, 0xE5, 0x93, 0xA7, 0x0C, 0x75, 0xD6), pid = 3u };

		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_Device_DriverInfPath = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0xA8B865DDu, 0x2E3D, 0x4094, 0xAD, 0x97, 0xE5, 0x93, 0xA7, 0x0C, 0x75, 0xD6), pid = 5u };

		/// <summary>
		/// Shares its fmtid with DEVPKEY_Device_ClassGuid and differs from it only by pid (6 versus
		/// 10).
		/// </summary>
		internal static readonly Windows.Win32.Foundation.DEVPROPKEY DEVPKEY_Device_Service = new Windows.Win32.Foundation.DEVPROPKEY() { fmtid = new Guid(0xA45C254Eu, 0xDF1C, 0x4EFD, 0x80, 0x20, 0x67, 0xD1, 0x46, 0xA8, 0x50, 0xE0), pid = 6u };

		/// <summary>
		/// These are static readonly rather than const because a Guid cannot be a compile-time
		/// constant, so each value is built once when the type initializes and is then shared.
		/// </summary>
		internal static readonly global::System.Guid GUID_DEVCLASS_USB = new global::System.Guid(0x36FC9E60, 0xC465, 0x11CF, 0x80, 0x56, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00);

		/// <summary>
		/// Only the name marks this one as an interface class and the others as setup classes. All
		/// of them are plain Guid, so the compiler won't catch one passed where the other kind is
		/// expected.
		/// </summary>
		internal static readonly global::System.Guid GUID_DEVINTERFACE_USBPRINT = new global::System.Guid(0x28d78fad, 0x5a12, 0x11D1, 0xae, 0x5b, 0x00, 0x00, 0xf8, 0x03, 0xa8, 0xc2);

		internal static readonly global::System.Guid GUID_DEVCLASS_PRINTER = new global::System.Guid(0x4D36E979, 0xE325, 0x11CE, 0xBF, 0xC1, 0x08, 0x00, 0x2B, 0xE1, 0x03, 0x18);

		internal static readonly global::System.Guid GUID_DEVCLASS_PRINTQUEUE = new global::System.Guid(0x1ED2BBF9, 0x11F0, 0x4084, 0xB2, 0x1F, 0xAD, 0x83, 0xA8, 0xE6, 0xDC, 0xDC);

	}
}
namespace Windows.Win32
{
	/// <summary>
	/// Represents an unmanaged variable length inline array of base blittable type <typeparamref name="T"/>.
	/// </summary>
	/// <typeparam name="T">Inline primitive/blittable type.</typeparam>
	/// <typeparam name="TBlittable">Base unsafe blittable type representing blob of memory equal in size to contained elements.</typeparam>
	[StructLayout(LayoutKind.Sequential)]
	internal struct VariableLengthInlineArray<T, TBlittable> where T : unmanaged where TBlittable : unmanaged
	{
		/// <summary>
		/// Storage for the first element, typed as TBlittable; e0 reinterprets it as T through
		/// Unsafe.As. The struct's declared size follows TBlittable, while element stepping in the
		/// indexer follows sizeof(T).
		/// </summary>
		private TBlittable _e0;
		/// <summary>
		/// UnscopedRef lets this member return a ref into the struct's own field; that ref is valid
		/// only while the struct instance itself is alive and does not move.
		/// </summary>
		[UnscopedRef]
		internal ref T e0 => ref Unsafe.As<TBlittable, T>(ref this._e0);

		/// <summary>
		/// Element i lies i * sizeof(T) bytes past e0 (for T = int, index 3 is 12 bytes on). No
		/// bounds are checked, so the caller must have memory for index + 1 elements behind this
		/// struct.
		/// </summary>
		internal ref T this[int index]
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			[UnscopedRef]
			get
			{
				return ref Unsafe.Add(ref this.e0, index);
			}
		}


		/// <summary>
		/// Same trust as the indexer: the span covers length elements starting at e0 whether or not
		/// they exist, so length must be the count actually present.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[UnscopedRef]
		internal Span<T> AsSpan(int length)
		{
			return MemoryMarshal.CreateSpan(ref this.e0, length);
		}
	}

	/// <summary>
	/// Represents an unmanaged variable length inline array of base type <typeparamref name="T"/>.
	/// </summary>
	/// <typeparam name="T">Inline type.</typeparam>
	[StructLayout(LayoutKind.Sequential)]
	internal struct VariableLengthInlineArray<T> where T :  unmanaged
	{
		/// <summary>
		/// Here the first element is stored directly as T, so no reinterpretation is needed; every
		/// element after it lies outside the struct's declared size.
		/// </summary>
		internal T e0;

		/// <summary>
		/// Steps by sizeof(T) from e0 with no bounds check; the caller keeps index inside the
		/// memory that really follows the struct.
		/// </summary>
		internal ref T this[int index]
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			[UnscopedRef]
			get
			{
				return ref Unsafe.Add(ref this.e0, index);
			}
		}


		/// <summary>
		/// The span starts at e0 and has exactly length elements; nothing checks length against the
		/// memory actually available.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[UnscopedRef]
		internal Span<T> AsSpan(int length)
		{
			return MemoryMarshal.CreateSpan(ref this.e0, length);
		}
	}
}
namespace Windows.Win32.Devices.DeviceAndDriverInstallation
{
	/// <summary>
	/// Unregisters a configuration-manager notification through CM_Unregister_Notification.
	/// IsInvalid treats both -1 and 0 as no handle, so ReleaseHandle never runs for either, and a
	/// release counts as successful only on CR_SUCCESS.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class CM_Unregister_NotificationSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		/// <summary>
		/// Starting handle value -1, which IsInvalid rejects, so a wrapper that was never filled is
		/// never released.
		/// </summary>
		private new static readonly nint INVALID_HANDLE_VALUE = new IntPtr(-1);

		/// <summary>
		/// Parameterless form that interop marshalling can create before storing the returned
		/// handle; the wrapper it makes always owns its handle.
		/// </summary>
		internal CM_Unregister_NotificationSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		/// <summary>
		/// Adopts an existing handle. With ownsHandle false, SafeHandle never calls ReleaseHandle,
		/// so the caller stays responsible for freeing it.
		/// </summary>
		internal CM_Unregister_NotificationSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			// The base constructor records -1 first and SetHandle then overwrites it, so passing 0
			// or -1 gives a wrapper that reports IsInvalid and frees nothing.
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => handle.ToInt64() is -1L or 0L;

		/// <inheritdoc />
		protected override bool ReleaseHandle() => PInvoke.CM_Unregister_Notification((Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION)handle) == CONFIGRET.CR_SUCCESS;
	}
}
namespace Windows.Win32.Foundation
{
	/// <summary>
	/// Frees global memory with GlobalFree. That call returns null on success and the original
	/// handle on failure, which is why ReleaseHandle compares its result with default instead of
	/// testing a boolean.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class GlobalFreeSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		private new static readonly nint INVALID_HANDLE_VALUE = new IntPtr(-1);

		internal GlobalFreeSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		internal GlobalFreeSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => handle.ToInt64() is -1L or 0L;

		/// <inheritdoc />
		protected override bool ReleaseHandle() => PInvoke.GlobalFree((global::Windows.Win32.Foundation.HGLOBAL)handle) == default(global::Windows.Win32.Foundation.HGLOBAL);
	}
}
namespace Windows.Win32.Graphics.Printing
{
	/// <summary>
	/// Closes a printer handle with ClosePrinter. The BOOL result is converted to bool, so a failed
	/// close appears as false from ReleaseHandle.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class ClosePrinterSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		private new static readonly nint INVALID_HANDLE_VALUE = new IntPtr(-1);

		internal ClosePrinterSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		internal ClosePrinterSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => handle.ToInt64() is -1L or 0L;

		/// <inheritdoc />
		protected override bool ReleaseHandle() => (bool)PInvoke.ClosePrinter((global::Windows.Win32.Graphics.Printing.PRINTER_HANDLE)handle);
	}
}
namespace Windows.Win32.Graphics.Printing
{
	/// <summary>
	/// Ends a printer change-notification handle with FindClosePrinterChangeNotification. It uses
	/// the same -1/0 invalid rule and the same boolean release result as the printer-handle
	/// wrapper.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class FindClosePrinterChangeNotificationSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		private new static readonly nint INVALID_HANDLE_VALUE = new IntPtr(-1);

		internal FindClosePrinterChangeNotificationSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		internal FindClosePrinterChangeNotificationSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => handle.ToInt64() is -1L or 0L;

		/// <inheritdoc />
		protected override bool ReleaseHandle() => (bool)PInvoke.FindClosePrinterChangeNotification((global::Windows.Win32.Graphics.Printing.FINDPRINTERCHANGENOTIFICATION_HANDLE)handle);
	}
}
namespace Windows.Win32.Graphics.Gdi
{
	/// <summary>
	/// Deletes a GDI object through DeleteObject. Because the handle is cast to HGDIOBJ, any GDI
	/// object kind can be held here, and the release reports DeleteObject's boolean result.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class DeleteObjectSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		private new static readonly nint INVALID_HANDLE_VALUE = new IntPtr(-1);

		internal DeleteObjectSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		internal DeleteObjectSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => handle.ToInt64() is -1L or 0L;

		/// <inheritdoc />
		protected override bool ReleaseHandle() => (bool)PInvoke.DeleteObject((global::Windows.Win32.Graphics.Gdi.HGDIOBJ)handle);
	}
}
namespace Windows.Win32.Graphics.Printing.PrintTicket
{
	/// <summary>
	/// Closes a print-ticket provider with PTCloseProvider. Only S_OK counts as a successful
	/// release, so any other HRESULT, including other success codes, is reported as a failure.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class PTCloseProviderSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		private new static readonly nint INVALID_HANDLE_VALUE = new IntPtr(-1);

		internal PTCloseProviderSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		internal PTCloseProviderSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => handle.ToInt64() is -1L or 0L;

		/// <inheritdoc />
		protected override bool ReleaseHandle() => PInvoke.PTCloseProvider((global::Windows.Win32.Graphics.Printing.PrintTicket.HPTPROVIDER)handle) == global::Windows.Win32.Foundation.HRESULT.S_OK;
	}
}
namespace Windows.Win32.Foundation
{
	/// <summary>
	/// Frees a BSTR with SysFreeString. Unlike the other wrappers, IsInvalid is always false, so
	/// the zero start value never suppresses release: ReleaseHandle runs whenever an owned wrapper
	/// is released.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class SysFreeStringSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		/// <summary>
		/// Zero rather than -1 here; it is only the initial handle value, since IsInvalid never
		/// looks at it.
		/// </summary>
		private new static readonly nint INVALID_HANDLE_VALUE = IntPtr.Zero;

		internal SysFreeStringSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		internal SysFreeStringSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => false;

		/// <inheritdoc />
		protected override bool ReleaseHandle()
		{
			// SysFreeString returns nothing, so there is no result to check and the release always
			// reports success.
			PInvoke.SysFreeString((global::Windows.Win32.Foundation.BSTR)handle);
			return true;
		}
	}
}
namespace Windows.Win32.System.Services
{
	/// <summary>
	/// Closes a service-control handle with CloseServiceHandle, under the same -1/0 invalid rule
	/// and boolean release result as the printer wrappers.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal class CloseServiceHandleSafeHandle : global::System.Runtime.InteropServices.SafeHandle
	{
		private new static readonly nint INVALID_HANDLE_VALUE = new IntPtr(-1);

		internal CloseServiceHandleSafeHandle()
			: base(INVALID_HANDLE_VALUE, true)
		{
		}

		internal CloseServiceHandleSafeHandle(nint preexistingHandle, bool ownsHandle = true)
			: base(INVALID_HANDLE_VALUE, ownsHandle)
		{
			SetHandle(preexistingHandle);
		}

		/// <inheritdoc />
		public override bool IsInvalid => handle.ToInt64() is -1L or 0L;

		/// <inheritdoc />
		protected override bool ReleaseHandle() => (bool)PInvoke.CloseServiceHandle((global::Windows.Win32.System.Services.SC_HANDLE)handle);
	}
}
namespace Windows.Win32
{
	/// <summary>
	/// Represents an unmanaged inline array of <see cref="char"/> of length <c>200</c>.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct __char_200
	{
		/// <summary>
		/// The element count every member below relies on. FixedBuffer's Size of 400 bytes must
		/// equal SpanLength times 2 bytes per UTF-16 char (200 × 2), or the spans would run past
		/// the buffer.
		/// </summary>
		private const int SpanLength = 200;

		/// <summary>
		/// Only the first char is declared. The explicit Size on FixedBuffer reserves the other 199
		/// in place, and the span members reach them starting from FixedElementField.
		/// </summary>
		internal __char_200.FixedBuffer Value;


		/// <summary>
		/// Always 200, wherever a null terminator sits; the text length comes from ToString()
		/// instead.
		/// </summary>
		internal readonly int Length => SpanLength;
		/// <summary>
		/// Gets the contents of this inline array as a span.
		/// </summary>
		[UnscopedRef]
		internal Span<char> AsSpan() => MemoryMarshal.CreateSpan(ref this.Value.FixedElementField, SpanLength);

		/// <summary>
		/// Gets the contents of this inline array as a read-only span.
		/// </summary>
		[UnscopedRef]
		internal readonly ReadOnlySpan<char> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in this.Value.FixedElementField), SpanLength);

		/// <inheritdoc/>
		internal readonly bool Equals(ReadOnlySpan<char> value)
		{
			// A value whose length is not exactly 200 is compared with the text before the first
			// null. For example, a buffer holding "abc\0…" equals "abc" (3 chars).
			if (value.Length != SpanLength)
			{
				return this.AsReadOnlySpan().SliceAtNull().SequenceEqual(value);
			}

			// A 200-char value is compared with the whole buffer, including any nulls and whatever
			// follows them.
			return this.AsReadOnlySpan().SequenceEqual(value);
		}


		/// <inheritdoc/>
		internal readonly bool Equals(string value)
			=> this.Equals(value.AsSpan());

		/// <summary>
		/// Gets the contents of this inline array as a <see langword="string"/>.
		/// </summary>
		internal readonly string ToString(int length)
		{
			// Takes exactly length chars and ignores nulls inside them. A length above 200 or
			// below zero makes Slice throw ArgumentOutOfRangeException.
			ReadOnlySpan<char> str = this.AsReadOnlySpan();
			return str.Slice(0, length).ToString();
		}

		/// <inheritdoc/>
		public override readonly string ToString()
			=> this.AsReadOnlySpan().SliceAtNull().ToString();

		/// <summary>
		/// Copies the string in and zero-fills the rest: "abc" fills chars 0–2 and clears the 197
		/// chars from index 3. A string longer than 200 chars makes CopyTo throw ArgumentException,
		/// and a null string turns into an empty span, giving an all-zero buffer.
		/// </summary>
		public static implicit operator __char_200(string value)
		{
			__char_200 @struct;
			// SkipInit leaves the struct's memory unset. The copy and the Clear below together
			// cover all 200 chars, so no stale contents remain.
			global::System.Runtime.CompilerServices.Unsafe.SkipInit(out @struct);
			value.AsSpan().CopyTo(@struct.AsSpan());
			int len = value.AsSpan().Length;
			// For a 200-char input this slice is empty and no null terminator is written, so
			// ToString() then returns all 200 chars.
			@struct.AsSpan().Slice(len, SpanLength - len).Clear();
			return @struct;
		}

		/// <summary>
		/// Same fill rule as the string conversion, taking the span's chars directly; the span is
		/// limited to 200 chars in the same way.
		/// </summary>
		public static implicit operator __char_200(ReadOnlySpan<char> value)
		{
			__char_200 @struct;
			global::System.Runtime.CompilerServices.Unsafe.SkipInit(out @struct);
			value.CopyTo(@struct.AsSpan());
			int len = value.Length;
			@struct.AsSpan().Slice(len, SpanLength - len).Clear();
			return @struct;
		}

		/// <summary>
		/// Size = 400 bytes reserves room for 200 two-byte UTF-16 chars behind FixedElementField.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 400, CharSet = CharSet.Unicode)]
		[UnsafeValueType]
		public struct FixedBuffer
		{
			public char FixedElementField;
		}
	}

	/// <summary>
	/// Represents an unmanaged inline array of <see cref="char"/> of length <c>32</c>.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct __char_32
	{
		/// <summary>
		/// Same layout and rules as __char_200, but with 32 chars; FixedBuffer's Size of 64 bytes
		/// is 32 × 2.
		/// </summary>
		private const int SpanLength = 32;

		internal __char_32.FixedBuffer Value;


		internal readonly int Length => SpanLength;
		/// <summary>
		/// Gets the contents of this inline array as a span.
		/// </summary>
		[UnscopedRef]
		internal Span<char> AsSpan() => MemoryMarshal.CreateSpan(ref this.Value.FixedElementField, SpanLength);

		/// <summary>
		/// Gets the contents of this inline array as a read-only span.
		/// </summary>
		[UnscopedRef]
		internal readonly ReadOnlySpan<char> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in this.Value.FixedElementField), SpanLength);

		/// <inheritdoc/>
		internal readonly bool Equals(ReadOnlySpan<char> value)
		{
			// A value shorter or longer than 32 is compared with the text before the first null; a
			// value of exactly 32 chars is compared with the whole buffer.
			if (value.Length != SpanLength)
			{
				return this.AsReadOnlySpan().SliceAtNull().SequenceEqual(value);
			}

			return this.AsReadOnlySpan().SequenceEqual(value);
		}


		/// <inheritdoc/>
		internal readonly bool Equals(string value)
			=> this.Equals(value.AsSpan());

		/// <summary>
		/// Gets the contents of this inline array as a <see langword="string"/>.
		/// </summary>
		internal readonly string ToString(int length)
		{
			ReadOnlySpan<char> str = this.AsReadOnlySpan();
			return str.Slice(0, length).ToString();
		}

		/// <inheritdoc/>
		public override readonly string ToString()
			=> this.AsReadOnlySpan().SliceAtNull().ToString();

		/// <summary>
		/// For example, a 5-char string fills indices 0–4 and the remaining 27 are cleared. More
		/// than 32 chars makes CopyTo throw, and a null string gives all zeros.
		/// </summary>
		public static implicit operator __char_32(string value)
		{
			__char_32 @struct;
			global::System.Runtime.CompilerServices.Unsafe.SkipInit(out @struct);
			value.AsSpan().CopyTo(@struct.AsSpan());
			int len = value.AsSpan().Length;
			@struct.AsSpan().Slice(len, SpanLength - len).Clear();
			return @struct;
		}

		public static implicit operator __char_32(ReadOnlySpan<char> value)
		{
			__char_32 @struct;
			global::System.Runtime.CompilerServices.Unsafe.SkipInit(out @struct);
			value.CopyTo(@struct.AsSpan());
			int len = value.Length;
			@struct.AsSpan().Slice(len, SpanLength - len).Clear();
			return @struct;
		}

		/// <summary>
		/// 64 bytes hold 32 UTF-16 chars.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 64, CharSet = CharSet.Unicode)]
		[UnsafeValueType]
		public struct FixedBuffer
		{
			public char FixedElementField;
		}
	}

	/// <summary>
	/// Represents an unmanaged inline array of <see cref="uint"/> of length <c>2</c>.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct __uint_2
	{
		/// <summary>
		/// Two uint elements; FixedBuffer's Size of 8 bytes is 2 × 4.
		/// </summary>
		private const int SpanLength = 2;

		internal __uint_2.FixedBuffer Value;

		/// <summary>
		/// Gets the length of this inline array.
		/// </summary>
		/// <value>The length of this inline array.</value>
		internal readonly int Length => SpanLength;

		/// <summary>
		/// Gets a reference to the element at <paramref name="index"/>; the index is bounds-checked through the span.
		/// </summary>
		[UnscopedRef]
		internal ref uint this[int index] => ref this.AsSpan()[index];
		/// <summary>
		/// Gets the contents of this inline array as a span.
		/// </summary>
		[UnscopedRef]
		internal Span<uint> AsSpan() => MemoryMarshal.CreateSpan(ref this.Value.FixedElementField, SpanLength);

		/// <summary>
		/// Gets the contents of this inline array as a read-only span.
		/// </summary>
		[UnscopedRef]
		internal readonly ReadOnlySpan<uint> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in this.Value.FixedElementField), SpanLength);

		/// <inheritdoc/>
		internal readonly bool Equals(ReadOnlySpan<uint> value)
			=> this.AsReadOnlySpan().SequenceEqual(value);

		/// <summary>
		/// A shorter span is zero-extended, so {7} becomes {7, 0}, and more than two elements makes
		/// CopyTo throw. Equals does no null-slicing, so it matches only spans of exactly two
		/// elements.
		/// </summary>
		public static implicit operator __uint_2(ReadOnlySpan<uint> value)
		{
			__uint_2 @struct;
			global::System.Runtime.CompilerServices.Unsafe.SkipInit(out @struct);
			value.CopyTo(@struct.AsSpan());
			int len = value.Length;
			// With len 2 this slice is empty; with len 0 it clears both elements.
			@struct.AsSpan().Slice(len, SpanLength - len).Clear();
			return @struct;
		}

		[StructLayout(LayoutKind.Sequential, Size = 8)]
		[UnsafeValueType]
		public struct FixedBuffer
		{
			public uint FixedElementField;
		}
	}

	/// <summary>
	/// Represents an unmanaged inline array of <see cref="byte"/> of length <c>32</c>.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct __byte_32
	{
		/// <summary>
		/// 32 elements of one byte each, matching FixedBuffer's Size of 32.
		/// </summary>
		private const int SpanLength = 32;

		internal __byte_32.FixedBuffer Value;

		/// <summary>
		/// Gets the length of this inline array.
		/// </summary>
		/// <value>The length of this inline array.</value>
		internal readonly int Length => SpanLength;
		/// <summary>
		/// Gets the contents of this inline array as a span.
		/// </summary>
		[UnscopedRef]
		internal Span<byte> AsSpan() => MemoryMarshal.CreateSpan(ref this.Value.FixedElementField, SpanLength);

		/// <summary>
		/// Gets the contents of this inline array as a read-only span.
		/// </summary>
		[UnscopedRef]
		internal readonly ReadOnlySpan<byte> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in this.Value.FixedElementField), SpanLength);

		/// <inheritdoc/>
		internal readonly bool Equals(ReadOnlySpan<byte> value)
			=> this.AsReadOnlySpan().SequenceEqual(value);

		/// <summary>
		/// Shorter input is zero-padded to 32 bytes, so a 20-byte span leaves bytes 20–31 zero.
		/// Equals compares all 32 bytes, so it will not match that original 20-byte span after
		/// conversion.
		/// </summary>
		public static implicit operator __byte_32(ReadOnlySpan<byte> value)
		{
			__byte_32 @struct;
			global::System.Runtime.CompilerServices.Unsafe.SkipInit(out @struct);
			value.CopyTo(@struct.AsSpan());
			int len = value.Length;
			@struct.AsSpan().Slice(len, SpanLength - len).Clear();
			return @struct;
		}

		[StructLayout(LayoutKind.Sequential, Size = 32)]
		[UnsafeValueType]
		public struct FixedBuffer
		{
			public byte FixedElementField;
		}
	}

	/// <summary>
	/// The char buffers' ToString() and Equals use this helper to trim at the terminator.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal static class InlineArrayIndexerExtensions
	{
		/// <summary>
		/// Slices a <see cref="ReadOnlySpan{Char}"/> up to the first occurrence of a null terminator.
		/// </summary>
		/// <param name="value">The input <see cref="ReadOnlySpan{Char}"/> value to slice.</param>
		/// <returns>The resulting <see cref="ReadOnlySpan{Char}"/> value.</returns>
		internal static global::System.ReadOnlySpan<char> SliceAtNull(this global::System.ReadOnlySpan<char> value)
		{
			// IndexOf returns -1 when there is no null, and then the whole span is returned.
			// "ab\0cd" becomes "ab", and a leading null gives an empty span.
			int nullIndex = value.IndexOf('\0');
			return nullIndex < 0 ? value : value.Slice(0, nullIndex);
		}
	}
}
namespace Windows.Win32.System.Com
{
	/// <summary>
	/// Span overloads for ISequentialStream that pin the managed buffer and pass a raw pointer and
	/// byte count to the interface's pointer-based Read and Write. OverloadResolutionPriority(1)
	/// makes the compiler prefer the out-count forms over other equally applicable candidates.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal static class System_Com_ISequentialStream_Extensions
	{
		/// <summary>
		/// Reads a specified number of bytes from the stream object into memory, beginning at the current seek pointer.
		/// </summary>
		/// <inheritdoc cref="ISequentialStream.Read(void*, uint, uint*)" path="/param[@name='cb']"/>
		/// <inheritdoc cref="ISequentialStream.Read(void*, uint, uint*)"/>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal static unsafe Windows.Win32.Foundation.HRESULT Read(this Windows.Win32.System.Com.ISequentialStream @this, global::System.Span<byte> pv, out uint pcbRead)
		{
			// The buffer and the out count both stay pinned until the call returns. The native
			// side writes the number of bytes it actually read straight into pcbRead, and that
			// number can be less than pv.Length.
			fixed (uint* pcbReadLocal = &pcbRead)
			fixed (byte* ppvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				// A span length is never negative, so the unchecked cast to uint keeps its value;
				// an empty span passes a count of 0.
				return @this.Read(ppvLocal, unchecked((uint)pv.Length), pcbReadLocal);
			}
		}
		/// <inheritdoc cref="Read(ISequentialStream, Span{byte}, out uint)"/>
		internal static unsafe Windows.Win32.Foundation.HRESULT Read(this Windows.Win32.System.Com.ISequentialStream @this, global::System.Span<byte> pv)
		{
			// No count variable is pinned here.
			fixed (byte* ppvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				// Passes null for the count pointer, so the number of bytes read is not reported;
				// use the out overload when a short read matters.
				return @this.Read(ppvLocal, unchecked((uint)pv.Length), null);
			}
		}
		/// <summary>
		/// Writes a specified number of bytes into the stream object starting at the current seek pointer.
		/// </summary>
		/// <inheritdoc cref="ISequentialStream.Write(void*, uint, uint*)" path="/param[@name='cb']"/>
		/// <inheritdoc cref="ISequentialStream.Write(void*, uint, uint*)"/>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal static unsafe Windows.Win32.Foundation.HRESULT Write(this Windows.Win32.System.Com.ISequentialStream @this, global::System.ReadOnlySpan<byte> pv, out uint pcbWritten)
		{
			// The count of bytes actually written lands directly in pcbWritten while both values
			// stay pinned for the call.
			fixed (uint* pcbWrittenLocal = &pcbWritten)
			fixed (byte* pvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				return @this.Write(pvLocal, unchecked((uint)pv.Length), pcbWrittenLocal);
			}
		}
		/// <inheritdoc cref="Write(ISequentialStream, ReadOnlySpan{byte}, out uint)"/>
		internal static unsafe Windows.Win32.Foundation.HRESULT Write(this Windows.Win32.System.Com.ISequentialStream @this, global::System.ReadOnlySpan<byte> pv)
		{
			// Null count pointer, so the number of bytes written is not reported back.
			fixed (byte* pvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				return @this.Write(pvLocal, unchecked((uint)pv.Length), null);
			}
		}
	}
}
namespace Windows.Win32.System.Com
{
	/// <summary>
	/// Same span wrappers for IStream, plus Seek, CopyTo and Stat forms that pin their out
	/// parameters and pass them as pointers. The forms without out parameters pass null, so those
	/// results are dropped.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	internal static class System_Com_IStream_Extensions
	{
		/// <inheritdoc cref="System_Com_ISequentialStream_Extensions.Read(Windows.Win32.System.Com.ISequentialStream, Span{byte}, out uint)"/>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal static unsafe Windows.Win32.Foundation.HRESULT Read(this Windows.Win32.System.Com.IStream @this, global::System.Span<byte> pv, out uint pcbRead)
		{
			// Pins the buffer and the read count exactly as the ISequentialStream form does.
			fixed (uint* pcbReadLocal = &pcbRead)
			fixed (byte* ppvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				return @this.Read(ppvLocal, unchecked((uint)pv.Length), pcbReadLocal);
			}
		}
		/// <inheritdoc cref="Read(IStream, Span{byte}, out uint)"/>
		internal static unsafe Windows.Win32.Foundation.HRESULT Read(this Windows.Win32.System.Com.IStream @this, global::System.Span<byte> pv)
		{
			fixed (byte* ppvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				return @this.Read(ppvLocal, unchecked((uint)pv.Length), null);
			}
		}
		/// <inheritdoc cref="System_Com_ISequentialStream_Extensions.Write(Windows.Win32.System.Com.ISequentialStream, ReadOnlySpan{byte}, out uint)"/>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal static unsafe Windows.Win32.Foundation.HRESULT Write(this Windows.Win32.System.Com.IStream @this, global::System.ReadOnlySpan<byte> pv, out uint pcbWritten)
		{
			fixed (uint* pcbWrittenLocal = &pcbWritten)
			fixed (byte* pvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				return @this.Write(pvLocal, unchecked((uint)pv.Length), pcbWrittenLocal);
			}
		}
		/// <inheritdoc cref="Write(IStream, ReadOnlySpan{byte}, out uint)"/>
		internal static unsafe Windows.Win32.Foundation.HRESULT Write(this Windows.Win32.System.Com.IStream @this, global::System.ReadOnlySpan<byte> pv)
		{
			fixed (byte* pvLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(pv))
			{
				return @this.Write(pvLocal, unchecked((uint)pv.Length), null);
			}
		}
		/// <inheritdoc cref="Seek"/>
		internal static unsafe void Seek(this Windows.Win32.System.Com.IStream @this, long dlibMove, global::System.IO.SeekOrigin dwOrigin, out ulong plibNewPosition)
		{
			// Pins plibNewPosition so the stream can write the resulting position into it;
			// dlibMove and dwOrigin pass through unchanged.
			fixed (ulong* plibNewPositionLocal = &plibNewPosition)
			{
				@this.Seek(dlibMove, dwOrigin, plibNewPositionLocal);
			}
		}
		/// <inheritdoc cref="Seek(Windows.Win32.System.Com.IStream, long, SeekOrigin, out ulong)"/>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal static unsafe void Seek(this Windows.Win32.System.Com.IStream @this, long dlibMove, global::System.IO.SeekOrigin dwOrigin)
		{
			// Null position pointer, so the new position is not reported.
			@this.Seek(dlibMove, dwOrigin, null);
		}
		/// <inheritdoc cref="CopyTo"/>
		internal static unsafe void CopyTo(this Windows.Win32.System.Com.IStream @this, Windows.Win32.System.Com.IStream pstm, ulong cb, out ulong pcbRead, out ulong pcbWritten)
		{
			// pcbRead and pcbWritten receive the bytes read from this stream and the bytes written
			// to pstm; both stay pinned for the whole call, so the order of the fixed statements
			// doesn't matter.
			fixed (ulong* pcbWrittenLocal = &pcbWritten)
			fixed (ulong* pcbReadLocal = &pcbRead)
			{
				@this.CopyTo(pstm, cb, pcbReadLocal, pcbWrittenLocal);
			}
		}
		/// <inheritdoc cref="CopyTo(Windows.Win32.System.Com.IStream, Windows.Win32.System.Com.IStream, ulong, out ulong, out ulong)"/>
		internal static unsafe void CopyTo(this Windows.Win32.System.Com.IStream @this, Windows.Win32.System.Com.IStream pstm, ulong cb)
		{
			// Both counters are null here, so the copy runs with cb as its limit and reports
			// nothing back.
			@this.CopyTo(pstm, cb, null, null);
		}
		/// <inheritdoc cref="Stat"/>
		internal static unsafe void Stat(this Windows.Win32.System.Com.IStream @this, out Windows.Win32.System.Com.STATSTG pstatstg, Windows.Win32.System.Com.STATFLAG grfStatFlag)
		{
			// Pins the caller's STATSTG so Stat fills it in place; grfStatFlag passes through
			// unchanged.
			fixed (Windows.Win32.System.Com.STATSTG* pstatstgLocal = &pstatstg)
			{
				@this.Stat(pstatstgLocal, grfStatFlag);
			}
		}
	}
}
namespace Windows.Win32.Security
{
	/// <summary>
	/// Typed wrapper over a raw security-descriptor pointer. It owns and frees nothing, so the
	/// memory's lifetime stays with whoever allocated it. NativeMarshalling names the marshaller
	/// that interop uses when this type appears in a native signature, and DebuggerDisplay shows
	/// the raw pointer.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
	[global::System.Diagnostics.DebuggerDisplay("{Value}")]
	[global::System.Runtime.InteropServices.Marshalling.NativeMarshalling(typeof(Windows.Win32.Security.InteropServices.PSECURITY_DESCRIPTORMarshaller))]
	internal readonly unsafe struct PSECURITY_DESCRIPTOR : global::System.IEquatable<global::Windows.Win32.Security.PSECURITY_DESCRIPTOR>
	{
		/// <summary>
		/// This is the only field, so the struct is exactly pointer-sized.
		/// </summary>
		internal readonly void* Value;

		internal PSECURITY_DESCRIPTOR(void* value)
		{
			Value = value;
		}

		internal PSECURITY_DESCRIPTOR(nint value)
			: this((void*)value)
		{
		}

		/// <summary>
		/// default leaves Value null, so Null.IsNull is true and Null == new
		/// PSECURITY_DESCRIPTOR(0) holds.
		/// </summary>
		internal static PSECURITY_DESCRIPTOR Null => default;

		internal bool IsNull => (nuint)(nint)Value == 0;

		public static implicit operator void*(PSECURITY_DESCRIPTOR value) => value.Value;

		public static explicit operator PSECURITY_DESCRIPTOR(void* value) => new PSECURITY_DESCRIPTOR(value);

		/// <summary>
		/// Equality goes by address only: two wrappers match when they point to the same place,
		/// whatever the descriptor holds. GetHashCode truncates the pointer to 32 bits, so with
		/// 64-bit pointers two addresses that differ only in the upper half share a hash while
		/// Equals still tells them apart.
		/// </summary>
		public static bool operator ==(PSECURITY_DESCRIPTOR left, PSECURITY_DESCRIPTOR right) => left.Value == right.Value;
		public static bool operator !=(PSECURITY_DESCRIPTOR left, PSECURITY_DESCRIPTOR right) => !(left == right);

		/// <inheritdoc />
		public bool Equals(PSECURITY_DESCRIPTOR other) => Value == other.Value;

		/// <inheritdoc />
		public override bool Equals(object obj) => obj is PSECURITY_DESCRIPTOR other && Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => unchecked((int)Value);

		/// <inheritdoc />
		public override string ToString() => $"0x{(nuint)Value:x}";

		/// <summary>
		/// ToString above prints the address in lowercase hex, so 0x1F40 prints as "0x1f40".
		/// Conversion out to nint is implicit, while conversions into the wrapper are explicit, so
		/// an integer or pointer becomes a descriptor only through a visible cast.
		/// </summary>
		public static implicit operator nint(PSECURITY_DESCRIPTOR value) => new nint(value.Value);

		public static explicit operator PSECURITY_DESCRIPTOR(nint value) => new PSECURITY_DESCRIPTOR(value.ToPointer());

		public static explicit operator PSECURITY_DESCRIPTOR(nuint value) => new PSECURITY_DESCRIPTOR(value.ToPointer());
	}
}
