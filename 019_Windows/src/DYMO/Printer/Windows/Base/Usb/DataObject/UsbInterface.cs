/*
 * Holds the instance path of one USB interface.
 */
using System.Diagnostics;

namespace DYMO.Printer.Windows.Base.Usb.DataObject;

[DebuggerDisplay("[{DeviceInstancePath}")]
public struct UsbInterface
{
    public string DeviceInstancePath { get; set; }
}
