/*
 * Turns a spooler printer name into a printer object by reading the printer's driver name and
 * matching substrings in it, ignoring case. NewDevice first sorts the driver into one of four
 * categories. It then either returns an XPS variant, when isXpsPrinter is set, or hands the name
 * to NewXtlDevice or NewLabelManagerDevice to pick a model class. At each step the first matching
 * test wins, so the order of the checks decides the result. A missing driver name, or one that no
 * test recognises, gives null.
 */
using DYMO.Printer.Windows.Base.Spooler;
using DYMO.Printing.Windows.Printers;
using System;

namespace DYMO.Printing.Windows
{
  //
  // Dymo printer factory
  //
  static class DymoPrinterFactory
  {
    //
    // Create new dymo printer device based on printer name and driver name
    //
    public static DymoPrinterBase NewDevice(string printerName, bool isXpsPrinter = false)
    {
      SpoolerPrinter spoolerPrinter = new SpoolerPrinter(printerName);
      string driverName = spoolerPrinter.GetPrinterDriverName();
      if (driverName == null || string.IsNullOrEmpty(driverName)) return null;

      // Taken before the category test because a driver name holding both "LabelWriter" and "DUO
      // Tape" is treated as a LabelManager. It then reaches LabelManager450DuoPrinter unless
      // "MobileLabeler", "Wireless" or "PnP" also match.
      bool isDuo = driverName.Contains("DUO Tape", StringComparison.OrdinalIgnoreCase);

      // Identify printer category from driver name
      PrinterCategory category;
      if (driverName.Contains("LabelWriter", StringComparison.OrdinalIgnoreCase))
        category = isDuo ? PrinterCategory.LabelManager : PrinterCategory.LabelWriter;
      else if (driverName.Contains("LabelManager", StringComparison.OrdinalIgnoreCase)
        || driverName.Contains("MobileLabeler", StringComparison.OrdinalIgnoreCase))
        category = PrinterCategory.LabelManager;
      else if (driverName.Contains("RHINO", StringComparison.OrdinalIgnoreCase))
        category = PrinterCategory.Rhino;
      else if (driverName.Contains("XTL", StringComparison.OrdinalIgnoreCase))
        category = PrinterCategory.Xtl;
      else return null;

      switch (category)
      {
        case PrinterCategory.LabelWriter:
          return isXpsPrinter ? new LabelWriterXps() : (DymoPrinterBase)new LabelWriterPrinter(printerName);
        case PrinterCategory.LabelManager:
          return isXpsPrinter ? new LabelManagerXps() : NewLabelManagerDevice(printerName, driverName);
        case PrinterCategory.Xtl:
          return isXpsPrinter ? (DymoPrinterBase)new XtlXps() : NewXtlDevice(printerName, driverName);
        case PrinterCategory.Rhino:
          return isXpsPrinter ? new XtlXps() : (DymoPrinterBase)new Rhino6000(printerName);
      }

      return null;
    }

    //
    // Choose xtl device
    //
    private static DymoPrinterBase NewXtlDevice(string printerName, string driverName)
    {
      // A name holding both "300" and "500" gets Xtl300Printer; a name with neither gives null,
      // which NewDevice returns as is.
      if (driverName.Contains("300", StringComparison.OrdinalIgnoreCase)) return new Xtl300Printer(printerName);
      if (driverName.Contains("500", StringComparison.OrdinalIgnoreCase)) return new Xtl500Printer(printerName);

      return null;
    }

    //
    // Choose labelmanager device
    //
    private static DymoPrinterBase NewLabelManagerDevice(string printerName, string driverName)
    {
      // Family words are tested before model numbers, so "PnP" wins over "450", and "Wireless" is
      // tested before "PnP".
      if (driverName.Contains("MobileLabeler", StringComparison.OrdinalIgnoreCase)) return new LabelManagerPrinter(printerName);
      if (driverName.Contains("Wireless", StringComparison.OrdinalIgnoreCase)) return new LabelManagerWirelessPnpPrinter(printerName);
      if (driverName.Contains("PnP", StringComparison.OrdinalIgnoreCase)) return new LabelManagerPnpPrinter(printerName);

      if (driverName.Contains("DUO Tape", StringComparison.OrdinalIgnoreCase)) return new LabelManager450DuoPrinter(printerName);
      if (driverName.Contains("500", StringComparison.OrdinalIgnoreCase)) return new LabelManager500TsPrinter(printerName);
      if (driverName.Contains("450", StringComparison.OrdinalIgnoreCase)) return new LabelManager450dPrinter(printerName);
      if (driverName.Contains("420", StringComparison.OrdinalIgnoreCase)) return new LabelManager420PPrinter(printerName);
      if (driverName.Contains("280", StringComparison.OrdinalIgnoreCase)) return new LabelManager280Printer(printerName);
      if (driverName.Contains("640", StringComparison.OrdinalIgnoreCase)) return new LabelManager640Printer(printerName);

      // Unlike NewXtlDevice, this never returns null: an unmatched LabelManager driver gets the
      // generic class.
      return new LabelManagerPrinter(printerName);
    }

    enum PrinterCategory { LabelWriter, LabelManager, Rhino, Xtl }
  }
}
