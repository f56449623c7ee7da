/*
 * Wraps one spooler port identified by name. Quick classification comes from the name prefix
 * alone. Port type, monitor and description come from a PORT_INFO_2W that is looked up on first
 * use by enumerating all ports and matching the name. Calls that reach the spooler turn
 * Win32Exception into null or false instead of throwing.
 */
using DYMO.Printer.Windows.Base.SpoolerApi;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Windows.Win32.Graphics.Printing;

namespace DYMO.Printer.Windows.Base.Spooler;

[DebuggerDisplay("{Name}")]
public class SpoolerPort
{
    private readonly string _portName;

    // Used for getting the port type.
    private readonly Lazy<PORT_INFO_2W> _additionalInfo;

    public SpoolerPort(string portName)
    {
        _portName = portName;
        // The port enumeration is deferred until GetPortType, GetMonitorName or GetDescription
        // needs it, and its result is reused on later calls.
        _additionalInfo = new Lazy<PORT_INFO_2W>(GetPortInfo);
    }

    public string Name => _portName;

    public bool? IsUsed()
    {
        try
        {
            return SpoolerHelper.IsPortUsed(_portName);
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Prefix tests use string.StartsWith, which is case- and culture-sensitive: "USB001" counts as
    /// USB, but "usb001" does not.
    /// </summary>
    public bool IsUsb => _portName.StartsWith("USB");
    public bool IsLpt => _portName.StartsWith("LPT");
    public bool IsCom => _portName.StartsWith("COM");
    public bool IsTcp => _portName.StartsWith("IP_");
    public bool IsWsd => _portName.StartsWith("WSD");
    /// <summary>
    /// The literal is two backslashes, so any name beginning like a network path counts as remote.
    /// </summary>
    public bool IsRemote => _portName.StartsWith("\\\\");

    public PortType GetPortType()
    {
        return (PortType)_additionalInfo.Value.fPortType;
    }

    public string GetMonitorName()
    {
        return _additionalInfo.Value.pMonitorName.ToString();
    }

    public string GetDescription()
    {
        return _additionalInfo.Value.pDescription.ToString();
    }

    private PORT_INFO_2W GetPortInfo()
    {
        // If no port has this exact name, FirstOrDefault yields a zeroed PORT_INFO_2W, and
        // fPortType then reads as 0.
        return SpoolerHelper.EnumeratePorts().FirstOrDefault(x =>
        {
            return x.pPortName.ToString() == _portName;
        });
    }

    public bool Delete()
    {
        try
        {
            SpoolerHelper.DeletePort(_portName);
            return true;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }
}
