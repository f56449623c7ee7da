/*
 * Wraps Win32 spooler calls for local print queues. It reads paper sizes, ports, drivers,
 * attributes, status and per-printer data, changes the offline and sharing flags, purges queues
 * and cancels jobs, and deletes or installs printers, ports and driver packages. Per-printer
 * queries open the printer by name and then call twice: once with an empty buffer to learn the
 * size, then again into a buffer of that many bytes, which is reinterpreted as the matching info
 * struct. Enumeration methods return arrays of structs whose string pointers refer into a pinned
 * buffer that the shared Buffers table keeps alive. IsConnected first asks for the Plug and Play
 * device state via the printer's stored DeviceInstanceId and falls back to the queue's attributes
 * and status only when that yields no answer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DYMO.Printer.Windows.Base.Usb;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.Graphics.Printing;
using Windows.Win32.Storage.Xps;
using Windows.Win32.UI.WindowsAndMessaging;

namespace DYMO.Printer.Windows.Base.SpoolerApi
{
    /// <summary>
    /// Stateless apart from Buffers. Each public query opens and closes its own printer handle, so
    /// calls are independent but repeat spooler round trips: IsPrinterLocal, for example, can open
    /// the same printer three times.
    /// </summary>
    public static class SpoolerHelper
    {
        /// <summary>
        /// Width in chars of each slot in the DC_PAPERNAMES output buffer; GetPaperName indexes
        /// slots by multiples of this value.
        /// </summary>
        private const int MaxPaperName = 64;
        /// <summary>
        /// Twips per inch, used to turn device pixel counts into twips: a value of 600 pixels at
        /// 300 logical pixels gives MulDiv(600, 1440, 300) = 2880 twips.
        /// </summary>
        private const int Twips = 1_440;
        /* The enumerated structs point into their buffer, so it stays pinned and alive as long as they do. */
        private static readonly ConditionalWeakTable<object, byte[]> Buffers = new();

        /// <summary>
        /// Returns every paper the driver lists, with its size, offset and printable area in twips.
        /// The sizes are taken from a device context created with that paper selected in a copy of
        /// the printer's current DEVMODE. It throws only when the printer cannot be opened; a
        /// failure in any later query gives an empty sequence.
        /// </summary>
        public static unsafe IEnumerable<PaperInfo> GetPaperInfo(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                int numBytesNeeded;

                fixed (char* namePtr = printerName)
                {
                    // A null output DEVMODE with mode 0 makes DocumentProperties return the full
                    // DEVMODE size, including the driver's private bytes, so the buffer below is
                    // sized from this value rather than from sizeof(DEVMODEW).
                    numBytesNeeded = PInvoke.DocumentProperties(HWND.Null, printerHandle, namePtr, null, null, 0);
                }

                // Zero means the size query failed, so there is no DEVMODE to base the paper
                // queries on.
                if (numBytesNeeded == 0)
                    return Enumerable.Empty<PaperInfo>();

                // The DEVMODE lives in a byte array of the queried size, so the driver-private
                // bytes after the public fields have room; devMode is a ref into that array and is
                // reused for every paper.
                ref var devMode = ref MemoryMarshal.AsRef<DEVMODEW>(new byte[numBytesNeeded].AsSpan());

                fixed (char* namePtr = printerName)
                {
                    MESSAGEBOX_RESULT result;
                    var refAdded = false;
                    
                    try
                    {
                        // This overload of DocumentProperties takes the raw PRINTER_HANDLE, so the
                        // SafeHandle is ref-counted for the call and cannot be released underneath
                        // it; refAdded makes the finally block release only a reference that was
                        // actually taken.
                        printerHandle.DangerousAddRef(ref refAdded);

                        var ph = (PRINTER_HANDLE)printerHandle.DangerousGetHandle();
                        // DM_OUT_BUFFER asks the driver to fill devMode with the printer's current
                        // settings; the int result is cast only so it can be compared with IDOK.
                        result = (MESSAGEBOX_RESULT)PInvoke.DocumentProperties(HWND.Null,
                            ph,
                            namePtr,
                            (DEVMODEW*)Unsafe.AsPointer(ref devMode),
                            null,
                            (uint)DM_OUT.DM_OUT_BUFFER);
                    }
                    finally
                    {
                        if (refAdded)
                            printerHandle.DangerousRelease();
                    }

                    // Any result other than IDOK leaves devMode unfilled, so no papers are
                    // reported.
                    if (result != MESSAGEBOX_RESULT.IDOK)
                        return Enumerable.Empty<PaperInfo>();
                }

                // A null output buffer makes DeviceCapabilities return the number of papers, which
                // sizes both the id and the name buffers.
                var numPaperSizes = PInvoke.DeviceCapabilities(printerName, null, PRINTER_DEVICE_CAPABILITIES.DC_PAPERS, null, null);

                Span<ushort> paperIds = new ushort[numPaperSizes];
                // DC_PAPERS writes 16-bit paper ids, but the binding takes a char span, so the
                // same memory is viewed as chars; the ids are read back through paperIds.
                var paperIdsChar = MemoryMarshal.Cast<ushort, char>(paperIds);

                if (PInvoke.DeviceCapabilities(printerName, null, PRINTER_DEVICE_CAPABILITIES.DC_PAPERS, paperIdsChar, null) != numPaperSizes)
                    return Enumerable.Empty<PaperInfo>();

                // DC_PAPERNAMES writes one fixed slot of MaxPaperName chars per paper; with 3
                // papers this is 192 chars.
                Span<char> paperNamesBytes = new char[numPaperSizes * MaxPaperName];

                if (PInvoke.DeviceCapabilities(printerName, null, PRINTER_DEVICE_CAPABILITIES.DC_PAPERNAMES, paperNamesBytes, null) != numPaperSizes)
                    return Enumerable.Empty<PaperInfo>();

                var info = new List<PaperInfo>(numPaperSizes);

                // Ids and names come from separate calls that returned the same count, so index i
                // refers to the same paper in both buffers.
                for (var i = 0; i < numPaperSizes; ++i)
                {
                    var paperInfo = new PaperInfo { Id = paperIds[i], Name = GetPaperName(paperNamesBytes, i) };

                    // GetPaperDimensions writes into the shared devMode, so each iteration
                    // overwrites the paper chosen by the previous one.
                    if (GetPaperDimensions(ref paperInfo, printerName, ref devMode))
                        info.Add(paperInfo);
                }

                return info;
            }
        }

        /// <summary>
        /// Selects the paper in devMode, builds a device context from it and converts the context's
        /// physical size, offset and printable extent into twips. It returns true once the six
        /// fields are set.
        /// </summary>
        private static bool GetPaperDimensions(ref PaperInfo paper, string printerName, ref DEVMODEW devMode)
        {
            // The paper id travels in the short dmPaperSize field. Ids come from DC_PAPERS as
            // ushort, so an id above 32767 is stored as a negative short.
            devMode.Anonymous1.Anonymous1.dmPaperSize = (short)paper.Id;
            devMode.Anonymous1.Anonymous1.dmOrientation = 1; /* DMORIENT_PORTRAIT */
            devMode.dmFields |= DEVMODE_FIELD_FLAGS.DM_ORIENTATION | DEVMODE_FIELD_FLAGS.DM_PAPERSIZE;
            // Clearing these flags leaves the paper id alone to decide the size, instead of any
            // explicit length or width carried over from the printer's current settings.
            devMode.dmFields &= ~(DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH | DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH);

            // The handler is disposed at the end of this block, so one device context exists per
            // paper at a time.
            using (var dc = new WinGdiApi.DeviceContextHandler(printerName, ref devMode))
            {
                var pixelX = (int)dc.LogicalPixelX;
                var pixelY = (int)dc.LogicalPixelY;

                // Each physical value is in device pixels. It is scaled by Twips over the logical
                // pixel count of the same axis, so X values use pixelX and Y values use pixelY.
                paper.Width = PInvoke.MulDiv(dc.PhysicalWidth, Twips, pixelX);
                paper.Height = PInvoke.MulDiv(dc.PhysicalHeight, Twips, pixelY);
                paper.OriginX = PInvoke.MulDiv(dc.PhysicalOffsetX, Twips, pixelX);
                paper.OriginY = PInvoke.MulDiv(dc.PhysicalOffsetY, Twips, pixelY);
                // The printable extent uses the context's horizontal and vertical resolution
                // values, converted like the physical size.
                paper.PrintableWidth = PInvoke.MulDiv(dc.HorizontalResolution, Twips, pixelX);
                paper.PrintableHeight = PInvoke.MulDiv(dc.VerticalResolution, Twips, pixelY);
                return true;
            }
        }

        /// <summary>
        /// Reads the null-terminated name in slot i of the DC_PAPERNAMES buffer.
        /// </summary>
        private static string GetPaperName(Span<char> buffer, int i)
        {
            // The slice starts at slot i and runs to the end of the buffer; for i = 2 it starts at
            // char 128.
            var bytes = buffer[(i * MaxPaperName)..];
            // IndexOf returns -1 when no terminator follows, and Math.Max turns that into 0, so
            // such a slot gives an empty name rather than an exception.
            var len = Math.Max(0, bytes.IndexOf('\0'));
            return bytes[..len].ToString();
        }

        /// <summary>
        /// Returns the port name from PRINTER_INFO_2 and throws Win32Exception when the printer
        /// cannot be opened or read.
        /// </summary>
        public static string GetPortName(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                // The empty-buffer call is expected to fail with ERROR_INSUFFICIENT_BUFFER and set
                // neededBytes; any other failure is thrown.
                if (!PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                {
                    var err = Marshal.GetLastWin32Error();

                    if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                        throw new Win32Exception(err);
                }

                // PRINTER_INFO_2 is followed in the same buffer by the strings its pointers refer
                // to, so the buffer must be the full reported size, not just the struct size.
                var bytes = new byte[neededBytes];
                var data = new Span<byte>(bytes);

                if (!PInvoke.GetPrinter(printerHandle, 2, data, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                // pPortName points into bytes, so the string is copied out here while that array
                // is still in scope.
                ref readonly var printerInfo = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(data);
                return printerInfo.pPortName.ToString();
            }
        }

        /// <summary>
        /// Lists the ports known to the local spooler as PORT_INFO_2 structs. The array is tied
        /// through Buffers to the pinned buffer its strings point into.
        /// </summary>
        internal static unsafe IEnumerable<PORT_INFO_2W> EnumeratePorts()
        {
            /* Fails with ERROR_INSUFFICIENT_BUFFER */
            if (PInvoke.EnumPorts(null, 2, Span<byte>.Empty, out var neededBytes, out _))
                return Enumerable.Empty<PORT_INFO_2W>();

            var err = Marshal.GetLastWin32Error();

            // Error 0 is accepted along with ERROR_INSUFFICIENT_BUFFER after the failed size
            // query; any other code is thrown.
            if (err is not 0 and not 122)
                throw new Win32Exception(err);

            // The buffer is pinned because the returned structs hold raw pointers into it, and a
            // moving GC would leave those pointers stale.
            var buffer = GC.AllocateArray<byte>((int)neededBytes, pinned: true);
            Span<byte> bytes = buffer;

            if (!PInvoke.EnumPorts(null, 2, bytes, out neededBytes, out var numPortInfo))
                throw new Win32Exception(err);

            // The cast sees as many whole structs as fit in the buffer, which also holds string
            // data, so only the first numPortInfo entries are real.
            var portInfo = MemoryMarshal.Cast<byte, PORT_INFO_2W>(bytes);
            var i = portInfo[..(int)numPortInfo];

            var result = i.ToArray();
            // Each call creates a new array key, so Add never meets a duplicate. The string fields
            // stay readable only while this array is reachable, not through struct copies taken
            // out of it.
            Buffers.Add(result, buffer);
            return result;
        }

        /// <summary>
        /// Opens every local printer to read its port and compares names ordinally and
        /// case-sensitively. An exception from any printer's GetPortName propagates out of the
        /// whole call.
        /// </summary>
        public static bool? IsPortUsed(string port)
        {
            return EnumeratePrinters4().Any(x => SpoolerHelper.GetPortName(x.pPrinterName.ToString()) == port);
        }

        /// <summary>
        /// Null server and window handle target the local machine; failure is thrown as
        /// Win32Exception.
        /// </summary>
        public static void DeletePort(string port)
        {
            if (!PInvoke.DeletePort(null, HWND.Null, port))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Printer names come from the level 4 enumeration and are copied to managed strings while
        /// the array and its buffer are still reachable.
        /// </summary>
        public static IEnumerable<string> EnumeratePrinterNames()
        {
            return EnumeratePrinters4().Select(x => x.pPrinterName.ToString());
        }

        /// <summary>
        /// Lists local printers as PRINTER_INFO_4 structs, which carry little more than names, so
        /// this is the lighter enumeration used for name lookups.
        /// </summary>
        internal static IEnumerable<PRINTER_INFO_4W> EnumeratePrinters4()
        {
            // A successful call with an empty buffer means there is nothing to enumerate, so an
            // empty sequence is returned.
            if (PInvoke.EnumPrinters(PInvoke.PRINTER_ENUM_LOCAL, null, 4, Span<byte>.Empty, out var neededBytes, out _))
                return Enumerable.Empty<PRINTER_INFO_4W>();

            var err = Marshal.GetLastWin32Error();

            // Unlike EnumeratePorts, error 0 is not accepted here; only ERROR_INSUFFICIENT_BUFFER
            // continues.
            if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                throw new Win32Exception(err);

            var buffer = GC.AllocateArray<byte>((int)neededBytes, pinned: true);
            Span<byte> bytes = buffer;

            if (!PInvoke.EnumPrinters(PInvoke.PRINTER_ENUM_LOCAL, null, 4, bytes, out neededBytes, out var numPrintInfo))
                throw new Win32Exception(err);

            // Only the first numPrintInfo structs are valid; the rest of the buffer holds the
            // strings they point to.
            var printerInfo = MemoryMarshal.Cast<byte, PRINTER_INFO_4W>(bytes);
            var i = printerInfo[..(int)numPrintInfo];

            var result = i.ToArray();
            Buffers.Add(result, buffer);
            return result;
        }

        /// <summary>
        /// Same two-call pattern as EnumeratePrinters4, but at level 2, which returns the full
        /// PRINTER_INFO_2 per printer including port, driver, attributes and status.
        /// </summary>
        internal static IEnumerable<PRINTER_INFO_2W> EnumeratePrinters2()
        {
            if (PInvoke.EnumPrinters(PInvoke.PRINTER_ENUM_LOCAL, null, 2, Span<byte>.Empty, out var neededBytes, out _))
                return Enumerable.Empty<PRINTER_INFO_2W>();

            var err = Marshal.GetLastWin32Error();

            if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                throw new Win32Exception(err);

            var buffer = GC.AllocateArray<byte>((int)neededBytes, pinned: true);
            Span<byte> bytes = buffer;

            if (!PInvoke.EnumPrinters(PInvoke.PRINTER_ENUM_LOCAL, null, 2, bytes, out neededBytes, out var numPrintInfo))
                throw new Win32Exception(err);

            var printerInfo = MemoryMarshal.Cast<byte, PRINTER_INFO_2W>(bytes);
            var i = printerInfo[..(int)numPrintInfo];

            var result = i.ToArray();
            Buffers.Add(result, buffer);
            return result;
        }

        /// <summary>
        /// Reads a REG_SZ value from the printer's data under keyName and valueName. Any failure,
        /// including a printer that cannot be opened, a missing value or a different value type,
        /// returns false with value null instead of throwing.
        /// </summary>
        public static bool TryGetPrinterParameter(string printerName, string keyName, string valueName, out string value)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
            {
                value = null;
                return false;
            }

            try
            {
                // With an empty buffer, an existing value reports ERROR_MORE_DATA along with its
                // type and size; any other result, including success, is treated as not found.
                if (PInvoke.GetPrinterDataEx(printerHandle, keyName, valueName, out var type, default, out var neededSize) !=
                    234 /* ERROR_MORE_DATA */)
                {
                    value = null;
                    return false;
                }

                const int regSz = 1;
                // Only string values are accepted, so a DWORD or binary value under the same name
                // returns false.
                if (type != regSz)
                {
                    value = null;
                    return false;
                }

                // neededSize is in bytes; for a 20-char string plus terminator it is 42.
                var buffer = new byte[neededSize];
                var span = new Span<byte>(buffer);

                if (PInvoke.GetPrinterDataEx(printerHandle, keyName, valueName, out _, span, out neededSize) !=
                    0 /* ERROR_SUCCESS */)
                {
                    value = null;
                    return false;
                }

                // The bytes are viewed as UTF-16 chars; an odd trailing byte is dropped by the
                // cast.
                var chars = MemoryMarshal.Cast<byte, char>(span);
                var terminatorIndex = chars.IndexOf('\0');

                // The value is cut at the first terminator; if none is stored, all chars are kept.
                if (terminatorIndex >= 0)
                    chars = chars[..terminatorIndex];

                value = new string(chars);
                return true;
            }
            finally
            {
                // The handle is closed here rather than through using, so every early return above
                // still releases it.
                printerHandle.Close();
            }
        }

        /// <summary>
        /// Opens the printer with administer access and sends control command 3 through SetPrinter
        /// at level 0 with no info buffer; failure to open or to apply is thrown.
        /// </summary>
        public static void PurgePrinter(string printerName)
        {
            var printerDefaults = new PRINTER_DEFAULTSW { DesiredAccess = PRINTER_ACCESS_RIGHTS.PRINTER_ACCESS_ADMINISTER };

            if (!PInvoke.OpenPrinter(printerName, out var printerHandle, printerDefaults))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                if (!PInvoke.SetPrinter(printerHandle, 0, null, 3))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Deletes the printer queue. It needs full access, so an open without it throws before
        /// deletion is attempted.
        /// </summary>
        public static void DeletePrinter(string printerName)
        {
            var printerDefaults = new PRINTER_DEFAULTSW { DesiredAccess = PRINTER_ACCESS_RIGHTS.PRINTER_ALL_ACCESS };

            if (!PInvoke.OpenPrinter(printerName, out var printerHandle, printerDefaults))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                var refAdded = false;

                try
                {
                    // DeletePrinter takes the raw handle, so the SafeHandle is ref-counted around
                    // the call; the using block still closes the handle after the release.
                    printerHandle.DangerousAddRef(ref refAdded);

                    if (!PInvoke.DeletePrinter((PRINTER_HANDLE)printerHandle.DangerousGetHandle()))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                finally
                {
                    if (refAdded)
                        printerHandle?.DangerousRelease();
                }
            }
        }

        /// <summary>
        /// Reads the driver name from PRINTER_INFO_2, unlike GetPrinterDriverName, which asks
        /// GetPrinterDriver at level 1.
        /// </summary>
        public static string GetPrinterDriverNameLegacy(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                if (!PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                {
                    var err = Marshal.GetLastWin32Error();

                    if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                        throw new Win32Exception(err);
                }

                var bytes = new byte[neededBytes];
                var data = new Span<byte>(bytes);

                if (!PInvoke.GetPrinter(printerHandle, 2, data, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                ref readonly var info = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(data);
                return info.pDriverName.ToString();
            }
        }

        /// <summary>
        /// Reports only the work-offline attribute, not the runtime offline status; GetAttributes
        /// throws if the printer cannot be read.
        /// </summary>
        public static bool HasWorkOfflineAttribute(string printerName)
        {
            return GetAttributes(printerName).HasFlag(PrinterAttribute.WorkOffline);
        }
        
        /// <summary>
        /// Returns the device's Plug and Play state when one can be determined. Otherwise it
        /// returns true only if the queue has neither the work-offline attribute nor the offline
        /// status.
        /// </summary>
        public static bool IsConnected(string printerName)
        {
            // A null result means no device instance id or device node was found; false means a
            // device was found but is not started, and that answer is returned without checking
            // the queue.
            var pnpConnected = IsPrinterPnpDeviceConnected(printerName);

            if (pnpConnected.HasValue)
                return pnpConnected.Value;

            // Reached only for printers without usable Plug and Play data, so open errors here are
            // thrown rather than mapped to false.
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                if (!PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                {
                    var err = Marshal.GetLastWin32Error();

                    if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                        throw new Win32Exception(err);
                }

                var bytes = new byte[neededBytes];
                var data = new Span<byte>(bytes);

                if (!PInvoke.GetPrinter(printerHandle, 2, data, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                ref readonly var info = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(data);
                // Compute connection state strictly from PRINTER_INFO_2: connected only if not offline/work-offline.
                return !((PrinterAttribute)info.Attributes).HasFlag(PrinterAttribute.WorkOffline)
                       && !((PrinterStatus)info.Status).HasFlag(PrinterStatus.Offline);
            }
        }

        /// <summary>
        /// Picks the connection check from the printer's kind: empty name gives false, a non-local
        /// printer is assumed connected, a local non-USB printer is checked by queue status, and a
        /// local USB printer by its USB device.
        /// </summary>
        public static bool IsConnectedLegacy(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
                return false;

            // IsPrinterLocal itself depends on the driver name and port, so some printers with the
            // Local attribute take this branch.
            if (!IsPrinterLocal(printerName))
                return true;

            // Non-USB local printers are judged only by the spooler's offline status flag.
            if (!IsUsbPrinter(printerName))
                return IsOfficePrinterReady(printerName);

            return IsUsbConnected(printerName);
        }

        /// <summary>
        /// A printer counts as local when it has the Local attribute. For the three driver names
        /// listed, it must also be on a USB port; any other driver with the attribute counts as
        /// local.
        /// </summary>
        public static bool IsPrinterLocal(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
                return false;

            // Printers without the Local attribute return false before the driver name is read,
            // saving a driver query.
            if (!GetAttributes(printerName).HasFlag(PrinterAttribute.Local))
                return false;

            var driverName = GetPrinterDriverName(printerName);

            // Exact, case-sensitive match; a driver name with different casing falls through to
            // true.
            switch (driverName)
            {
                case "DYMO LabelManager Wireless PnP":
                    return IsUsbPrinter(printerName);
                case "DYMO MobileLabeler":
                    return IsUsbPrinter(printerName);
                case "DYMO LabelWriter Wireless":
                    return IsUsbPrinter(printerName);
            }

            return true;
        }

        /// <summary>
        /// A printer counts as remote when it has the Network attribute, or when its driver is one
        /// of the names listed and it is not on a USB port; everything else is not remote.
        /// </summary>
        public static bool IsPrinterRemote(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
                return false;

            // The Network attribute decides alone, before any driver lookup.
            if (GetAttributes(printerName).HasFlag(PrinterAttribute.Network))
                return true;

            var driverName = GetPrinterDriverName(printerName);

            // Exact, case-sensitive match on the name from GetPrinterDriver level 1; unlisted
            // drivers without the Network attribute return false.
            switch (driverName)
            {
                case "DYMO LabelManager Wireless PnP":
                    return !IsUsbPrinter(printerName);
                case "DYMO MobileLabeler":
                    return !IsUsbPrinter(printerName);
                case "DYMO LabelWriter Wireless":
                    return !IsUsbPrinter(printerName);
                case "DYMO LabelWriter 550 Turbo":
                    return !IsUsbPrinter(printerName);
                case "DYMO LabelWriter 5XL":
                    return !IsUsbPrinter(printerName);
                case "DYMO LabelWriter 550 Pro":
                    return !IsUsbPrinter(printerName);
                case "DYMO LabelWriter 550 Twin Pro":
                    return !IsUsbPrinter(printerName);
                case "DYMO LabelWriter 5XL Pro":
                    return !IsUsbPrinter(printerName);
                case "DYMO LabelWriter 550 Twin Turbo":
                    return !IsUsbPrinter(printerName);
            }

            return false;
        }

        /// <summary>
        /// Ordinal, case-sensitive substring test on the port name: a port named "USB001" matches
        /// and "usb001" does not.
        /// </summary>
        public static bool IsUsbPrinter(string printerName)
        {
            return GetPortName(printerName).Contains("USB");
        }

        /// <summary>
        /// Matches by queue name, case-insensitively, among the entries PrinterCfgMgr returns, and
        /// requires that the entry has a USB interface.
        /// </summary>
        public static bool IsUsbConnected(string printerName)
        {
            return PrinterCfgMgr.EnumeratePrinters(true).Any(x =>
                x.UsbInterface.HasValue && string.Equals(x.PrinterQueue?.Name, printerName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns false for an empty name, otherwise true unless the queue status has the Offline
        /// flag; other error flags such as paper-out do not affect the result.
        /// </summary>
        public static bool IsOfficePrinterReady(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
                return false;

            return !GetStatus(printerName).HasFlag(PrinterStatus.Offline);
        }

        /// <summary>
        /// Returns PRINTER_INFO_2 attributes cast to PrinterAttribute; open or read failures are
        /// thrown.
        /// </summary>
        private static PrinterAttribute GetAttributes(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                if (!PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                {
                    var err = Marshal.GetLastWin32Error();

                    if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                        throw new Win32Exception(err);
                }

                var bytes = new byte[neededBytes];
                var data = new Span<byte>(bytes);

                if (!PInvoke.GetPrinter(printerHandle, 2, data, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                ref readonly var info = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(data);
                return (PrinterAttribute)info.Attributes;
            }
        }

        /// <summary>
        /// Returns the PRINTER_INFO_2 status word cast to PrinterStatus; it follows the same
        /// two-call pattern as GetAttributes.
        /// </summary>
        private static PrinterStatus GetStatus(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                if (!PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                {
                    var err = Marshal.GetLastWin32Error();

                    if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                        throw new Win32Exception(err);
                }

                var bytes = new byte[neededBytes];
                var data = new Span<byte>(bytes);

                if (!PInvoke.GetPrinter(printerHandle, 2, data, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                ref readonly var info = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(data);
                return (PrinterStatus)info.Status;
            }
        }

        /// <summary>
        /// Sets or clears the work-offline attribute by reading PRINTER_INFO_2, changing one bit
        /// and writing the whole struct back. The other settings are written back as read, because
        /// the struct's string pointers still refer into the same buffer.
        /// </summary>
        public static bool SetWorkOfflineAttribute(string printerName, bool on)
        {
            var printerDefaults = new PRINTER_DEFAULTSW
            {
                DesiredAccess = PRINTER_ACCESS_RIGHTS.PRINTER_ACCESS_ADMINISTER
            };

            // Administer access is needed for the SetPrinter call below; without it the open
            // throws.
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle, printerDefaults))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            try
            {
                // Get required buffer size
                if (PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                    return false; // Unexpected success with zero-length buffer

                var err = (WIN32_ERROR)(uint)Marshal.GetLastWin32Error();
                if (err != WIN32_ERROR.ERROR_INSUFFICIENT_BUFFER)
                    throw new Win32Exception((int)(uint)err);

                // A zero size after the expected error would leave nothing to read, so it is
                // reported as an InvalidOperationException rather than allowed to fail later.
                if (neededBytes == 0)
                    throw new InvalidOperationException("Failed to get printer info size.");

                var infoBytes = new byte[neededBytes];
                var span = new Span<byte>(infoBytes);

                // Retrieve PRINTER_INFO_2 into buffer
                if (!PInvoke.GetPrinter(printerHandle, 2, span, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                // Modify attributes
                ref var info = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(span);

                // The attribute is OR-ed in or masked out, so calling twice with the same value
                // leaves the attributes unchanged.
                if (on)
                    info.Attributes = info.Attributes | PInvoke.PRINTER_ATTRIBUTE_WORK_OFFLINE;
                else
                    info.Attributes = info.Attributes & ~PInvoke.PRINTER_ATTRIBUTE_WORK_OFFLINE;

                // Apply changes
                if (!PInvoke.SetPrinter(printerHandle, 2, span, 0))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                
                // True means SetPrinter accepted the change; the single false path is the
                // unexpected success of the size query.
                return true;
            }
            finally
            {
                printerHandle.Close();
            }
        }

        /// <summary>
        /// Returns null when the printer has no stored DeviceInstanceId or no device node for it,
        /// true when the node reports DN_STARTED, and false when the node exists but is not started
        /// or its status cannot be read.
        /// </summary>
        public static bool? IsPrinterPnpDeviceConnected(string printerName)
        {
            if (!TryGetPrinterParameter(printerName, "PnPData", "DeviceInstanceId", out var deviceInstanceId))
                return null;
            
            if (deviceInstanceId == null)
                return null;

            // A device node value of 0 is treated as not found.
            var deviceNode = ConfigurationManagerApi.CfgMgr.GetDevInstId(deviceInstanceId);

            if (deviceNode == 0)
                return null;

            // A failed status query gives false, not null, so IsConnected does not fall back to
            // the queue flags in that case.
            return ConfigurationManagerApi.CfgMgr.GetDeviceNodeStatus(deviceNode, out var status, out _)
                   && status.HasFlag(global::Windows.Win32.Devices.DeviceAndDriverInstallation.CM_DEVNODE_STATUS_FLAGS
                       .DN_STARTED);
        }

        /// <summary>
        /// Creates a notifier for the printer's Plug and Play device from the same stored
        /// DeviceInstanceId; it returns null when the printer has no such value or cannot be
        /// opened.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
        public static ConfigurationManagerApi.CfgMgrDeviceInstanceNotifier TryGetDeviceNotifier(string printerName)
        {
            if (!TryGetPrinterParameter(printerName, "PnPData", "DeviceInstanceId", out var deviceInstanceId))
                return null;

            if (deviceInstanceId == null)
                return null;

            return new ConfigurationManagerApi.CfgMgrDeviceInstanceNotifier(deviceInstanceId);
        }

        /// <summary>
        /// Lists installed printer drivers at level 1, names only, with null server and
        /// environment, using the pinned-buffer pattern of EnumeratePrinters4.
        /// </summary>
        internal static IEnumerable<DRIVER_INFO_1W> EnumeratePrinterDrivers1()
        {
            // First call: determine required buffer size
            if (PInvoke.EnumPrinterDrivers(null, null, 1U, Span<byte>.Empty, out var needed, out _))
                return Enumerable.Empty<DRIVER_INFO_1W>();

            var err = Marshal.GetLastWin32Error();
            if (err != 122 /* ERROR_INSUFFICIENT_BUFFER */)
                throw new Win32Exception(err);

            // Allocate buffer and call again
            var buffer = GC.AllocateArray<byte>((int)needed, pinned: true);
            Span<byte> bytes = buffer;
            if (!PInvoke.EnumPrinterDrivers(null, null, 1U, bytes, out needed, out var numReturned))
                throw new Win32Exception(err);

            var driverInfos = MemoryMarshal.Cast<byte, DRIVER_INFO_1W>(bytes);
            var i = driverInfos[..(int)numReturned];

            var result = i.ToArray();
            Buffers.Add(result, buffer);
            return result;
        }

        /// <summary>
        /// Same as EnumeratePrinterDrivers1 but at level 8, whose structs include fields such as
        /// the INF path.
        /// </summary>
        internal static IEnumerable<DRIVER_INFO_8W> EnumeratePrinterDrivers8()
        {
            // First call: determine required buffer size
            if (PInvoke.EnumPrinterDrivers(null, null, 8U, Span<byte>.Empty, out var needed, out _))
                return Enumerable.Empty<DRIVER_INFO_8W>();

            var err = Marshal.GetLastWin32Error();
            if (err != 122 /* ERROR_INSUFFICIENT_BUFFER */)
                throw new Win32Exception(err);

            // Allocate buffer and call again
            var buffer = GC.AllocateArray<byte>((int)needed, pinned: true);
            Span<byte> bytes = buffer;
            if (!PInvoke.EnumPrinterDrivers(null, null, 8U, bytes, out needed, out var numReturned))
                throw new Win32Exception(err);

            var driverInfos = MemoryMarshal.Cast<byte, DRIVER_INFO_8W>(bytes);
            var i = driverInfos[..(int)numReturned];

            var result = i.ToArray();
            Buffers.Add(result, buffer);
            return result;
        }

        /// <summary>
        /// Returns the printer's driver name from GetPrinterDriver level 1; IsPrinterLocal,
        /// IsPrinterRemote and IsPrinterDriverUsed compare against this value.
        /// </summary>
        public static string GetPrinterDriverName(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                // Query required size
                if (!PInvoke.GetPrinterDriver(printerHandle, null, 1U, default, out var needed))
                {
                    var err = Marshal.GetLastWin32Error();
                    // Error 0 is tolerated after the size query, so a failed first call without an
                    // error code still proceeds to allocate needed bytes.
                    if (err != 0 && err != 122) // ERROR_INSUFFICIENT_BUFFER
                        throw new Win32Exception(err);
                }

                Span<byte> bytes = new byte[needed];
                if (!PInvoke.GetPrinterDriver(printerHandle, null, 1U, bytes, out _))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                // AsRef copies the struct, but pName still points into bytes, which is alive until
                // the string is built on the next line.
                var info = MemoryMarshal.AsRef<DRIVER_INFO_1W>(bytes);
                return info.pName.ToString();
            }
        }

        /// <summary>
        /// Returns the driver name and the INF path of its package from GetPrinterDriver level 8;
        /// both are copied out while the buffer is in scope.
        /// </summary>
        public static (string Name, string Path) GetPrinterDriverInfo(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                // Query required size
                if (!PInvoke.GetPrinterDriver(printerHandle, null, 8U, default, out var needed))
                {
                    var err = Marshal.GetLastWin32Error();
                    if (err != 0 && err != 122) // ERROR_INSUFFICIENT_BUFFER
                        throw new Win32Exception(err);
                }

                Span<byte> bytes = new byte[needed];
                if (!PInvoke.GetPrinterDriver(printerHandle, null, 8U, bytes, out _))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var info = MemoryMarshal.AsRef<DRIVER_INFO_8W>(bytes);
                return (info.pName.ToString(), info.pszInfPath.ToString());
            }
        }

        /// <summary>
        /// Opens each local printer to read its driver name and compares ordinally and
        /// case-sensitively; a failure on any printer throws out of the whole check.
        /// </summary>
        public static bool? IsPrinterDriverUsed(string printerDriver) =>
            EnumeratePrinters4().Any(x => GetPrinterDriverName(x.pPrinterName.ToString()) == printerDriver);

        /// <summary>
        /// Removes the named driver from the local server; the two numeric arguments passed after
        /// the name are 1 and 0, and failure is thrown as Win32Exception.
        /// </summary>
        public static void DeletePrinterDriver(string printerDriver)
        {
            if (!PInvoke.DeletePrinterDriverEx(null, null, printerDriver, 1U, 0U))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Reads the monitor name from GetPrinterDriver level 3, using the same size-then-fetch
        /// pattern as GetPrinterDriverName.
        /// </summary>
        public static string GetMonitorName(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                // Query required size
                if (!PInvoke.GetPrinterDriver(printerHandle, null, 3U, default, out var needed))
                {
                    var err = Marshal.GetLastWin32Error();
                    if (err != 0 && err != 122) // ERROR_INSUFFICIENT_BUFFER
                        throw new Win32Exception(err);
                }

                Span<byte> bytes = new byte[needed];
                if (!PInvoke.GetPrinterDriver(printerHandle, null, 3U, bytes, out _))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var info = MemoryMarshal.AsRef<DRIVER_INFO_3W>(bytes);
                return info.pMonitorName.ToString();
            }
        }

        /// <summary>
        /// Removes a driver package from the local driver store by its INF path. A failed HRESULT
        /// is thrown, so whenever this returns, the value is true.
        /// </summary>
        public static bool DeletePrinterDriverPackage(string infPath)
        {
            var hr = PInvoke.DeletePrinterDriverPackage(null, infPath, null);

            if (hr.Failed)
                Marshal.ThrowExceptionForHR(hr);

            return hr.Succeeded;
        }
        
        /// <summary>
        /// Uploads a driver package to the local driver store and returns the path of the stored
        /// INF in storagePath; failures are thrown as exceptions.
        /// </summary>
        public static bool UploadPrinterDriverPackage(string infPath, bool checkStorage, out string storagePath)
        {
            // Starts at 260 chars; the call updates capacity by ref.
            uint capacity = 260; // MAX_PATH
            Span<char> buffer = new char[capacity];

            const uint kUPDP_SILENT_UPLOAD = 0x00000001;
            const uint kUPDP_UPLOAD_ALWAYS = 0x00000002;
            const uint kUPDP_CHECK_DRIVERSTORE = 0x00000004;
            // Silent upload is always requested; checkStorage picks between checking the driver
            // store and always uploading. True gives 0x5 and false gives 0x3.
            var flags = kUPDP_SILENT_UPLOAD | (checkStorage
                ? kUPDP_CHECK_DRIVERSTORE
                : kUPDP_UPLOAD_ALWAYS);
            
            var hr = PInvoke.UploadPrinterDriverPackage(null, infPath, null, flags, HWND.Null, buffer, ref capacity);

            if (hr.Failed)
                Marshal.ThrowExceptionForHR(hr);

            // The path ends at the first null within the returned capacity: for a 40-char path,
            // IndexOf gives 40 and the string keeps those 40 chars.
            var end = (int)Math.Min(buffer.IndexOf('\0'), capacity);
            buffer = buffer[..end];

            storagePath = new string(buffer);
            return hr.Succeeded;
        }

        /// <summary>
        /// Installs driverName from the package at infPath, passing flag 0 when smartUpdate is true
        /// and 1 otherwise; a failed HRESULT throws, so the method returns only true.
        /// </summary>
        public static bool InstallPrinterDriverFromPackage(string infPath, string driverName, bool smartUpdate)
        {
            // A null server and null environment are passed to the installer along with the INF
            // path and driver name.
            var hr = PInvoke.InstallPrinterDriverFromPackage(null, infPath, driverName, null, smartUpdate ? 0U : 1U);

            if (hr.Failed)
                Marshal.ThrowExceptionForHR(hr);

            return true;
        }

        /// <summary>
        /// Lists every job on the printer as JOB_INFO_1: starting at index 0 and asking for
        /// uint.MaxValue jobs covers the whole queue, and no jobs gives an empty sequence.
        /// </summary>
        internal static IEnumerable<JOB_INFO_1W> EnumJobs(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                // Query required size
                if (PInvoke.EnumJobs(printerHandle, 0U, uint.MaxValue, 1U, null, out var needed, out _))
                    return Enumerable.Empty<JOB_INFO_1W>();

                var err = Marshal.GetLastWin32Error();
                if (err != 122) // ERROR_INSUFFICIENT_BUFFER
                    throw new Win32Exception(err);

                // The returned array is registered in Buffers after the handle is closed by using,
                // so its string pointers remain valid beyond the handle's lifetime.
                var buffer = GC.AllocateArray<byte>((int)needed, pinned: true);
                Span<byte> bytes = buffer;
                if (!PInvoke.EnumJobs(printerHandle, 0U, uint.MaxValue, 1U, bytes, out needed, out var returned))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var jobInfo = MemoryMarshal.Cast<byte, JOB_INFO_1W>(bytes);
                var result = jobInfo[..(int)returned];

                var jobs = result.ToArray();
                Buffers.Add(jobs, buffer);
                return jobs;
            }
        }

        /// <summary>
        /// Requests cancellation of each listed job not already being deleted. It returns false
        /// only when the printer cannot be opened or the size query fails with an unexpected error,
        /// and true otherwise.
        /// </summary>
        public static bool CancelAllJobs(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                return false;

            try
            {
                // A successful call with no buffer means the queue is empty, so there is nothing
                // to cancel.
                if (PInvoke.EnumJobs(printerHandle, 0U, uint.MaxValue, 1U, null, out var needed, out _))
                {
                    return true; // No jobs
                }

                var err = Marshal.GetLastWin32Error();
                if (err != 122) // ERROR_INSUFFICIENT_BUFFER
                    return false;

                Span<byte> bytes = new byte[needed];
                // The result of this call is not checked; returned gives how many entries are
                // valid, and only that many are walked.
                PInvoke.EnumJobs(printerHandle, 0U, uint.MaxValue, 1U, bytes, out needed, out var returned);

                var jobInfo = MemoryMarshal.Cast<byte, JOB_INFO_1W>(bytes);
                var info = jobInfo[..(int)returned];

                // ToArray copies the span, which cannot be iterated with foreach inside this try
                // block; the structs only need JobId and Status here.
                foreach (var job in info.ToArray())
                {
                    // Jobs already marked as deleting are skipped so they are not cancelled twice.
                    if (((JobStatus)job.Status).HasFlag(JobStatus.Deleting))
                        continue;

                    PInvoke.SetJob(printerHandle, job.JobId, 0U, 3U); // JOB_CONTROL_CANCEL = 3
                }

                // The return of each SetJob is not inspected, so true means the cancel requests
                // were issued, not that every one took effect.
                return true;
            }
            finally
            {
                printerHandle.Close();
            }
        }

        /// <summary>
        /// Reads the Shared bit from PRINTER_INFO_2 attributes; open or read failures are thrown.
        /// </summary>
        public static bool IsPrinterShared(string printerName)
        {
            if (!PInvoke.OpenPrinter(printerName, out var printerHandle))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            using (printerHandle)
            {
                if (!PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                {
                    var err = Marshal.GetLastWin32Error();

                    if (err != 122) /* ERROR_INSUFFICIENT_BUFFER */
                        throw new Win32Exception(err);
                }

                var bytes = new byte[neededBytes];
                var data = new Span<byte>(bytes);

                if (!PInvoke.GetPrinter(printerHandle, 2, data, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                ref readonly var info = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(data);
                var printerAttribute = (PrinterAttribute)info.Attributes;
                return printerAttribute.HasFlag(PrinterAttribute.Shared);
            }
        }

        /// <summary>
        /// Turns off sharing by clearing the Shared attribute and the share name in PRINTER_INFO_2
        /// and writing the struct back with full access. It returns false only when the size query
        /// succeeds unexpectedly.
        /// </summary>
        public static unsafe bool RemovePrinterShare(string printerName)
        {
            var printerDefaults = new PRINTER_DEFAULTSW
            {
                DesiredAccess = PRINTER_ACCESS_RIGHTS.PRINTER_ALL_ACCESS
            };

            if (!PInvoke.OpenPrinter(printerName, out var printerHandle, printerDefaults))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            try
            {
                // Get required buffer size
                if (PInvoke.GetPrinter(printerHandle, 2, default, out var neededBytes))
                    return false; // Unexpected success with zero-length buffer

                var err = (WIN32_ERROR)(uint)Marshal.GetLastWin32Error();
                if (err != WIN32_ERROR.ERROR_INSUFFICIENT_BUFFER)
                    throw new Win32Exception((int)(uint)err);

                if (neededBytes == 0)
                    throw new InvalidOperationException("Failed to get printer info size.");

                var infoBytes = new byte[neededBytes];
                var span = new Span<byte>(infoBytes);

                // Retrieve PRINTER_INFO_2 into buffer
                if (!PInvoke.GetPrinter(printerHandle, 2, span, out neededBytes))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                // Clear SHARED flag and NULL out share name
                ref var info = ref MemoryMarshal.AsRef<PRINTER_INFO_2W>(span);
                
                // Both the flag and the name are changed together in the struct written back by
                // SetPrinter.
                info.Attributes &= ~(uint)PrinterAttribute.Shared;
                // Nulling the pointer removes the share name from the written struct; the other
                // string pointers still refer into infoBytes and are written back as read.
                info.pShareName = null;
                
                // Apply changes
                if (!PInvoke.SetPrinter(printerHandle, 2, span, 0))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                return true;
            }
            finally
            {
                // Closing in finally covers the early false return as well as every throw after
                // the open.
                printerHandle.Close();
            }
        }
    }
}
