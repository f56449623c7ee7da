/*
 * Tests that the gateway turns a native spooler callback into a managed event. The callback
 * carries a printer info struct whose name and driver strings sit in unmanaged UTF-16 memory, plus
 * a numeric status code; the event reports the mapped status and a printer built from those
 * strings.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.Managed;
using Xunit;

namespace Rhino.Tests.Device
{
    public class SpoolerMonitorGatewayTests
    {
        [Fact]
        public unsafe void NativeStatusCodes_BecomeSpoolerEvents_WithNameAndDriver()
        {
            using var gateway = new SpoolerMonitorGateway();
            SpoolerStatusEventArgs raised = null;
            gateway.OnSpoolerStatusChanged += (sender, args) => raised = args;
            dymo.native.TPrinterInfoEx info;
            info.PrinterName = (char*)Marshal.StringToHGlobalUni("Office");
            info.DriverName = (char*)Marshal.StringToHGlobalUni("DYMO XTL 300 Driver");
            try
            {
                // Status code 3 maps to Renamed, and the printer's name and driver are copied out
                // of the unmanaged strings.
                gateway.OnNativePrinterSpoolerStatusChangedEvent(&info, 3);
                Assert.Equal(EPrinterStatusChanged.Renamed, raised.Status);
                Assert.Equal("Office", raised.Printer.Name);
                Assert.Equal("DYMO XTL 300 Driver", raised.Printer.DriverName);

                // Code 7 yields None; because the earlier args held Renamed, this assertion also
                // shows that the event was raised again instead of being dropped.
                gateway.OnNativePrinterSpoolerStatusChangedEvent(&info, 7);
                Assert.Equal(EPrinterStatusChanged.None, raised.Status);
            }
            finally
            {
                // Freed in finally so the unmanaged strings are released even when an assertion
                // fails.
                Marshal.FreeHGlobal((IntPtr)info.PrinterName);
                Marshal.FreeHGlobal((IntPtr)info.DriverName);
            }
        }
    }
}
