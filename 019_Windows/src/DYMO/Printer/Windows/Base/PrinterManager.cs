/*
 * Matches printer queues from the Windows spooler against DYMO USB devices from the device
 * configuration manager, and yields names, driver details or connection data only for queues that
 * have a matching device. The query methods share one helper that builds a dictionary of devices
 * keyed by queue name. Each query probes that dictionary while walking the spooler's printer list,
 * and maps misses to an Empty sentinel that is then filtered out. DeletePrinter works in stages:
 * it captures the driver, ports and device record, removes shares, jobs and the queue, restarts
 * the spooler, then removes unused ports, device nodes and driver packages as its flags request.
 */
using DYMO.Printer.Windows.Base.Spooler;
using DYMO.Printer.Windows.Base.Spooler.Monitoring;
using DYMO.Printer.Windows.Base.Spooler.Service;
using DYMO.Printer.Windows.Base.SpoolerApi;
using DYMO.Printer.Windows.Base.Usb;
using DYMO.Printer.Windows.Base.Usb.RhinoCommunication;
using DYMO.Printer.Windows.Base.Usb.DataObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Versioning;

namespace DYMO.Printer.Windows.Base;

public static class PrinterManager
{
    /// <summary>
    /// Returns spooler printer names that also name a DYMO USB queue; connectedOnly is passed
    /// through to the device enumeration.
    /// </summary>
    public static IEnumerable<string> GetNames(bool connectedOnly = true)
    {
        var dymoUsbPrinters = GetDymoUsbPrinters(connectedOnly);
        return SpoolerHelper
            .EnumeratePrinters4()
            .Select(x => x.pPrinterName.ToString())
            .Where(dymoUsbPrinters.ContainsKey);
    }

    /// <summary>
    /// Lists every spooler printer with its driver, not only DYMO ones; a Win32Exception raised by
    /// the enumeration call yields an empty sequence.
    /// </summary>
    public static IEnumerable<InstalledPrinter> GetInstalledPrinters(bool connectedOnly = true)
    {
        try
        {
            return SpoolerHelper.EnumeratePrinters2()
                .Select(x => new InstalledPrinter(x.pPrinterName.ToString(), x.pDriverName.ToString()));
        }
        catch (Win32Exception)
        {
            return Enumerable.Empty<InstalledPrinter>();
        }
    }

    public static IEnumerable<PrinterInfo> GetPrinterInfos(bool connectedOnly = true)
    {
        var dymoUsbPrinters = GetDymoUsbPrinters(connectedOnly);
        return SpoolerHelper
            .EnumeratePrinters4()
            .Select(x => x.pPrinterName.ToString())
            .Select(x =>
            {
                // A spooler queue with no matching device becomes PrinterInfo.Empty, which the
                // final Where drops; a missing physical printer passes id 0 to each driver lookup.
                if (!dymoUsbPrinters.TryGetValue(x, out var printerQueue)) return PrinterInfo.Empty;
                var printerInfo = new PrinterInfo
                {
                    Name = printerQueue.PrinterQueue?.Name,
                    DriverName = PrinterCfgMgr.GetDriverName(printerQueue.PhysicalPrinter?.DeviceInstanceId ?? 0),
                    DriverInf = PrinterCfgMgr.GetDriverInfPath(printerQueue.PhysicalPrinter?.DeviceInstanceId ?? 0),
                    DriverVersion = PrinterCfgMgr.GetDriverVersion(printerQueue.PhysicalPrinter?.DeviceInstanceId ?? 0)
                };
                return printerInfo;
            })
            .Where(x => !x.Equals(PrinterInfo.Empty));
    }

    /// <summary>
    /// Keeps only devices that have a queue, and a null queue name becomes the empty-string key;
    /// ToDictionary throws ArgumentException if two devices share a key.
    /// </summary>
    private static Dictionary<string, UsbPrinter> GetDymoUsbPrinters(bool connectedOnly) =>
        PrinterCfgMgr
            .EnumerateDymoPrinters(connectedOnly)
            .Where(x => x.PrinterQueue.HasValue)
            .ToDictionary(x => x.PrinterQueue?.Name ?? string.Empty);

    [SupportedOSPlatform("windows6.0.6000")]
    public static void DeletePrinter(string printerName, bool cleanupSpooler = true, // spooler:         port, driver cleanup
        bool cleanupDeviceManager = true, // deviceManager:   printer cleanup
        bool cleanupDriverStorage = true, // driverStore:     driver cleanup
        bool restartSpoolerAtFinish = true /*Required in order to update the PrinterInfo RhinoPrinter - data*/)
    {
        // The device record is looked up, with plug status ignored, before anything is removed.
        var usbPrinter = PrinterCfgMgr.EnumeratePrinters(connectedOnly: false) // only UsbPrinters
            .FirstOrDefault(x => x.PrinterQueue?.Name == printerName);

        // Driver, ports and monitor are read while the queue still exists; the cleanup steps below
        // use the driver and ports.
        var spoolerPrinter = new SpoolerPrinter(printerName);
        var spoolerPrinterDriver = spoolerPrinter.GetPrinterDriver();
        var spoolerPorts = spoolerPrinter.GetPort();
        var monitorName = spoolerPrinter.GetMonitorName();

        var IsPrinterShared = spoolerPrinter.IsPrinterShared();
        if (IsPrinterShared == true)
            spoolerPrinter.RemovePrinterShares();

        spoolerPrinter.PurgePrinter(waitOnFinish: true);
        spoolerPrinter.DeletePrinter();

        // One restart runs between deleting the queue and any cleanup step, so the usage checks
        // below see the restarted spooler.
        if(cleanupSpooler || cleanupDeviceManager || cleanupDriverStorage)
        {
            SpoolerManager.Restart();
        }

        // clean up
        if (cleanupSpooler)
        {
            // The driver is deleted only when no remaining printer uses it; the same check guards
            // its uninstall from the driver store below.
            if(spoolerPrinterDriver is not null &&
                spoolerPrinterDriver.IsUsed() == false)
            {
                spoolerPrinterDriver.Delete();
            }

            if(spoolerPorts is not null)
            {
                foreach (var spoolerPort in spoolerPorts)
                {
                    if (spoolerPort.IsUsed() == false)
                    {
                        if (spoolerPort.IsUsb is false) // USB ports cleanup is to be done on Device-Manager node level
                            spoolerPort.Delete();
                    }
                }
            }
        }

        // Cleanup Device Manager
        if (cleanupDeviceManager)
        {
            // Nodes are removed in order: USB device, then physical printer, then queue; a null or
            // 0 instance id skips that node.
            if(usbPrinter.UsbDevice?.DeviceInstanceId is not null and not 0)
                PrinterCfgMgr.DeletePrinterNode(usbPrinter.UsbDevice!.Value.DeviceInstanceId);

            if (usbPrinter.PhysicalPrinter?.DeviceInstanceId is not null and not 0)
                PrinterCfgMgr.DeletePrinterNode(usbPrinter.PhysicalPrinter!.Value.DeviceInstanceId);

            if (usbPrinter.PrinterQueue?.DeviceInstanceId is not null and not 0) // should never happen
                PrinterCfgMgr.DeletePrinterNode(usbPrinter.PrinterQueue!.Value.DeviceInstanceId);
        }

        if(cleanupDriverStorage)
        {
            if(spoolerPrinterDriver is not null &&
                spoolerPrinterDriver.IsUsed() == false)
            {
                spoolerPrinterDriver.Uninstall();
            }
        }

        // This restart is separate from the earlier one and runs even when no cleanup flag is set.
        if (restartSpoolerAtFinish)
        {
            SpoolerManager.Restart();
        }
    }

    /// <summary>
    /// Exact, case-sensitive match of a queue name against DYMO devices, plugged in or not.
    /// </summary>
    public static bool IsInstalled(string printerName) =>
        PrinterCfgMgr
        .EnumerateDymoPrinters(false) // don't check plug status
        .Any(x => x.PrinterQueue?.Name == printerName);

    public static IEnumerable<DymoPrinter> GetRhinoPrinters(ISet<string> allowedDriverNames)
    {
        var connectedDymoUsbPrinters = GetDymoUsbPrinters(true);

        return SpoolerHelper
            .EnumeratePrinters4()
            .Select(x => x.pPrinterName.ToString())
            .Select(x =>
            {
                // A printer qualifies only if its physical id, USB device path, queue name and
                // interface path are all present; a null driver name is checked as the empty
                // string.
                if (connectedDymoUsbPrinters.TryGetValue(x, out var printer)
                    && printer.PhysicalPrinter?.DeviceInstanceId is not null
                    && printer.UsbDevice?.DeviceInstancePath is not null
                    && printer.PrinterQueue?.Name is not null
                    && printer.UsbInterface?.DeviceInstancePath is not null
                    && allowedDriverNames.Contains(PrinterCfgMgr.GetDriverName(printer.PhysicalPrinter.Value.DeviceInstanceId) ?? string.Empty))
                {
                    // Only the serial is used: a path ending in \SN01 gives "SN01", and the serial
                    // stays empty when nothing follows the last backslash.
                    HardwareIdParser.ExtractVidAndPidFromHardwareId(printer.UsbDevice.Value.DeviceInstancePath, out var vid, out var pid, out var serial);
                    return new DymoPrinter
                    {
                        Name = printer.PrinterQueue.Value.Name,
                        InstanceName = printer.UsbDevice.Value.DeviceInstancePath,
                        SerialNumber = serial,
                        SymbolicLink = printer.UsbInterface.Value.DeviceInstancePath
                    };
                }

                return DymoPrinter.Empty;
            })
            .Where(x => !x.Equals(DymoPrinter.Empty));
    }
}
