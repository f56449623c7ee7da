/*
 * Pairs a print-queue devnode handle with its instance path and display name; the debugger
 * displays the handle and path.
 */
using System.Diagnostics;

namespace DYMO.Printer.Windows.Base.Usb.DataObject;

[DebuggerDisplay("[{DeviceInstanceId}] {DeviceInstancePath}")]
public struct PrinterQueue
{
    public uint DeviceInstanceId { get; set; }
    public string DeviceInstancePath { get; set; }
    public string Name { get; set; }
}
