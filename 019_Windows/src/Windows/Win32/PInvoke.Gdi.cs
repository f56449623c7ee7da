/*
 * Managed declarations for GDI32 and USER32 functions. Used for printing documents, managing
 * device contexts and GDI objects, setting coordinate mapping and copying bitmaps. Each
 * LibraryImport partial method binds directly to a native export loaded from System32. The extra
 * overloads do three kinds of work before calling those raw forms. Some pin `in` or `out`
 * arguments so the native code reads or writes the caller's variable. Some pass a null pointer
 * when the caller does not want an optional output. Others turn SafeHandle arguments into raw
 * handles, holding a reference on the SafeHandle for the whole native call.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.Storage.Xps;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        /// <include file='GDI32_apis.xml' path='doc/member[@name="DeleteDC"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial BOOL DeleteDC(HDC hdc);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="GetDeviceCaps"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial int GetDeviceCaps([Optional] HDC hdc, [MarshalUsing(typeof(Windows.Win32.Graphics.Gdi.InteropServices.GET_DEVICE_CAPS_INDEXToI4Marshaller))] GET_DEVICE_CAPS_INDEX index);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="StartDoc"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe int StartDoc(HDC hdc, in DOCINFOW lpdi)
        {
            // Pinning the `in` argument gives the native call a stable address for the caller's
            // DOCINFOW without copying it; the pointer is only valid inside this block, so the
            // call must happen here.
            fixed (DOCINFOW* pLpdi = &lpdi)
            {
                // With a DOCINFOW* argument this binds to the pointer overload, which maps to the
                // StartDocW entry point.
                return StartDoc(hdc, pLpdi);
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="StartDoc"]/*' />
        [LibraryImport("GDI32.dll", EntryPoint = "StartDocW")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial int StartDoc(HDC hdc, DOCINFOW* lpdi);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="EndDoc"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial int EndDoc(HDC hdc);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="StartPage"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial int StartPage(HDC hdc);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="EndPage"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial int EndPage(HDC hdc);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="CreateCompatibleDC"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial HDC CreateCompatibleDC([Optional] HDC hdc);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="DeleteObject"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial BOOL DeleteObject(HGDIOBJ ho);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="GetObject"]/*' />
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe int GetObject(SafeHandle h, [Optional] Span<byte> pv)
        {
            // Records whether DangerousAddRef succeeded, so the finally block releases exactly the
            // reference that was taken and nothing more.
            bool h_addRef = false;
            try
            {
                // An empty span yields a null reference here, so pPv becomes a null pointer and
                // the native call receives a zero length with no buffer.
                fixed (byte* pPv = &pv.GetPinnableReference())
                {
                    HGDIOBJ hNative;
                    // A null SafeHandle is rejected rather than passed as a zero handle, since the
                    // target object is required.
                    if (h is not null)
                    {
                        // Incrementing the SafeHandle's reference count keeps the underlying
                        // handle from being released by another thread while GDI is still using
                        // it.
                        h.DangerousAddRef(ref h_addRef);
                        hNative = (HGDIOBJ)h.DangerousGetHandle();
                    }
                    else
                    {
                        // Thrown inside the try, but h_addRef is still false, so the finally block
                        // does not call DangerousRelease.
                        throw new ArgumentNullException(nameof(h));
                    }

                    // The span length is passed as the buffer size, so the native side can write
                    // at most pv.Length bytes into the pinned memory.
                    return GetObject(hNative, pv.Length, (void*)pPv);
                }
            }
            finally
            {
                // Runs on both success and exception, pairing the earlier DangerousAddRef with one
                // release.
                if (h_addRef)
                {
                    h.DangerousRelease();
                }
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="GetObject"]/*' />
        [LibraryImport("GDI32.dll", EntryPoint = "GetObjectW")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial int GetObject(HGDIOBJ h, int c, [Optional] void* pv);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SelectObject"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static DeleteObjectSafeHandle SelectObject(HDC hdc, SafeHandle h)
        {
            // Same reference-holding pattern as GetObject: the flag marks whether a reference must
            // be released in finally.
            bool h_addRef = false;
            try
            {
                HGDIOBJ hNative;
                if (h is not null)
                {
                    // The reference is held only for the native call; the raw handle is not stored
                    // anywhere that outlives this method.
                    h.DangerousAddRef(ref h_addRef);
                    hNative = (HGDIOBJ)h.DangerousGetHandle();
                }
                else
                {
                    // A null object to select is rejected; the finally block sees no reference to
                    // release.
                    throw new ArgumentNullException(nameof(h));
                }

                // The result wrapper is allocated before the native call, so nothing is allocated
                // between receiving the raw handle and storing it. Its second argument is false
                // here, whereas CreateDIBSection passes true.
                var __result = new DeleteObjectSafeHandle((IntPtr)0, false);
                // The native SelectObject returns the object that was previously selected into the
                // DC, not the one passed in.
                var __retVal = SelectObject(hdc, hNative);
                // Marshal.InitHandle stores the returned raw handle into the already constructed
                // wrapper.
                Marshal.InitHandle(__result, (IntPtr)__retVal);
                return __result;
            }
            finally
            {
                // The caller's SafeHandle gets its reference back whether the call returned or
                // threw.
                if (h_addRef)
                {
                    h.DangerousRelease();
                }
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SelectObject"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial HGDIOBJ SelectObject(HDC hdc, HGDIOBJ h);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetMapMode"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial int SetMapMode(HDC hdc, HDC_MAP_MODE iMode);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetStretchBltMode"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static partial int SetStretchBltMode(HDC hdc, STRETCH_BLT_MODE mode);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetViewportExtEx"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetViewportExtEx(HDC hdc, int x, int y, out SIZE lpsz)
        {
            // Pinning the `out` SIZE lets the native call write the previous viewport extent
            // straight into the caller's variable.
            fixed (SIZE* pLpsz = &lpsz)
            {
                // Passing a SIZE* argument selects the native overload rather than recursing into
                // this wrapper.
                return SetViewportExtEx(hdc, x, y, pLpsz);
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetViewportExtEx"]/*' />
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetViewportExtEx(HDC hdc, int x, int y)
        {
            // A null pointer tells the native call that the previous extent is not wanted, so
            // callers who do not need it avoid declaring an out variable.
            return SetViewportExtEx(hdc, x, y, (SIZE*)(IntPtr)0);
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetViewportExtEx"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial BOOL SetViewportExtEx(HDC hdc, int x, int y, [Optional] SIZE* lpsz);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetViewportOrgEx"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetViewportOrgEx(HDC hdc, int x, int y, out Point lppt)
        {
            // Pinning the `out` Point lets the native call write the previous viewport origin into
            // the caller's variable.
            fixed (Point* pLppt = &lppt)
            {
                return SetViewportOrgEx(hdc, x, y, pLppt);
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetViewportOrgEx"]/*' />
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetViewportOrgEx(HDC hdc, int x, int y)
        {
            // Passes a null Point pointer because the caller does not want the previous origin
            // back.
            return SetViewportOrgEx(hdc, x, y, (Point*)(IntPtr)0);
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetViewportOrgEx"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial BOOL SetViewportOrgEx(HDC hdc, int x, int y, [Optional] Point* lppt);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetWindowExtEx"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetWindowExtEx(HDC hdc, int x, int y, out SIZE lpsz)
        {
            // Pinning the `out` SIZE lets the native call write the previous window extent into
            // the caller's variable.
            fixed (SIZE* pLpsz = &lpsz)
            {
                return SetWindowExtEx(hdc, x, y, pLpsz);
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetWindowExtEx"]/*' />
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetWindowExtEx(HDC hdc, int x, int y)
        {
            // Passes a null SIZE pointer because the caller does not want the previous window
            // extent.
            return SetWindowExtEx(hdc, x, y, (SIZE*)(IntPtr)0);
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetWindowExtEx"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial BOOL SetWindowExtEx(HDC hdc, int x, int y, [Optional] SIZE* lpsz);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetBrushOrgEx"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetBrushOrgEx(HDC hdc, int x, int y, out Point lppt)
        {
            // Pinning the `out` Point lets the native call write the previous brush origin into
            // the caller's variable.
            fixed (Point* pLppt = &lppt)
            {
                return SetBrushOrgEx(hdc, x, y, pLppt);
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetBrushOrgEx"]/*' />
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetBrushOrgEx(HDC hdc, int x, int y)
        {
            // Passes a null Point pointer because the caller does not want the previous brush
            // origin.
            return SetBrushOrgEx(hdc, x, y, (Point*)(IntPtr)0);
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="SetBrushOrgEx"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial BOOL SetBrushOrgEx(HDC hdc, int x, int y, [Optional] Point* lppt);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="StretchBlt"]/*' />
        [LibraryImport("GDI32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial BOOL StretchBlt(HDC hdcDest, int xDest, int yDest, int wDest, int hDest, [Optional] HDC hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, ROP_CODE rop);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="CreateDIBSection"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe DeleteObjectSafeHandle CreateDIBSection([Optional] HDC hdc, BITMAPINFO* pbmi, DIB_USAGE usage, out void* ppvBits, [Optional] SafeHandle hSection, uint offset)
        {
            // Unlike the other handle wrappers, hSection is optional, so this flag stays false
            // when no section is supplied and nothing is released.
            bool hSection_addRef = false;
            try
            {
                // Pinning the `out` pointer lets the native call store the address of the bitmap's
                // pixel memory directly in ppvBits.
                fixed (void** pPpvBits = &ppvBits)
                {
                    HANDLE hSectionNative;
                    if (hSection is not null)
                    {
                        // The section handle is reference-counted only while CreateDIBSection
                        // runs.
                        hSection.DangerousAddRef(ref hSection_addRef);
                        hSectionNative = (HANDLE)hSection.DangerousGetHandle();
                    }
                    else
                    {
                        // A missing section is passed as a zero HANDLE, the value the optional
                        // native parameter takes when no section object is supplied.
                        hSectionNative = (HANDLE)new IntPtr(0L);
                    }

                    // Built before the native call, like in SelectObject, but with true as its
                    // second argument. The handle stored here is a newly created bitmap rather
                    // than one displaced from a DC.
                    var __result = new DeleteObjectSafeHandle((IntPtr)0, true);
                    // Because the native import sets SetLastError, a zero bitmap result can be
                    // followed by Marshal.GetLastPInvokeError to see why it failed.
                    var __retVal = CreateDIBSection(hdc, pbmi, usage, pPpvBits, hSectionNative, offset);
                    // A failed call still returns the wrapper, holding a zero handle, so callers
                    // must check it rather than expect an exception.
                    Marshal.InitHandle(__result, (IntPtr)__retVal);
                    return __result;
                }
            }
            finally
            {
                // Releases the section reference only if one was taken, covering both the
                // null-section case and an exception thrown before AddRef.
                if (hSection_addRef)
                {
                    hSection.DangerousRelease();
                }
            }
        }

        /// <include file='GDI32_apis.xml' path='doc/member[@name="CreateDIBSection"]/*' />
        [LibraryImport("GDI32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial HBITMAP CreateDIBSection([Optional] HDC hdc, BITMAPINFO* pbmi, DIB_USAGE usage, void** ppvBits, [Optional] HANDLE hSection, uint offset);

        /// <include file='GDI32_apis.xml' path='doc/member[@name="BitBlt"]/*' />
        [LibraryImport("GDI32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial BOOL BitBlt(HDC hdc, int x, int y, int cx, int cy, [Optional] HDC hdcSrc, int x1, int y1, ROP_CODE rop);

        /// <include file='User32_SendMessageTimeout_apis.xml' path='doc/member[@name="SendMessageTimeout"]/*' />
        [OverloadResolutionPriority(1)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe LRESULT SendMessageTimeout(HWND hWnd, uint Msg, WPARAM wParam, LPARAM lParam, SEND_MESSAGE_TIMEOUT_FLAGS fuFlags, uint uTimeout, out nuint lpdwResult)
        {
            // Pinning the `out` nuint lets the native call write the message result into the
            // caller's variable.
            fixed (nuint* pLpdwResult = &lpdwResult)
            {
                return SendMessageTimeout(hWnd, Msg, wParam, lParam, fuFlags, uTimeout, pLpdwResult);
            }
        }

        /// <include file='User32_SendMessageTimeout_apis.xml' path='doc/member[@name="SendMessageTimeout"]/*' />
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe LRESULT SendMessageTimeout(HWND hWnd, uint Msg, WPARAM wParam, LPARAM lParam, SEND_MESSAGE_TIMEOUT_FLAGS fuFlags, uint uTimeout)
        {
            // Passes a null result pointer for callers that only need the return value and not the
            // message's own result.
            return SendMessageTimeout(hWnd, Msg, wParam, lParam, fuFlags, uTimeout, (nuint*)(IntPtr)0);
        }

        /// <include file='User32_SendMessageTimeout_apis.xml' path='doc/member[@name="SendMessageTimeout"]/*' />
        [LibraryImport("USER32.dll", EntryPoint = "SendMessageTimeoutW", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe partial LRESULT SendMessageTimeout(HWND hWnd, uint Msg, WPARAM wParam, LPARAM lParam, SEND_MESSAGE_TIMEOUT_FLAGS fuFlags, uint uTimeout, [Optional] nuint* lpdwResult);
    }
}
