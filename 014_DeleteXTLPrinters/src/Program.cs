/*
 * Finds installed printers through WMI by driver name and deletes every match.
 */
using System.Management;

namespace DeleteXTLPrinters
{
	class Program
	{
		public static void Main(string[] args)
		{
			// LIKE with a trailing % matches any driver name that starts with the prefix.
			var querrytext = string.Format("SELECT * from Win32_Printer WHERE DriverName LIKE '{0}%'", "DYMO XTL");
			var query = new ManagementObjectSearcher(querrytext);

			var printers = query.Get();

			foreach (ManagementObject printer in printers)
			{
				printer.Delete();
			}
		}
	}
}
