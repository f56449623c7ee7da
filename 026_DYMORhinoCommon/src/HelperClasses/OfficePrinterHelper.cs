/*
 * Builds display descriptors for the system's installed printers, skipping any whose driver name
 * is a key in PrinterInfoDictionary. For each remaining printer, SetOfficePrinterDescriptor asks
 * the printing gateway whether it is connected and networked. It then picks an icon, a ready or
 * offline text, and a pending job count read from the printer's queue through System.Printing. It
 * also flags whether the printer is the system default.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO;
using System.Printing;
using System.Windows.Media.Imaging;
using DYMO.Common.PrinterSupport;
using DYMO.DLS.Runtime;
using DYMO.DLS.Runtime.PrinterSupport;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printers;
using DYMO.Rhino.Common.Resources.Localization;

namespace DYMO.Rhino.Common.HelperClasses
{
    public static class OfficePrinterHelper
    {
        #region Constants and Enums

        /// <summary>
        /// A combined flag value of Degraded, Unknown and PredFail.
        /// </summary>
        public const EOfficePrinterStatus eReadyStatus = EOfficePrinterStatus.Degraded | EOfficePrinterStatus.Unknown | EOfficePrinterStatus.PredFail;

        public const string imageFax = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/Fax.png";
        public const string imageNPrinter = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/NetworkPrinter.png";
        public const string imagePrinter = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/printer.png";

        #endregion

        #region Public Methods

        /*
         * Following set of functions are used to retrieve the list of office printers from device
         * It performs filtering of printers
         * 1. Filters out the DYMO printer
         * Following information is also retrieved for these printers
         * 1. Printer Status
         * 2. Printer Name
         * 3. Status of the job if any
         * 4. Set an appropriate printer image based on type of printer
         */

        public static ObservableCollection<IOfficePrinterDescriptor> GetOfficePrinters()
        {
            var officePrinters = new ObservableCollection<IOfficePrinterDescriptor>();
            foreach (var printer in ManagedPrintingSupportGateway.GetPrinters())
            {
                // Printers whose driver name is a dictionary key are left out of the list.
                if (!PrinterInfoDictionary.Instance.ContainsKey(printer.DriverName))
                {
                    officePrinters.Add(SetOfficePrinterDescriptor(printer));
                }
            }

            return officePrinters;
        }

        public static string FetchOfficePrinterStatus(string printerName)
        {
            return ManagedPrintingSupportGateway.IsPrinterConnected(printerName)
                ? PrintOptionsLoc.Ready
                : PrintOptionsLoc.Offline;
        }

        #endregion

        #region Private Methods

        private static string GetDisplayName(string serverName, string pName)
        {
            // Example: pName "\\srv\queue" with serverName "\\srv" gives "queue", the localized On
            // text, then "srv".
            return string.Format("{0} {1} {2}", pName.Replace(serverName + "\\", ""), PrintOptionsLoc.On, serverName.Replace("\\", ""));
        }

        private static BitmapImage CreateBitmapImage(string imagePath)
        {
            BitmapImage bitmapImage = new BitmapImage();
            // UriSource must be set between BeginInit and EndInit; EndInit starts loading the
            // image.
            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri(imagePath);
            bitmapImage.EndInit();

            return bitmapImage;
        }

        public static IOfficePrinterDescriptor SetOfficePrinterDescriptor(InstalledPrinter printer) 
        {
            bool isConnected = ManagedPrintingSupportGateway.IsPrinterConnected(printer.Name);
            bool isNetworked = ManagedPrintingSupportGateway.IsPrinterNetworked(printer.Name);
            string imageType = imagePrinter;
            string statusText = "";
            string imageName = PrintOptionsLoc.Offline;

            // A driver name containing the localized FAX text takes the fax icon even when the
            // printer is also networked.
            if (printer.DriverName.Contains(PrintOptionsLoc.FAX))
            {
                imageType = imageFax;
            }
            else if (isNetworked)
            {
                imageType = imageNPrinter;
            }

            // Offline with empty status text is the default; only a connected printer reads its
            // queue for a job count.
            if (isConnected)
            {
                imageName = PrintOptionsLoc.Ready;
                statusText = RetrieveJobStatus(printer, isNetworked);
            }

            bool isDefaultPrinter = false;
            // A new PrinterSettings starts on the system default printer, so matching its name
            // marks this printer as the default.
            PrinterSettings settings = new PrinterSettings();
            if (settings.PrinterName.Equals(printer.Name))
            {
                isDefaultPrinter = true;
            }
            IOfficePrinterDescriptor printerDescriptor = new OfficePrinterDescriptor(printer.Name, imageName, statusText, printer.Name, CreateBitmapImage(imageType), isDefaultPrinter);

            return printerDescriptor;
        }

        private static string RetrieveJobStatus(InstalledPrinter printer, bool isNetworked)
        {
            string statusMessage = "";
            PrintServer ps;
            string fileName = printer.Name;

            if (isNetworked)
            {
                // Example: "\\srv\queue" splits into "", "", "srv", "queue"; the queue name is
                // "queue" and the server path rejoins the rest as "\\srv".
                var pathList = new System.Collections.Generic.List<string>(printer.Name.Split('\\'));
                fileName = Path.GetFileName(printer.Name);
                var serverDir = pathList.GetRange(0, pathList.Count - 1);
                var serverPath = string.Join("\\", serverDir);
                // A name with no server part gives an empty path, so the local print server is
                // used.
                ps = string.IsNullOrEmpty(serverPath) ? new PrintServer() : new PrintServer(serverPath);
            }
            else
            {
                ps = new PrintServer();
            }

            // Both the server and the queue are disposed when the count has been read.
            using (ps)
            using (PrintQueue defaultPrinterQueue = new PrintQueue(ps, fileName))
            {
                if (defaultPrinterQueue.NumberOfJobs > 0)
                {
                    // The text is only set when jobs are waiting; with none, an empty string is
                    // returned.
                    statusMessage = " : " + defaultPrinterQueue.NumberOfJobs + " " + PrintOptionsLoc.DocumentsStatus;
                }
            }

            return statusMessage;
        }

        #endregion
    }
}
