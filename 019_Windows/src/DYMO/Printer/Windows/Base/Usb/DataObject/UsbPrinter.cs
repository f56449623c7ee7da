/*
 * Groups a printer queue, physical printer, USB interface and USB device; each part is nullable
 * and may stay unset.
 */
namespace DYMO.Printer.Windows.Base.Usb.DataObject;

public struct UsbPrinter
{
    public PrinterQueue? PrinterQueue { get; set; }
    public PhysicalPrinter? PhysicalPrinter { get; set; }
    public UsbInterface? UsbInterface { get; set; }
    public UsbDevice? UsbDevice { get; set; }
}
