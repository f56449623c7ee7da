/*
 * Value record for an installed printer queue: its name, driver name, driver INF and driver
 * version, all held as strings. Equality and the 397-based hash cover the same four members, and
 * Empty is the all-null default.
 */
namespace DYMO.Printer.Windows.Base.Spooler;

public struct PrinterInfo : System.IEquatable<PrinterInfo>
{
    public string Name { get; set; }
    public string DriverName { get; set; }
    public string DriverInf { get; set; }
    public string DriverVersion { get; set; }

    public static PrinterInfo Empty => new();

    public bool Equals(PrinterInfo other)
    {
        return Name == other.Name &&
               DriverName == other.DriverName &&
               DriverInf == other.DriverInf &&
               DriverVersion == other.DriverVersion;
    }

    public override bool Equals(object? obj)
    {
        return obj is PrinterInfo other && Equals(other);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // A null member contributes 0, so a default instance hashes to 0.
            var hashCode = Name != null ? Name.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (DriverName != null ? DriverName.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DriverInf != null ? DriverInf.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DriverVersion != null ? DriverVersion.GetHashCode() : 0);
            return hashCode;
        }
    }
}
