/*
 * Resolves USB printers through the Windows Configuration Manager device tree by linking devnodes
 * of related setup classes. These are a USB device, its printer-class child, that printer's
 * print-queue child and the USB device's interface path. Lookups go both ways: from an interface
 * path down to the printer and queue, or from enumerated printer devnodes up to their USB parent.
 * Enumerations are lazy LINQ chains that call into CfgMgr only as they are iterated. Other helpers
 * read driver properties of a devnode and remove a printer devnode.
 */
using System.Runtime.Versioning;
using DYMO.Printer.Windows.Base.ConfigurationManagerApi;
using DYMO.Printer.Windows.Base.Usb.DataObject;
using Windows.Win32;

namespace DYMO.Printer.Windows.Base.Usb;

[SupportedOSPlatform("windows6.0.6000")]
public static class PrinterCfgMgr
{
    /// <summary>
    /// Setup class searched for devnodes whose path starts with USBPRINT\, which are matched to USB
    /// devices that have no printer-class child.
    /// </summary>
    private static readonly Guid GUID_DEVCLASS_SOFTWAREDEVICE = new Guid(0x62F9C741u, 0xB25A, 0x46CE, 0xB5, 0x4C, 0x9B, 0xCC, 0xCE, 0x08, 0xB6, 0xF2);

    /// <summary>
    /// Each wrapper lists device instance paths of one setup class and passes connectedOnly through
    /// unchanged.
    /// </summary>
    public static IEnumerable<string> EnumerateUsbDevices(bool connectedOnly = true) => CfgMgr.EnumerateDevicesByDevClass(PInvoke.GUID_DEVCLASS_USB, connectedOnly);
    public static IEnumerable<string> EnumeratePrinterDevices(bool connectedOnly = true) => CfgMgr.EnumerateDevicesByDevClass(PInvoke.GUID_DEVCLASS_PRINTER, connectedOnly);
    public static IEnumerable<string> EnumeratePrinterQueues(bool connectedOnly = true) => CfgMgr.EnumerateDevicesByDevClass(PInvoke.GUID_DEVCLASS_PRINTQUEUE, connectedOnly);

    /// <summary>
    /// Builds a UsbPrinter from a device interface path. The interface's instance ID property gives
    /// the USB devnode. The printer devnode is then found by scanning printer-class devices, with
    /// connectedOnly false, for one whose parent is that USB devnode. A missing property or no
    /// matching printer leaves the corresponding path empty. The queue is looked up by the scanning
    /// branch of GetPrinterQueue.
    /// </summary>
    public static UsbPrinter GetPrinterByInterface(string usbInterface)
    {
        var usbDeviceInstancePath =
            CfgMgr.GetDeviceInterfaceStringProperty(PInvoke.DEVPKEY_Device_InstanceId, usbInterface) ?? string.Empty;

        var usbDeviceInstanceId = CfgMgr.GetDevInstId(usbDeviceInstancePath);

        var printerDeviceInstancePath =
            CfgMgr.EnumerateDevicesByDevClass(PInvoke.GUID_DEVCLASS_PRINTER, false).FirstOrDefault(x =>
                CfgMgr.GetParentInstanceId(CfgMgr.GetDevInstId(x)) == usbDeviceInstanceId) ?? string.Empty;
        var printerDeviceInstanceId = CfgMgr.GetDevInstId(printerDeviceInstancePath);

        var physicalPrinter = new PhysicalPrinter
        {
            DeviceInstanceId = printerDeviceInstanceId,
            DeviceInstancePath = printerDeviceInstancePath
        };

        return new UsbPrinter
        {
            PhysicalPrinter = physicalPrinter,
            UsbDevice = new UsbDevice
            {
                DeviceInstancePath = usbDeviceInstancePath,
                DeviceInstanceId = usbDeviceInstanceId
            },
            PrinterQueue = GetPrinterQueue(printerDeviceInstanceId, false),
            UsbInterface = new UsbInterface
            {
                DeviceInstancePath = usbInterface
            }
        };
    }

    /// <summary>
    /// Starts from printer-class devnodes and walks up. The parent becomes UsbDevice only if it is
    /// in the USB class. The queue is the printer's child or a scanned match, and the interface is
    /// the first one of the USB device. Nothing runs until the result is iterated, and each
    /// iteration repeats every CfgMgr call.
    /// </summary>
    public static IEnumerable<UsbPrinter> EnumeratePrinters(bool connectedOnly = true) =>
        EnumeratePrinterDevices(connectedOnly).Select(x => new PhysicalPrinter
        {
            DeviceInstancePath = x,
            DeviceInstanceId = CfgMgr.GetDevInstId(x)
        }).Select(x =>
        {
            var usbDevice = GetUsbDevice(x);
            return new UsbPrinter
            {
                PhysicalPrinter = x,
                UsbDevice = usbDevice,
                PrinterQueue = GetPrinterQueue(x.DeviceInstanceId, connectedOnly),
                UsbInterface = GetUsbInterface(usbDevice, connectedOnly),
            };
        });

    public static IEnumerable<UsbPrinter> EnumerateDymoPrinters(bool connectedOnly = true)
    {
        // Formats to "VID_0922", because x4 pads to four hex digits. Contains is an ordinal,
        // case-sensitive match against the USB instance path, and printers without a USB parent
        // are dropped first.
        var filter = $"VID_{(ushort)0x0922:x4}";
        return EnumeratePrinters(connectedOnly)
            .Where(x => x.UsbDevice != null && x.UsbDevice.Value.DeviceInstancePath.Contains(filter));
    }

    /// <summary>
    /// Finds USB devices that pass the same vendor filter and are bound to the usbprint service but
    /// have no printer-class child devnode. Both lookup dictionaries are built at once when the
    /// method is called, keyed by parent devnode, so two devnodes sharing one parent make
    /// ToDictionary throw. The USB scan itself stays lazy.
    /// </summary>
    public static IEnumerable<UsbPrinter> EnumerateDymoPrintersWithoutDrivers()
    {
        var physicalPrinters =
            EnumeratePrinterDevices(false)
            .Select(x => new PhysicalPrinter
            {
                DeviceInstancePath = x,
                DeviceInstanceId = CfgMgr.GetDevInstId(x)
            })
            .ToDictionary(x => CfgMgr.GetParentInstanceId(x.DeviceInstanceId));

        // Software-class devnodes whose path begins with USBPRINT\ (case-insensitive), keyed by
        // their parent USB devnode.
        var softwareDevices =
        CfgMgr
            .EnumerateDevicesByDevClass(GUID_DEVCLASS_SOFTWAREDEVICE, false)
            .Where(x => x.StartsWith("USBPRINT\\", StringComparison.OrdinalIgnoreCase))
            .Select(x => new PhysicalPrinter
            {
                DeviceInstancePath = x,
                DeviceInstanceId = CfgMgr.GetDevInstId(x)
            })
            .ToDictionary(x => CfgMgr.GetParentInstanceId(x.DeviceInstanceId));

        var filter = $"VID_{(ushort)0x0922:x4}";

        return CfgMgr.EnumerateDevicesByDevClass(PInvoke.GUID_DEVCLASS_USB, false)
            .Where(x => x.Contains(filter))
            .Select(x => new UsbDevice
            {
                DeviceInstancePath = x,
                DeviceInstanceId = CfgMgr.GetDevInstId(x)
            })
            .Where(x => string.Equals(GetService(x.DeviceInstanceId), "usbprint", StringComparison.OrdinalIgnoreCase))
            .Select(x =>
            {
                return new UsbPrinter
                {
                    UsbDevice = x,
                    PhysicalPrinter= physicalPrinters.TryGetValue(x.DeviceInstanceId, out var physicalPrinter) ? physicalPrinter : null
                };
            })
            .Where(x => !x.PhysicalPrinter.HasValue)
            .Select(x =>
            {
                // A USBPRINT software child is attached as PhysicalPrinter when one exists for the
                // device; otherwise PhysicalPrinter stays null.
                if (x.UsbDevice is { } device && softwareDevices.TryGetValue(device.DeviceInstanceId, out var softwareDevice))
                {
                    x.PhysicalPrinter = softwareDevice;
                }
                return x;
            });
    }

    /// <summary>
    /// Walks one level up from the printer devnode and accepts the parent only if its class GUID
    /// equals the USB setup class. A missing class GUID or any other class yields null.
    /// </summary>
    private static UsbDevice? GetUsbDevice(PhysicalPrinter physicalPrinter)
    {
        var usbHubDeviceInstanceId = CfgMgr.GetParentInstanceId(physicalPrinter.DeviceInstanceId);
        var usbDeviceInstancePath = CfgMgr.GetDeviceInstancePath(usbHubDeviceInstanceId);
        var classGuid = CfgMgr.GetDeviceNodeGuidProperty(PInvoke.DEVPKEY_Device_ClassGuid, usbHubDeviceInstanceId);
        
        if (classGuid == null)
        {
            return null;
        }
        
        return classGuid != PInvoke.GUID_DEVCLASS_USB
            ? null
            : new UsbDevice
            {
                DeviceInstanceId = usbHubDeviceInstanceId, DeviceInstancePath = usbDeviceInstancePath
            };
    }

    /// <summary>
    /// With connectedOnly true, the queue is the child devnode that CfgMgr reports for the printer.
    /// Otherwise every print-queue devnode is scanned for one whose parent is the printer,
    /// returning null if none is found. Either way the result is accepted only when its class GUID
    /// is the print-queue class, and a missing name becomes an empty string.
    /// </summary>
    private static PrinterQueue? GetPrinterQueue(uint logicalPrinterDeviceInstanceId, bool connectedOnly = true)
    {
        uint deviceInstanceId;
        string deviceInstancePath;
        if (connectedOnly)
        {
            deviceInstanceId = CfgMgr.GetChildInstanceId(logicalPrinterDeviceInstanceId);
            deviceInstancePath = CfgMgr.GetDeviceInstancePath(deviceInstanceId);
        }
        else
        {
            var printQueueDeviceInstancePath = CfgMgr
            .EnumerateDevicesByDevClass(PInvoke.GUID_DEVCLASS_PRINTQUEUE, connectedOnly)
            .FirstOrDefault(x => CfgMgr.GetParentInstanceId(CfgMgr.GetDevInstId(x)) == logicalPrinterDeviceInstanceId);

            if (printQueueDeviceInstancePath == null)
            {
                return null;
            }
            
            deviceInstancePath = printQueueDeviceInstancePath;
            deviceInstanceId = CfgMgr.GetDevInstId(deviceInstancePath);
        }

        var classGuid = CfgMgr.GetDeviceNodeGuidProperty(PInvoke.DEVPKEY_Device_ClassGuid, deviceInstanceId);
        var name = CfgMgr.GetDeviceNodeStringProperty(PInvoke.DEVPKEY_NAME, deviceInstanceId);

        return classGuid != PInvoke.GUID_DEVCLASS_PRINTQUEUE
            ? null
            : new PrinterQueue
            {
                DeviceInstanceId = deviceInstanceId, DeviceInstancePath = deviceInstancePath, Name = name ?? string.Empty
            };
    }

    /// <summary>
    /// Returns the first interface path CfgMgr lists for the USB device's instance path, or null
    /// when there is no device or no interface.
    /// </summary>
    private static UsbInterface? GetUsbInterface(UsbDevice? usbDevice, bool connectedOnly = true)
    {
        if (!usbDevice.HasValue)
        {
            return null;
        }

        var deviceInterfacePath = CfgMgr.EnumerateDeviceInterfaces(usbDevice.Value.DeviceInstancePath, connectedOnly).FirstOrDefault();
        if (deviceInterfacePath == null)
        {
            return null;
        }

        return new UsbInterface
        {
            DeviceInstancePath = deviceInterfacePath
        };
    }
    
    /// <summary>
    /// Each getter reads one string property of a devnode and returns whatever CfgMgr yields,
    /// possibly null.
    /// </summary>
    public static string? GetDriverName(uint deviceInstanceId) => CfgMgr.GetDeviceNodeStringProperty(PInvoke.DEVPKEY_Device_DriverDesc, deviceInstanceId);

    public static string? GetDriverVersion(uint deviceInstanceId) => CfgMgr.GetDeviceNodeStringProperty(PInvoke.DEVPKEY_Device_DriverVersion, deviceInstanceId);

    public static string? GetDriverInfPath(uint deviceInstanceId) => CfgMgr.GetDeviceNodeStringProperty(PInvoke.DEVPKEY_Device_DriverInfPath, deviceInstanceId);

    public static string? GetService(uint deviceInstanceId) => CfgMgr.GetDeviceNodeStringProperty(PInvoke.DEVPKEY_Device_Service, deviceInstanceId);

    /// <summary>
    /// When the node's status can be read, its subtree is removed first, and a failed removal
    /// returns false without uninstalling. Otherwise the uninstall runs directly and its result is
    /// returned.
    /// </summary>
    public static bool DeletePrinterNode(uint deviceInstanceId)
    {
        if (CfgMgr.GetDeviceNodeStatus(deviceInstanceId, out _, out _))
        {
            if (!CfgMgr.RemoveDeviceSubTree(deviceInstanceId))
            {
                return false;
            }
        }

        return CfgMgr.UninstallDeviceNode(deviceInstanceId);
    }
}
