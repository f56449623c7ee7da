/*
 * Holds a printer's name and its driver name as a mutable pair, both set at construction.
 */
namespace DYMO.Printer.Windows.Base.Spooler.Monitoring;

public class InstalledPrinter
{
    public InstalledPrinter(string name, string driverName)
    {
        Name = name;
        DriverName = driverName;
    }

    public string Name { get; set; }
    public string DriverName { get; set; }
}
