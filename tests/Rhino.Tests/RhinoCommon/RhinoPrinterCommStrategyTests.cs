using System;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Printers.PrinterCommunication;
using Xunit;

namespace Rhino.Tests.RhinoCommon
{
    // The Rhino device stand-in and the label file-name helper work in process-wide folders (an
    // environment variable, the RHINO_Temp folder), so these run alone.
    [CollectionDefinition("Rhino printer folders", DisableParallelization = true)]
    public class RhinoPrinterFolders
    {
    }

    /// <summary>
    /// Shares the collection with the fake printer and conversion tests, so none of them runs at
    /// the same time as these.
    /// </summary>
    [Collection("Rhino printer folders")]
    public class RhinoPrinterCommStrategyTests : IDisposable
    {
        private const string PrinterName = "RHINO 6000";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "RhinoCommTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _source = Path.Combine(Path.GetTempPath(), "RhinoCommTests-label-" + Guid.NewGuid().ToString("N") + ".xml");

        public RhinoPrinterCommStrategyTests()
        {
            Environment.SetEnvironmentVariable("RHINO_XTL_PRINTER_DIR", _root);
            Directory.CreateDirectory(Path.Combine(_root, PrinterName, "files"));
            File.WriteAllText(Path.Combine(_root, PrinterName, "files", "Old.label"), "<Label/>");
            File.WriteAllText(_source, "<Label>new</Label>");
            // Registers a recording proxy as the logging service in the locator.
            RecordingService.Register<IDYMOLogging>();
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
            File.Delete(_source);
        }

        /// <summary>
        /// Writes printer.state in the printer's folder; its lines set device limits such as
        /// max_files.
        /// </summary>
        private void PutState(params string[] lines) =>
            File.WriteAllLines(Path.Combine(_root, PrinterName, "printer.state"), lines);

        private RhinoPrinterCommStrategy Connected()
        {
            var strategy = new RhinoPrinterCommStrategy("RhinoComLibrary", PrinterName);
            // The status handler does nothing, because these tests only need the connection.
            strategy.Connect((sender, e) => { });
            return strategy;
        }

        [Fact]
        public void ALabelPutOnThePrinter_IsListed_AndWrittenBackOnDisconnect()
        {
            RhinoPrinterCommStrategy strategy = Connected();
            Assert.True(strategy.IsPrinterConnected);
            Assert.Equal(new[] { "Old.label" }, strategy.JobFiles.Select(f => Path.GetFileName(f.FileName)));

            // PutFile returns the source path and lists the file at once. The label reaches the
            // printer's folder only on Disconnect.
            Assert.Equal(_source, strategy.PutFile(EPrinterFileType.Label, _source, "New.label"));
            Assert.Equal(2, strategy.JobFiles.Count);

            strategy.Disconnect();
            Assert.False(strategy.IsPrinterConnected);
            Assert.Equal("<Label>new</Label>", File.ReadAllText(Path.Combine(_root, PrinterName, "files", "New.label")));
        }

        [Fact]
        public void AFullPrinter_RefusesTheFile_AndOtherFileTypesAreNotSent()
        {
            // A limit of one file is already used up by Old.label.
            PutState("max_files=1");
            RhinoPrinterCommStrategy strategy = Connected();

            Assert.Throws<FileCountLimitReachedException>(() => strategy.PutFile(EPrinterFileType.Label, _source, "New.label"));
            // An image is not sent: the call returns the source path and the list keeps its single
            // entry.
            Assert.Equal(_source, strategy.PutFile(EPrinterFileType.Image, _source, "New.png"));
            Assert.Single(strategy.JobFiles);

            strategy.Disconnect();
            // The refused label never reaches the printer's folder.
            Assert.False(File.Exists(Path.Combine(_root, PrinterName, "files", "New.label")));
        }

        [Fact]
        public void WithoutThePrinter_ConnectFails()
        {
            // There is no folder for "RHINO 5200", so Connect throws and the strategy stays
            // disconnected.
            var strategy = new RhinoPrinterCommStrategy("RhinoComLibrary", "RHINO 5200");

            Assert.Throws<PrinterCommunicationException>(() => strategy.Connect((sender, e) => { }));
            Assert.False(strategy.IsPrinterConnected);
        }
    }
}
