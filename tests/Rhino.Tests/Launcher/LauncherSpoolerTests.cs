using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.DLS.Runtime;
using DYMO.Managed;
using Xunit;

namespace Rhino.Tests.Launcher
{
    // The tray launcher (009, net48 under Mono) can't be loaded here: this takes its spooler monitor as its OnLoad
    // makes it and feeds it what its handler feeds it. Printers: sub-folders of RHINO_SPOOLER_DIR (spooler stand-in).
    [Collection("Rhino printer folders")]
    public class LauncherSpoolerTests : IDisposable
    {
        private const string PrinterName = "XTL 300";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "LauncherTests-" + Guid.NewGuid().ToString("N"));
        private readonly BlockingCollection<SpoolerStatusEventArgs> _raised = new BlockingCollection<SpoolerStatusEventArgs>();

        public LauncherSpoolerTests()
        {
            Environment.SetEnvironmentVariable("RHINO_SPOOLER_DIR", Path.Combine(_root, "spooler"));
            Directory.CreateDirectory(Path.Combine(_root, "spooler"));
        }

        public void Dispose() => Directory.Delete(_root, true);

        private SpoolerStatusEventArgs Next()
        {
            Assert.True(_raised.TryTake(out SpoolerStatusEventArgs args, TimeSpan.FromSeconds(10)));
            Assert.Equal(PrinterName, args.Printer.Name);
            Assert.Equal("DYMO XTL 300", args.Printer.DriverName);
            return args;
        }

        [Fact]
        public void TheLaunchersMonitor_ReportsOnceAPrinterAttached_EachPrint_AndItsRemovalWithItsDriver()
        {
            using var monitor = (SpoolerMonitorGateway)(new DZPrinters() as Printers).CreateSpoolerMonitor();
            monitor.OnSpoolerStatusChanged += (sender, args) => _raised.Add(args);
            Assert.True(monitor.Start());

            string staged = Path.Combine(_root, PrinterName);
            Directory.CreateDirectory(staged);
            File.WriteAllText(Path.Combine(staged, "driver.txt"), "DYMO XTL 300");
            string printer = Path.Combine(_root, "spooler", PrinterName);
            Directory.Move(staged, printer);
            SpoolerStatusEventArgs attached = Next();
            Assert.Equal(EPrinterStatusChanged.STATUS_ATTACHED, attached.Status);

            monitor.AddPrinterMonitor(attached.Printer);
            // print jobs as the label engine's PrintJob.Print saves them: a folder a job, a file a label
            for (int job = 1; job <= 2; job++)
            {
                string folder = Path.Combine(printer, "jobs", "job" + job);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "0001.label"), "<label/>");
                File.WriteAllText(Path.Combine(folder, "0002.label"), "<label/>");
                Assert.Equal(EPrinterStatusChanged.STATUS_PRINTED, Next().Status);
            }

            Directory.Delete(printer, true);
            Assert.Equal(EPrinterStatusChanged.Deleted, Next().Status);
            Assert.False(_raised.TryTake(out _, TimeSpan.FromMilliseconds(500)));
        }
    }
}
