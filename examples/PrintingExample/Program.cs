// Lists the installed printers, picks one (the name given as the first argument, or else the
// first label printer by its driver name) and prints one label drawn into a bitmap.
// The library drives the Windows spooler and GDI; elsewhere the first spooler call fails to load
// winspool.drv and the program says so.
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using DYMO.Printer.Windows.Base;
using DYMO.Printing.Windows;

internal static class Program
{
    // A minimal job ticket; the driver fills in everything it does not name.
    private const string PrintTicketXml =
        "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
        "<psf:PrintTicket xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\" " +
        "xmlns:psk=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords\" version=\"1\">" +
        "<psf:Feature name=\"psk:PageOrientation\"><psf:Option name=\"psk:Landscape\"/></psf:Feature>" +
        "</psf:PrintTicket>";

    private static readonly string[] LabelDriverNames = { "LabelWriter", "LabelManager", "MobileLabeler", "XTL", "RHINO" };

    private static int Main(string[] args)
    {
        try
        {
            var printers = PrinterManager.GetInstalledPrinters().ToList();
            foreach (var installed in printers)
                Console.WriteLine($"{installed.Name}  ({installed.DriverName})");

            var printer = args.Length > 0
                ? printers.FirstOrDefault(p => p.Name == args[0])
                : printers.FirstOrDefault(p => LabelDriverNames.Any(n => p.DriverName.Contains(n, StringComparison.OrdinalIgnoreCase)));
            if (printer is null)
            {
                Console.Error.WriteLine(args.Length > 0 ? $"No printer named '{args[0]}'." : "No label printer installed.");
                return 2;
            }

            using var bitmap = new Bitmap(400, 120);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 28))
            {
                graphics.Clear(Color.White);
                graphics.DrawString("Hello, label", font, Brushes.Black, 10, 35);
            }

            var hBitmap = bitmap.GetHbitmap();
            try
            {
                using var printing = new DymoPrinting();
                if (!printing.AddLabelToPrintJob(printer.Name, hBitmap, PrintTicketXml, 0, 0))
                {
                    Console.Error.WriteLine($"{printer.Name} did not take the label.");
                    return 3;
                }

                printing.EndPrintJob();
            }
            finally
            {
                DeleteObject(hBitmap);
            }

            Console.WriteLine($"Printed one label on {printer.Name}.");
            return 0;
        }
        catch (Exception e) when (e is DllNotFoundException or EntryPointNotFoundException)
        {
            Console.Error.WriteLine($"Windows printing is not available on this system: {e.Message.Split('\n')[0]}");
            return 1;
        }
    }

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(nint hObject);
}
