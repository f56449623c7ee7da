/*
 * Raises printer connect and disconnect events for USB printing device interfaces. Each interface
 * path reported by the base notifier is turned into a UsbPrinter through
 * PrinterCfgMgr.GetPrinterByInterface.
 */
using System.Runtime.Versioning;
using DYMO.Printer.Windows.Base.ConfigurationManagerApi;
using DYMO.Printer.Windows.Base.Usb.DataObject;
using Windows.Win32;

namespace DYMO.Printer.Windows.Base.Usb;

[SupportedOSPlatform("windows8.0")]
public class UsbDeviceInterfaceNotifier : CfgMgrDeviceInterfaceNotifier
{
    private EventHandler<UsbPrinter>? _printerConnected;

    /// <summary>
    /// The base event is hooked when the first handler is added and unhooked once the last one is
    /// removed, so no device-tree lookups run while nobody listens. PrinterDisconnected follows the
    /// same pattern.
    /// </summary>
    public event EventHandler<UsbPrinter>? PrinterConnected
    {
        add
        {
            if (_printerConnected is null)
            {
                DeviceInterfaceConnected += OnDeviceInterfaceConnected;
            }

            _printerConnected += value;
        }
        remove
        {
            _printerConnected -= value;
            if (_printerConnected is null)
            {
                DeviceInterfaceConnected -= OnDeviceInterfaceConnected;
            }
        }
    }

    private EventHandler<UsbPrinter>? _printerDisconnected;

    public event EventHandler<UsbPrinter>? PrinterDisconnected
    {
        add
        {
            if (_printerDisconnected is null)
            {
                DeviceInterfaceDisconnected += OnDeviceInterfaceDisconnected;
            }

            _printerDisconnected += value;
        }
        remove
        {
            _printerDisconnected -= value;
            if (_printerDisconnected is null)
            {
                DeviceInterfaceDisconnected -= OnDeviceInterfaceDisconnected;
            }
        }
    }

    /// <summary>
    /// Registers the base notifier for the USB printing device interface class.
    /// </summary>
    public UsbDeviceInterfaceNotifier()
        : base(PInvoke.GUID_DEVINTERFACE_USBPRINT)
    {
    }

    /// <summary>
    /// Both handlers run the full device-tree lookup on every event before invoking the subscribers
    /// with this notifier as sender.
    /// </summary>
    private void OnDeviceInterfaceConnected(object? sender, string e) =>
        _printerConnected?.Invoke(this, PrinterCfgMgr.GetPrinterByInterface(e));

    private void OnDeviceInterfaceDisconnected(object? sender, string e) =>
        _printerDisconnected?.Invoke(this, PrinterCfgMgr.GetPrinterByInterface(e));
}
