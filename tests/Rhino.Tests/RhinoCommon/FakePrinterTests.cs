/*
 * Tests the fake communication library, whose events follow changes to the single shared
 * FakePrinterModel. Setting a model property raises the matching library event. The model's send
 * flags decide which statuses a created status change carries.
 */
using System.Collections.Generic;
using System.Linq;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Interfaces;
using DYMO.Rhino.Common.Printers.PrinterCommunication;
using Xunit;

namespace Rhino.Tests.RhinoCommon
{
    // The fake printer is one model shared by the whole program, so these run alone.
    [Collection("Rhino printer folders")]
    public class FakePrinterTests
    {
        // The program loads it by assembly name (PrinterCommunicationLoader); that scans every type of
        // the assembly, WPF ones included, which can't load here.
        private static IRhinoCommunication LoadFakeLibrary() => new FakeCommunicationLibrary();

        [Fact]
        public void ChangingTheModel_RaisesTheLibrarysEvents()
        {
            IRhinoCommunication library = LoadFakeLibrary();
            // The door is set to Closed before subscribing, so the later Open is a real change and
            // this set isn't counted.
            FakePrinterModel.Instance.CassetteDoorStatus = ECassetteDoorStatus.Closed;
            var statuses = new List<PrinterStatusItem>();
            int cassetteChanges = 0;
            library.OnPrinterStatusChanged += (sender, e) => statuses.AddRange(e.StatusList);
            library.OnCassetteIdentifierChanged += (sender, e) => cassetteChanges++;

            FakePrinterModel.Instance.CassetteDoorStatus = ECassetteDoorStatus.Open;
            // One assignment of the identifier raises exactly one cassette change.
            FakePrinterModel.Instance.CassetteIdentifier = "VinylWhtOnRed19mm";

            // Only the door change raised a status event, and it carried one item.
            PrinterStatusItem door = Assert.Single(statuses);
            Assert.Equal(EPrintStatusItem.CassetteDoor, door.StatusItem);
            Assert.True(door.Equals(ECassetteDoorStatus.Open));
            Assert.Equal(1, cassetteChanges);
        }

        [Fact]
        public void ACreatedStatusChange_CarriesOnlyTheStatusesMarkedToSend()
        {
            IRhinoCommunication library = LoadFakeLibrary();
            FakePrinterModel model = FakePrinterModel.Instance;
            List<PrinterStatusItem> sent = null;
            library.OnPrinterStatusChanged += (sender, e) => sent = e.StatusList;

            // The flags live on the shared instance, so the finally block resets them for later
            // tests.
            model.SendCutterStatus = true;
            model.SendBatteryStatus = true;
            try
            {
                model.ThrowCreatePrinterStatusChanged();
            }
            finally
            {
                model.SendCutterStatus = false;
                model.SendBatteryStatus = false;
            }

            // Battery comes before Cutter in the sent list, even though Cutter was flagged first.
            Assert.Equal(new[] { EPrintStatusItem.Battery, EPrintStatusItem.Cutter }, sent.Select(s => s.StatusItem));
        }
    }
}
