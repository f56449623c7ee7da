/*
 * Tests the gateway against a printer that exists only as a folder. Each test gets a fresh
 * temporary root, points RHINO_XTL_PRINTER_DIR at it and creates the "XTL 300" printer folder. A
 * printer.state file of key=value lines in that folder sets what the gateway reports. Tests
 * rewrite that file before or after Open to drive the getters and events, and delete the folder to
 * unplug the printer. The xUnit collection makes these tests run one after another, because they
 * share the process-wide environment variable.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Exceptions;
using dymo.rcl;
using Xunit;

namespace Rhino.Tests.Device
{
    // The native XTL stand-in keeps the printer in RHINO_XTL_PRINTER_DIR/<name>; every test makes its own.
    [Collection("Rhino printer folders")]
    public class ManagedXTLDeviceGatewayTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, and the Guid gives each instance a root that
        /// no other test shares.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "XtlGatewayTests-" + Guid.NewGuid().ToString("N"));
        private readonly ManagedXTLDeviceGateway _gateway = new ManagedXTLDeviceGateway();

        public ManagedXTLDeviceGatewayTests()
        {
            Environment.SetEnvironmentVariable("RHINO_XTL_PRINTER_DIR", _root);
            Directory.CreateDirectory(Path.Combine(_root, "XTL 300"));
        }

        public void Dispose()
        {
            _gateway.Dispose();
            // The recursive delete also removes the files the tests wrote beside the printer
            // folder, such as local templates and update files.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Each call overwrites the whole file, so any key left out of a call is no longer in the
        /// printer's state.
        /// </summary>
        private void PutState(params string[] lines) =>
            File.WriteAllLines(Path.Combine(_root, "XTL 300", "printer.state"), lines);

        [Fact]
        public void Open_ReportsTheNativeStatusMappedToTheStatusEnums_LeavingOutUnknownOnes()
        {
            // The test writes exactly five keys and expects exactly five items, so status kinds
            // missing from the file are not reported. The mapping is not a plain rename:
            // EPOWER_NORMAL becomes Connected and CASSETTE_PRESENCE_ABSENT becomes
            // NoCassetteDetected.
            PutState("battery_status=BATTERY_LOW", "charging_status=CHARGING_CHARGING", "power_status=POWER_STANDBY",
                "cassette_presence_status=CASSETTE_PRESENCE_ABSENT", "external_power_status=EPOWER_NORMAL");
            List<PrinterStatusItem> reported = null;
            // The test checks the result straight after Open without waiting, so the handler must
            // be attached first and Open must raise the event before it returns.
            _gateway.OnPrinterStatusChanged += (sender, e) => reported = e.StatusList;

            _gateway.Open("XTL 300", false);

            Assert.NotNull(reported);
            Assert.Equal(5, reported.Count);
            Assert.True(reported.Single(i => i.StatusItem == EPrintStatusItem.Battery).Equals(EBatteryStatus.Low));
            Assert.True(reported.Single(i => i.StatusItem == EPrintStatusItem.Charging).Equals(EChargingStatus.Charging));
            Assert.True(reported.Single(i => i.StatusItem == EPrintStatusItem.Power).Equals(EPowerStatus.Standby));
            Assert.True(reported.Single(i => i.StatusItem == EPrintStatusItem.CassettePresence).Equals(ECassettePresence.NoCassetteDetected));
            Assert.True(reported.Single(i => i.StatusItem == EPrintStatusItem.ExternalPower).Equals(EExternalPowerSupplyStatus.Connected));
        }

        [Fact]
        public void BatteryGetters_MapTheCodes_AndNoBatteryGivesMinusOnePercent()
        {
            // The codes map as follows: BATTERY_FAULT gives BatteryFail, CHARGING_FAULT gives
            // AbnormalCharging, and EPOWER_NOT_CONNECTED gives NoSupply.
            PutState("battery_status=BATTERY_FAULT", "charging_status=CHARGING_FAULT", "external_power_status=EPOWER_NOT_CONNECTED", "battery_percent=40");
            _gateway.Open("XTL 300", false);

            Assert.Equal(EBatteryStatus.BatteryFail, _gateway.GetBatteryStatus());
            Assert.Equal(EChargingStatus.AbnormalCharging, _gateway.GetChargingStatus());
            Assert.Equal(EExternalPowerSupplyStatus.NoSupply, _gateway.GetExternalPowerStatus());
            Assert.Equal(40, _gateway.GetBatteryChargedPercentage());

            // The test rewrites the state without opening again, so the getter reads the current
            // file. battery_percent=40 is still present but gives -1 once no battery is installed.
            PutState("battery_status=BATTERY_NOT_INSTALLED", "battery_percent=40");
            Assert.Equal(-1, _gateway.GetBatteryChargedPercentage());
        }

        [Fact]
        public void FilteredErrorStatus_HoldsOnlyStatesThatStopPrinting()
        {
            // Of the four states written, LABEL_ON and BATTERY_NORMAL are not errors. The test
            // expects CassetteDoor before PrintHead.
            PutState("cassette_door_status=CASSETTE_DOOR_OFF", "label_status=LABEL_ON", "TPH_status=TPH_HIGH_TEMP", "battery_status=BATTERY_NORMAL");
            _gateway.Open("XTL 300", false);

            var errors = _gateway.GetFilteredPrinterErrorStatus();

            Assert.Equal(new[] { EPrintStatusItem.CassetteDoor, EPrintStatusItem.PrintHead }, errors.Select(e => e.StatusItem));
        }

        [Fact]
        public void ChangesWrittenIntoPrinterState_ReachTheInterruptAndStatusEvents_AndRemovingThePrinterDisconnectsIt()
        {
            PutState("label_status=LABEL_ON", "battery_status=BATTERY_NORMAL");
            // Events after Open are awaited with timeouts, so a BlockingCollection gathers them
            // from whichever thread raises them.
            var raised = new BlockingCollection<string>();
            _gateway.OnPrintInterrupt += (sender, e) => raised.Add("interrupt " + e.PrintIssue);
            _gateway.OnPrinterException += (sender, e) => raised.Add("exception");
            _gateway.OnBatteryStatusChanged += (sender, e) => raised.Add("battery");
            // Each item is written as its enum type name and integer value, so the status events
            // can be compared as strings.
            _gateway.OnPrinterStatusChanged += (sender, e) => raised.Add(string.Join(",", e.StatusList.Select(i => i.EnumValue.GetType().Name + "=" + Convert.ToInt32(i.EnumValue))));
            _gateway.OnUsbPrinterDisconnect += (sender, e) => raised.Add("disconnected");
            _gateway.Open("XTL 300", false);
            // This takes the full status that Open reports, so the later Take calls see only the
            // events caused by changes.
            Assert.True(raised.TryTake(out _, 1000)); // the whole status, on connect

            PutState("label_status=LABEL_END", "battery_status=BATTERY_NORMAL");
            // Only the label changed, so the status event carries just that item. It is followed
            // by an EndOfTape interrupt and then the exception event.
            Assert.Equal(new[] { "ELabelStatus=" + (int)ELabelStatus.End, "interrupt " + EPrintInterruptIssue.EndOfTape, "exception" }, Take(raised, 3));
            PutState("label_status=LABEL_END", "battery_status=BATTERY_LOW");
            // A battery change raises the status event and then the battery event, with no
            // interrupt or exception.
            Assert.Equal(new[] { "EBatteryStatus=" + (int)EBatteryStatus.Low, "battery" }, Take(raised, 2));
            Directory.Delete(Path.Combine(_root, "XTL 300"), true);
            Assert.Equal(new[] { "disconnected" }, Take(raised, 1));
            // After the disconnect, nothing more may arrive within 500 ms.
            Assert.False(raised.TryTake(out _, 500));
        }

        /// <summary>
        /// Each Take waits up to ten seconds and puts "(nothing)" in place of a missing event, so a
        /// failing assertion shows which events did not arrive.
        /// </summary>
        private static string[] Take(BlockingCollection<string> raised, int count) =>
            Enumerable.Range(0, count).Select(i => raised.TryTake(out string item, 10000) ? item : "(nothing)").ToArray();

        [Fact]
        public void AnUpdate_ChangesTheReportedVersion_AndAVersionNotReportedIsNull()
        {
            // overall_version is not written here, so the test expects it to be reported as null.
            PutState("fw_version=1.0");
            _gateway.Open("XTL 300", false);
            _gateway.GetVersions(out _, out string fw, out _, out _, out string overall);
            Assert.Equal(("1.0", null), (fw, overall));

            string update = Path.Combine(_root, "firmware.bin");
            // The update file uses the same key=value format as the state file. After ApplyUpdate
            // the new versions are read without opening again.
            File.WriteAllLines(update, new[] { "fw_version=2.0", "overall_version=2.1.0.0" });
            _gateway.ApplyUpdate(update);

            _gateway.GetVersions(out _, out fw, out _, out _, out overall);
            Assert.Equal(("2.0", "2.1.0.0"), (fw, overall));
        }

        [Fact]
        public void Files_PutListGetDelete_OnTheStandInPrinter()
        {
            _gateway.Open("XTL 300", false);
            string local = Path.Combine(_root, "local.PPTemplate");
            File.WriteAllText(local, "<template/>");
            string onPrinter = Path.Combine(_gateway.GetTemplateLibraryPath(), "Panel.PPTemplate");

            // PutFile returns the path the file was stored under on the printer.
            Assert.Equal(onPrinter, _gateway.PutFile(local, onPrinter));
            Assert.Equal("Panel.PPTemplate", Assert.Single(_gateway.GetFiles(_gateway.GetTemplateLibraryPath()).TopLevelFiles).FileNameNoPath);
            string back = Path.Combine(_root, "back.PPTemplate");
            _gateway.GetFile(onPrinter, back);
            Assert.Equal("<template/>", File.ReadAllText(back));

            _gateway.DeleteFile(onPrinter);
            Assert.Empty(_gateway.GetFiles(_gateway.GetTemplateLibraryPath()).TopLevelFiles);
        }

        [Fact]
        public void FileErrors_BecomeThePrinterExceptions()
        {
            // Opening a missing printer folder fails, and so does asking for a library path before
            // any successful Open.
            Assert.Throws<PrinterNotFoundException>(() => _gateway.Open("No Such Printer", false));
            Assert.Throws<PrinterCommunicationException>(() => _gateway.GetTemplateLibraryPath());

            _gateway.Open("XTL 300", false);
            string local = Path.Combine(_root, "local.png");
            File.WriteAllText(local, "png");
            // The name is fully qualified because System.IO, which is also imported, has a
            // FileNotFoundException of its own.
            Assert.Throws<DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException>(
                () => _gateway.DeleteFile(Path.Combine(_gateway.GetImageLibraryPath(), "missing.png")));
            // The destination lies in a folder that does not exist and is outside the printer
            // folder.
            Assert.Throws<InvalidDirectoryNameException>(() => _gateway.PutFile(local, Path.Combine(_root, "elsewhere", "x.png")));
        }
    }
}
