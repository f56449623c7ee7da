using System;
using System.Collections.Concurrent;
using System.IO;
using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.DLS.Runtime;
using DYMO.Managed;
using DYMO.Rhino.Common.HelperClasses;
using Xunit;

namespace Rhino.Tests.Launcher
{
    // The tray launcher (009, net48 under Mono) can't be loaded here: this follows its spooler handler's path
    // through the net10 builds of the parts it calls. Printers: sub-folders of RHINO_SPOOLER_DIR (spooler
    // stand-in) and of RHINO_XTL_PRINTER_DIR (XTL device stand-in).
    [Collection("Rhino printer folders")]
    public class LauncherSpoolerTests : IDisposable
    {
        private const string PrinterName = "XTL 300";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "LauncherTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _deviceId = "Launcher" + Guid.NewGuid().ToString("N");
        private readonly BlockingCollection<SpoolerStatusEventArgs> _raised = new BlockingCollection<SpoolerStatusEventArgs>();
        private readonly string _dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public LauncherSpoolerTests()
        {
            Environment.SetEnvironmentVariable("RHINO_SPOOLER_DIR", Path.Combine(_root, "spooler"));
            Environment.SetEnvironmentVariable("RHINO_XTL_PRINTER_DIR", Path.Combine(_root, "printers"));
            Directory.CreateDirectory(Path.Combine(_root, "spooler"));
            // the local application data folder (XDG_DATA_HOME here, handed out only when it exists)
            Directory.CreateDirectory(Path.Combine(_root, "local"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_root, "local"));
        }

        private string LocalLibrary => Path.Combine(_root, "local", "DYMO", _deviceId);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
            Directory.Delete(_root, true);
        }

        private SpoolerStatusEventArgs Next(EPrinterStatusChanged status)
        {
            while (_raised.TryTake(out SpoolerStatusEventArgs args, TimeSpan.FromSeconds(10)))
            {
                if (args.Status == status && args.Printer.Name == PrinterName)
                {
                    return args;
                }
            }

            throw new TimeoutException("No " + status + " event for " + PrinterName);
        }

        [Fact]
        public void APrinterAttached_IsAcceptedAndSyncedWithoutTheDesktopProgram_AndItsPrintsAreReportedOnceMonitored()
        {
            string device = Path.Combine(_root, "printers", PrinterName);
            Directory.CreateDirectory(device);
            File.WriteAllText(Path.Combine(device, "printer.state"), "device_id=" + _deviceId);

            var printers = new DZPrinters();
            using var monitor = (SpoolerMonitorGateway)(printers as Printers).CreateSpoolerMonitor();
            monitor.OnSpoolerStatusChanged += (sender, args) => _raised.Add(args);
            Assert.True(monitor.Start());

            string staged = Path.Combine(_root, PrinterName);
            Directory.CreateDirectory(staged);
            File.WriteAllText(Path.Combine(staged, "driver.txt"), "DYMO XTL 300");
            Directory.Move(staged, Path.Combine(_root, "spooler", PrinterName));

            SpoolerStatusEventArgs attached = Next(EPrinterStatusChanged.STATUS_ATTACHED);
            Assert.True(printers.DoesPrinterMatchCategories(attached.Printer));

            // as the launcher calls it: not the desktop program, so nothing else has opened the printer; the sync
            // reads the printer's device id and makes the local library folders named by it
            new SyncWithPrinter().SycToPrinter(attached.Printer.Name, false);
            Assert.True(Directory.Exists(Path.Combine(LocalLibrary, "Templates")));
            Assert.True(Directory.Exists(Path.Combine(LocalLibrary, "Images")));

            monitor.AddPrinterMonitor(attached.Printer);
            File.WriteAllText(Path.Combine(_root, "spooler", PrinterName, "job"), "printed");
            Next(EPrinterStatusChanged.STATUS_PRINTED);
        }
    }
}
