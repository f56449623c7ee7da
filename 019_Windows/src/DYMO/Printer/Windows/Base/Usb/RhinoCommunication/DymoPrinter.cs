/*
 * Value type identifying a printer by four string fields, with value equality over all four.
 */
namespace DYMO.Printer.Windows.Base.Usb.RhinoCommunication
{
    public struct DymoPrinter : IEquatable<DymoPrinter>
    {
        public string Name;
        public string SerialNumber;
        public string SymbolicLink;
        public string InstanceName;

        public static DymoPrinter Empty => default;

        /// <summary>
        /// Uses string ==, so the comparison is ordinal and two null fields count as equal.
        /// </summary>
        public readonly bool Equals(DymoPrinter other) => Name == other.Name && SerialNumber == other.SerialNumber && SymbolicLink == other.SymbolicLink && InstanceName == other.InstanceName;

        public override readonly bool Equals(object? obj) => obj is DymoPrinter printer && Equals(printer);

        /// <summary>
        /// Combines the four hashes with the multiply-by-397 and XOR pattern, and a null field
        /// contributes 0. Empty, whose fields are all null, hashes to 0.
        /// </summary>
        public override readonly int GetHashCode() => ((((Name?.GetHashCode() ?? 0) * 397) ^ (SerialNumber?.GetHashCode() ?? 0)) * 397 ^ (SymbolicLink?.GetHashCode() ?? 0)) * 397 ^ (InstanceName?.GetHashCode() ?? 0);

        public static bool operator ==(DymoPrinter left, DymoPrinter right) => left.Equals(right);

        public static bool operator !=(DymoPrinter left, DymoPrinter right) => !(left == right);
    }
}
