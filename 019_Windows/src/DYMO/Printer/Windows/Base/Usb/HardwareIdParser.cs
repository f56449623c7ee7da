/*
 * Splits a USB device path into hexadecimal vendor and product ids and the serial text after its
 * last backslash, and reports success as a boolean.
 */
using System;
using System.Globalization;

namespace DYMO.Printer.Windows.Base.Usb;

public static class HardwareIdParser
{
    public static bool ExtractVidAndPidFromHardwareId(string? hardwareId, out ushort vid, out ushort pid, out string serial)
    {
        vid = 0;
        pid = 0;
        serial = string.Empty;

        if (string.IsNullOrEmpty(hardwareId))
            return false;

        var vidStartIndex = hardwareId.IndexOf("VID_", StringComparison.OrdinalIgnoreCase);
        var pidStartIndex = hardwareId.IndexOf("PID_", StringComparison.OrdinalIgnoreCase);
        var serialStartIndex = hardwareId.LastIndexOf('\\') + 1;

        if (vidStartIndex < 0 || pidStartIndex < 0 || serialStartIndex < 1 || serialStartIndex >= hardwareId.Length)
            return false;

        serial = hardwareId[serialStartIndex..];

        // Exactly four characters after each marker are parsed as hex: USB\VID_1234&PID_ABCD\SN01
        // gives 0x1234, 0xABCD and serial SN01; fewer than four remaining characters make AsSpan
        // throw.
        return ushort.TryParse(hardwareId.AsSpan(vidStartIndex + 4, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out vid) &&
               ushort.TryParse(hardwareId.AsSpan(pidStartIndex + 4, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pid);
    }
}
