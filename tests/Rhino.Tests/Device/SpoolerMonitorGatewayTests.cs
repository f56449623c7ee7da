using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.Common.PrinterSupport.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Managed;
using Xunit;

namespace Rhino.Tests.Device
{
    // The native spooler stand-in reports the sub-folders of RHINO_SPOOLER_DIR as installed printers.
    [Collection("Rhino printer folders")]
    public class SpoolerMonitorGatewayTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "SpoolerGatewayTests-" + Guid.NewGuid().ToString("N"));

        public SpoolerMonitorGatewayTests()
        {
            Environment.SetEnvironmentVariable("RHINO_SPOOLER_DIR", _root);
            Directory.CreateDirectory(_root);
        }

        public void Dispose() => Directory.Delete(_root, true);

        [Fact]
        public void TheLaunchersMonitor_ReportsAPrinterInstalledInTheSpooler()
        {
            using ISpoolerMonitorGateway monitor = new Printers().CreateSpoolerMonitor();
            SpoolerStatusEventArgs added = null;
            using var seen = new ManualResetEventSlim();
            monitor.OnSpoolerStatusChanged += (sender, args) => { added = args; seen.Set(); };

            Assert.True(monitor.Start());
            Directory.CreateDirectory(Path.Combine(_root, "DYMO XTL 300"));

            Assert.True(seen.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(EPrinterStatusChanged.Added, added.Status);
            Assert.Equal("DYMO XTL 300", added.Printer.Name);
        }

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
                gateway.OnNativePrinterSpoolerStatusChangedEvent(&info, 3);
                Assert.Equal(EPrinterStatusChanged.Renamed, raised.Status);
                Assert.Equal("Office", raised.Printer.Name);
                Assert.Equal("DYMO XTL 300 Driver", raised.Printer.DriverName);

                gateway.OnNativePrinterSpoolerStatusChangedEvent(&info, 7);
                Assert.Equal(EPrinterStatusChanged.None, raised.Status);
            }
            finally
            {
                Marshal.FreeHGlobal((IntPtr)info.PrinterName);
                Marshal.FreeHGlobal((IntPtr)info.DriverName);
            }
        }
    }
}
