using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DYMO.Printer.Windows.Base.Usb;
using DYMO.Printer.Windows.Base.Spooler;
using DYMO.Printer.Windows.Base.ConfigurationManagerApi;
using System.IO;

namespace DYMO.Printer.Windows.Base
{
    /// <summary>
    /// Class with utility methods for single printer driver handling.
    /// </summary>
    public static class PrinterDriverManager
    {
        /// <summary>
        /// Returns all DYMO printer driver names.
        /// </summary>
        /// <returns>Printer driver name enumerator.</returns>
        public static IEnumerable<string> GetNames()
        {
            return SpoolerApi.SpoolerHelper.EnumeratePrinterDrivers8()
                .Where(x => x.pszProvider.ToString() == "DYMO")
                .Select(x => x.pName.ToString());
        }

        /// <summary>
        /// Returns information about all installed printer drivers.
        /// </summary>
        public static IEnumerable<PrinterDriverInfo> GetPrinterDriverInfos()
        {
            return SpoolerApi.SpoolerHelper.EnumeratePrinterDrivers8()
                .Select(x => new PrinterDriverInfo
                {
                    Name = x.pName.ToString(),
                    MonitorName = x.pMonitorName.ToString(),
                    PrintProcessor = x.pszPrintProcessor.ToString(),
                    Provider = x.pszProvider.ToString(),
                    Environment = x.pEnvironment.ToString(),
                    InfPath = x.pszInfPath.ToString(),
                    HardwareId = x.pszHardwareID.ToString(),
                    Version = DecodeDriverVersion(x.dwlDriverVersion)
                })
                .Where(x => x.Provider == "DYMO");
        }

        private static Version DecodeDriverVersion(UInt64 version)
        {
            //http://blogs.msdn.com/b/winsdk/archive/2009/07/14/understanding-windows-printing.aspx

            ushort major = (ushort)((version >> 48) & 0xffff);
            ushort minor = (ushort)((version >> 32) & 0xffff);
            ushort build = (ushort)((version >> 16) & 0xffff);
            ushort revision = (ushort)(version & 0xffff);
            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// Checks if printer driver is already installed in the system.
        /// </summary>
        /// <param name="printerName">A printer display name.</param>
        public static bool IsInstalled(string printerName)
        {
            return GetNames().Any(x => string.Equals(x, printerName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Deletes a printer driver from the system.
        /// </summary>
        /// <param name="driverName">A printer driver name.</param>
        public static bool Delete(string driverName, bool force)
        {
            if (driverName == null)
            {
                return false;
            }

            if (force)
            {
                try
                {
                    foreach (var printerInfo in PrinterManager.GetPrinterInfos(false).Where(x => string.Equals(x.DriverName, driverName, StringComparison.OrdinalIgnoreCase)).ToList())
                    {
                        if (printerInfo.Name == null)
                            continue;

                        try
                        {
                            PrinterManager.DeletePrinter(printerInfo.Name ?? string.Empty, false, true, false, false);
                        }
                        catch (Win32Exception)
                        {
                        }

                    }
                }
                catch (Win32Exception)
                {
                }
            }
            return new SpoolerPrinterDriver(driverName, null).Delete();
        }
    }

    /// <summary>
    /// Class with utility methods for printer driver package handling.
    /// </summary>
    public static class PrinterDriverPackageManager
    {
        /// <summary>
        /// Installs printer driver package on a system.
        /// </summary>
        /// <param name="driverInfPath">Path to printer driver INF file.</param>
        /// <param name="updateDevices">Specifies whether to update all devices using newly installed drivers.</param>
        /// <param name="smartUpdate">Specifies whether to use smart update which doesn't replace existing drivers.</param>
        /// <param name="outPath">Return path of printer driver package and installed printer drivers.</param>
        /// <returns>True if package is installed properly.</returns>
        public static bool Install(string driverInfPath, bool updateDevices, bool smartUpdate, out string outPath)
        {
            if (!SpoolerPrinterDriverPackage.Upload(driverInfPath, out outPath))
            {
                return false;
            }

            if (!updateDevices)
            {
                return true;
            }

            var listUnCfgPrinters = PrinterCfgMgr.EnumerateDymoPrintersWithoutDrivers().ToList();
            if (listUnCfgPrinters.Any())
            {
                foreach (var unCfgPrinter in listUnCfgPrinters)
                {
                    if ((unCfgPrinter.UsbDevice?.DeviceInstanceId ?? 0) != 0)
                        PrinterCfgMgr.DeletePrinterNode(unCfgPrinter.UsbDevice!.Value.DeviceInstanceId);
                    if ((unCfgPrinter.PhysicalPrinter?.DeviceInstanceId ?? 0) != 0)
                        PrinterCfgMgr.DeletePrinterNode(unCfgPrinter.PhysicalPrinter!.Value.DeviceInstanceId);
                }
            }
            Base.ConfigurationManagerApi.CfgMgr.ScanForHardwareChanges();

            var thisVersionPath = outPath;
            var fileName = System.IO.Path.GetFileName(thisVersionPath);
            foreach (var printerDriverInfo in PrinterDriverManager.GetPrinterDriverInfos().Where(x => x.InfPath?.EndsWith(fileName, StringComparison.OrdinalIgnoreCase) == true && !string.Equals(x.InfPath, thisVersionPath, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                if (printerDriverInfo.Name == null)
                    continue;

                SpoolerPrinterDriverPackage.Install(outPath, printerDriverInfo.Name, smartUpdate);
            }

            return true;
        }

        /// <summary>
        /// Checks if printer driver package is already installed on the system.
        /// </summary>
        /// <param name="driverInfPath">Printer driver INF file.</param>
        /// <param name="outPath">Returns path to installed printer driver or argument driverInfPath if driver is not installed.</param>
        /// <returns>Returns if printer driver package is already installed.</returns>
        public static bool Check(string driverInfPath, out string outPath)
        {           
            return SpoolerPrinterDriverPackage.Check(driverInfPath, out outPath);
        }

        public static bool DeleteByInfPath(string driverInfPath)
        {
            return SpoolerPrinterDriverPackage.Delete(driverInfPath);
        } 
    }
}
