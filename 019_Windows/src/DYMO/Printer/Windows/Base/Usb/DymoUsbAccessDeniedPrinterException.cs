/*
 * Subtype of DymoUsbPrinterException, created only without a message, through the protected base
 * constructor.
 */
namespace DYMO.Printer.Windows.Base.Usb;

public class DymoUsbAccessDeniedPrinterException : DymoUsbPrinterException
{
    public DymoUsbAccessDeniedPrinterException() { }
}
