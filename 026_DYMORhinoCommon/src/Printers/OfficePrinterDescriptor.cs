/*
 * Describes an office printer as a selection-list entry. It is built either by copying another
 * office descriptor, which keeps its wrapped printer, or from plain values, which leave Printer
 * unset so the displayed values rely on the overrides. Its icon comes from a fixed resource, and
 * its first header line can be refreshed from a status lookup.
 */
using DYMO.Rhino.Common.Interfaces;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino.Common.Printers
{
    /// <summary>
    /// Defines the class used to describe office printers (local or networked).
    /// </summary>
    /// <remarks>
    /// These are printers found by Windows. Windows does not show printers that 
    /// are not connected or on. This is not an internal printer.
    /// </remarks>
    public class OfficePrinterDescriptor : BasePrinterDescriptor, IOfficePrinterDescriptor
    {
        const string OFFICEPRINTER_ICON = "/Resources/Images/printer.ico";

        public OfficePrinterDescriptor(IOfficePrinterDescriptor printer)
        {
            // Initialize runs before the other assignments so the wrapped printer is in place for
            // any fallback getter.
            base.Initialize(printer.Printer);
            PrinterName = printer.PrinterName;
            PrinterHeaderFirstLine = printer.PrinterHeaderFirstLine;
            Model = printer.Model;
            PrinterImage = printer.PrinterImage;
            IsDefault = printer.IsDefault;
            PrinterHeaderSecondLine = printer.PrinterHeaderSecondLine;
        }
        
        /// <summary>
        /// Printer stays null here. If an override below is empty, reading that property
        /// dereferences Printer, except IsInstalled and IsConnected, which check for null.
        /// </summary>
        public OfficePrinterDescriptor(string printerName, string status, string statusDESC, string displayName,
            BitmapImage printerImage, bool isDefault)
        {
            PrinterName = printerName;
            PrinterHeaderFirstLine = status;
            Model = displayName;
            PrinterImage = printerImage;
            IsDefault = isDefault;
            PrinterHeaderSecondLine = statusDESC;
        }
                
        public override BitmapImage PrinterIcon
        {
            get
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = GetUriSource(OFFICEPRINTER_ICON);
                bitmap.EndInit();
                return bitmap;
            }
        }
       
        public override int PrinterIndex => 3;
        
        public void UpdateOfficePrinterStatus()
        {
            // The fetched status replaces the first header override. No PropertyChanged is raised,
            // and an empty result makes the getter fall back to the printer name.
            var status = "";
            status = HelperClasses.OfficePrinterHelper.FetchOfficePrinterStatus(PrinterName);
            PrinterHeaderFirstLine = status;
        }

    }
}
