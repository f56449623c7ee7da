using DYMO.Printer.Windows.Base.Spooler.Monitoring;
using DYMO.Printer.Windows.Base.SpoolerApi;
using Windows.Win32.Graphics.Printing;
using Xunit;
using QueueStatus = DYMO.Printer.Windows.Base.SpoolerApi.PrinterStatus; // the XTL library's global PrinterStatus hides the name

namespace Rhino.Tests.WindowsPrinting
{
    // The spooler monitor reads each printer's name, status and attributes out of the spooler's
    // change notification entries: a string buffer ending in a null, or a DWORD of PRINTER_STATUS_ /
    // PRINTER_ATTRIBUTE_ bits.
    public unsafe class PrinterNotifyDataTests
    {
        [Fact]
        public void NotificationEntriesGiveNameStatusAndAttributes()
        {
            var entry = new PRINTER_NOTIFY_INFO_DATA();
            fixed (char* name = "DYMO LabelWriter 450\0")
            {
                entry.NotifyData.Data.pBuf = name;
                entry.NotifyData.Data.cbBuf = 21 * sizeof(char);
                Assert.Equal("DYMO LabelWriter 450", PrinterNotifyHelper.GetString(ref entry));
            }

            entry.NotifyData.adwData[0] = 0x00000080 | 0x00000004; // PRINTER_STATUS_OFFLINE | PRINTER_STATUS_PENDING_DELETION
            Assert.Equal(QueueStatus.Offline | QueueStatus.PendingDeletion, PrinterNotifyHelper.GetPrinterStatus(ref entry));

            entry.NotifyData.adwData[0] = 0x00000400 | 0x00000040; // PRINTER_ATTRIBUTE_WORK_OFFLINE | PRINTER_ATTRIBUTE_LOCAL
            Assert.Equal(PrinterAttribute.WorkOffline | PrinterAttribute.Local, PrinterNotifyHelper.GetPrinterAttribute(ref entry));
        }
    }

    // Before the spooler's printer list is first read, the monitor keeps the printers asked for,
    // to watch them once the list is in.
    public class SpoolerMonitorTests
    {
        [Fact]
        public void APrinterCanBeAddedToAFixedListBeforeTheSpoolerIsRead()
        {
            var names = new[] { "DYMO LabelWriter 450" };
            using var monitor = new SpoolerMonitor();

            monitor.SetPrinters(names);

            Assert.Null(Record.Exception(() => monitor.AddPrinterMonitor("DYMO LabelManager PnP")));
            Assert.Equal(new[] { "DYMO LabelWriter 450" }, names);
        }
    }
}
