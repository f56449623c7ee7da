/*
 * Exception base whose parameterless constructor is protected, so only subclasses can create an
 * instance without a message.
 */
using System;

namespace DYMO.Printer.Windows.Base.Usb;

public class DymoUsbPrinterException : Exception
{
    protected DymoUsbPrinterException () { }

    public DymoUsbPrinterException(string message) : base(message) { }

    public DymoUsbPrinterException(string message, Exception inner) : base(message, inner) { }
}
