/*
 * Plain settable struct carrying a device's USB vendor and product IDs, serial number and print
 * names.
 */
namespace DYMO.Printer.Windows.Base.Usb.DataObject;

public struct DeviceInfo
{
    public ushort VendorId { get; set; }
    public ushort ProductId { get; set; }
    public string SerialNumber { get; set; }
    public string PrintDevicePath { get; set; }
    public string PrintName { get; set; }
}
