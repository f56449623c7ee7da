/*
 * Value record describing an installed printer driver: its name, monitor, hardware id, provider,
 * print processor, environment, INF path and version. Equality compares all eight members, with
 * strings compared by ordinal ==. The hash combines the same eight members, so equal values always
 * hash alike and the struct works as a dictionary or set key.
 */
using System;

namespace DYMO.Printer.Windows.Base.Spooler;

public struct PrinterDriverInfo : IEquatable<PrinterDriverInfo>
{
    public string Name { get; set; }
    public string MonitorName { get; set; }
    public string HardwareId { get; set; }
    public string Provider { get; set; }
    public string PrintProcessor { get; set; }
    public string Environment { get; set; }
    public string InfPath { get; set; }
    public Version Version { get; set; }

    /// <summary>
    /// Empty is the default value, with every string and the Version null; it equals any other
    /// default instance.
    /// </summary>
    public static PrinterDriverInfo Empty => new();

    public bool Equals(PrinterDriverInfo other)
    {
        // Version is compared with the static object.Equals, which treats two nulls as equal and
        // otherwise calls Version.Equals.
        return Name == other.Name &&
               MonitorName == other.MonitorName &&
               HardwareId == other.HardwareId &&
               Provider == other.Provider &&
               PrintProcessor == other.PrintProcessor &&
               Environment == other.Environment &&
               InfPath == other.InfPath &&
               Equals(Version, other.Version);
    }

    public override bool Equals(object obj)
    {
        return obj is PrinterDriverInfo other && Equals(other);
    }

    public override int GetHashCode()
    {
        // unchecked lets the multiply-by-397 and xor chain wrap on overflow instead of throwing in
        // checked builds; each null member adds 0.
        unchecked
        {
            var hashCode = Name != null ? Name.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (MonitorName != null ? MonitorName.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (HardwareId != null ? HardwareId.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Provider != null ? Provider.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PrintProcessor != null ? PrintProcessor.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Environment != null ? Environment.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (InfPath != null ? InfPath.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Version != null ? Version.GetHashCode() : 0);
            return hashCode;
        }
    }
}
