/*
 * Managed gateways over native printer-spooler code. Both status readers call one native reader
 * and differ only in its wireless flag. The monitor gateway creates a native listener bound to
 * itself, then a native monitor fed by that listener.
 */
namespace DYMO.Managed {
    public partial class PrintingSupportGateway {
        private static byte[] GetPrinterStatus(string printerName, dymo.native.TapePrinterModel model) {
            return dymo.native.NativeSpooler.ReadPrinterStatus(printerName, model, false);
        }

        private static byte[] GetPrinterStatusWireless(string printerName, dymo.native.TapePrinterModel model) {
            return dymo.native.NativeSpooler.ReadPrinterStatus(printerName, model, true);
        }
    }

    public partial class SpoolerMonitorGateway {
        /// <summary>
        /// The listener is created first because the monitor takes it; ReleaseNativeMonitor tears
        /// them down in the reverse order.
        /// </summary>
        public unsafe SpoolerMonitorGateway() {
            nativeSpoolerListener_ = dymo.native.INativeSpoolerListener.Create(this);
            spoolerMonitor_ = dymo.native.CNativeSpoolerMonitor.Create(nativeSpoolerListener_);
        }

        ~SpoolerMonitorGateway() {
            Dispose(false);
        }

        /// <summary>
        /// Reports the printer's own changes too (added printers are watched as a whole only)
        /// </summary>
        public virtual unsafe void AddPrinterMonitor(DYMO.Common.PrinterSupport.InstalledPrinter printer) {
            // After release the monitor pointer is null, so adding a printer then does nothing.
            if (spoolerMonitor_ != null) {
                dymo.native.CNativeSpoolerMonitor.AddPrinter(spoolerMonitor_, printer.Name);
            }
        }

        private unsafe void ReleaseNativeMonitor() {
            if (spoolerMonitor_ != null) {
                // The monitor is stopped before it is destroyed, and each pointer is set to null
                // so a second release skips it.
                Module1.StopSpoolerMonitor(spoolerMonitor_);
                dymo.native.CNativeSpoolerMonitor.Destroy(spoolerMonitor_);
                spoolerMonitor_ = null;
            }

            if (nativeSpoolerListener_ != null) {
                dymo.native.INativeSpoolerListener.Destroy(nativeSpoolerListener_);
                nativeSpoolerListener_ = null;
            }
        }
    }
}
