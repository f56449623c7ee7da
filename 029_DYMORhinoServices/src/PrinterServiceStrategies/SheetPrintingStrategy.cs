/*
 * Prints sheet labels on a Windows printer through WPF's XPS path, and shows the printer driver's
 * document settings dialog on request. The constructor subscribes to
 * DisplayPrinterPropertiesEvent. Both that handler and Print set SelectedPrinter, whose setter
 * rebuilds the PrintQueue and its PrintServer whenever the name changes and resets the user ticket
 * to one-sided Letter. The dialog edits the queue's UserPrintTicket, which Print uses for every
 * sheet, so settings chosen there carry into later prints on the same printer. Sheets come from
 * the shared SheetLabelMediator collection and are written in one collator batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Printing.Interop;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents.Serialization;
using System.Windows.Interop;
using System.Windows.Xps;
using DYMO.Common;
using DYMO.CrossPlatform.Common.Extensions;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.Controls.SheetLabelViewerControl;
using DYMO.WPFCommon.Exceptions;

namespace DYMO.Rhino.Services.PrinterServiceStrategies
{
    [DYMOExport(typeof(IPrintingStrategy))]
    public class SheetPrintingStrategy : IPrintingStrategy
    {
        #region Local variables

        /// <summary>
        /// Services are resolved lazily through the service locator; the constructor uses the event
        /// service, so that one is created at construction.
        /// </summary>
        private readonly Lazy<global::DYMO.CrossPlatform.Services.Interfaces.IDYMOEventService> _eventAggregator =
            ServiceLocator.Instance.CreateServiceFromInterface<global::DYMO.CrossPlatform.Services.Interfaces.IDYMOEventService>();

        private readonly Lazy<IDataService> _dataService =
            ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();

        private readonly Lazy<IDYMOLogging> _logger =
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();

        private object _displayPrinterPropertiesEventTicket;

        private string _selectedPrinter;

        private PrintServer _printServer;

        /// <summary>
        /// These are the Win32 DocumentProperties mode flags. The IN/OUT names share bits with the
        /// older names: DM_IN_BUFFER equals DM_MODIFY, DM_IN_PROMPT equals DM_PROMPT, and
        /// DM_OUT_BUFFER equals DM_COPY.
        /// </summary>
        public const uint DM_SIZEOF = 0;
        public const uint DM_UPDATE = 1;
        public const uint DM_COPY = 2;
        public const uint DM_PROMPT = 4;
        public const uint DM_MODIFY = 8;
        public const uint DM_IN_BUFFER = 8;
        public const uint DM_IN_PROMPT = 4;
        public const uint DM_OUT_BUFFER = 2;
        public const uint DM_OUT_DEFAULT = 1;

        #endregion

        #region Class implementation

        public SheetPrintingStrategy()
        {
            DisplayPrinterPropertiesEvent = EventAggregator.GetEvent<DisplayPrinterPropertiesEvent>();
            _displayPrinterPropertiesEventTicket =
                DisplayPrinterPropertiesEvent.Subscribe(HandleDisplayingPrinterProperties);
        }

        private IDYMOLogging Logger
        {
            get { return _logger.Value; }
        }

        private IDataService DataService
        {
            get { return _dataService.Value; }
        }

        private global::DYMO.CrossPlatform.Services.Interfaces.IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private DisplayPrinterPropertiesEvent DisplayPrinterPropertiesEvent { get; }

        [DllImport("WinSpool.drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        private static extern int DocumentProperties(IntPtr hWnd, IntPtr hPrinter,
            [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput,
            uint fMode);


        /// <summary>
        /// Converts the queue's user ticket to a DEVMODE and lets the driver dialog, owned by the
        /// active window, edit it in place. The result is converted back into the user ticket.
        /// </summary>
        private void HandleDisplayingPrinterProperties(string printerName)
        {
            SelectedPrinter = printerName;
            var win = Application.Current.Windows
                .Cast<Window>()
                .FirstOrDefault(win => win.IsActive);
            var ptc = new PrintTicketConverter(PrintQueue.FullName, PrintQueue.ClientPrintSchemaVersion);
            var hwnd = new WindowInteropHelper(win).Handle;
            var devMode = ptc.ConvertPrintTicketToDevMode(PrintTicket, BaseDevModeType.UserDefault);
            // Pinned so the byte array keeps one address while native code reads and writes
            // through the pointer.
            var gch = GCHandle.Alloc(devMode, GCHandleType.Pinned);
            var pDevMode = gch.AddrOfPinnedObject();
            // The mode is 8 | 4 | 2 = 14: take the input DEVMODE, prompt the user, and write the
            // result to the output buffer, which here is the same pinned array.
            DocumentProperties(hwnd, IntPtr.Zero, PrintQueue.FullName, pDevMode, pDevMode,
                DM_IN_BUFFER | DM_IN_PROMPT | DM_OUT_BUFFER);
            PrintQueue.UserPrintTicket = ptc.ConvertDevModeToPrintTicket(devMode);
            gch.Free();
        }

        #endregion

        #region properties

        public string SelectedPrinter
        {
            get => _selectedPrinter;
            set
            {
                // The queue is rebuilt only on the first assignment or when the name differs by
                // ordinal, case-sensitive comparison. Repeat prints to the same printer therefore
                // keep the ticket edited in the dialog.
                if (_selectedPrinter == null || !_selectedPrinter.Equals(value))
                {
                    _selectedPrinter = value;
                    InitializePrintQueue();
                }
            }
        }

        /// <summary>
        /// Each access creates a new XpsDocumentWriter and collator, so callers read it once into a
        /// local for a whole batch. The user ticket serves as both the document-sequence ticket and
        /// the document ticket.
        /// </summary>
        private SerializerWriterCollator Collator => DocumentWriter.CreateVisualsCollator(PrintTicket, PrintTicket);

        private XpsDocumentWriter DocumentWriter => PrintQueue.CreateXpsDocumentWriter(PrintQueue);

        protected PrintQueue PrintQueue { get; set; }

        protected PrintTicket PrintTicket => PrintQueue.UserPrintTicket;

        private SheetVisualCollection SheetCollection => SheetLabelMediator.Instance.SheetVisualCollection;

        private DataTable CurrentDataTable => DataService.CurrentDataTable;

        public EPrintingStrategyMethod StrategyType => EPrintingStrategyMethod.Sheet;

        #endregion

        #region IPrintingStrategy methods

        public void Print(IPrintingOptions printOptions)
        {
            SelectedPrinter = printOptions.SelectedOfficePrinter.PrinterName;
            var allPrinted = false;
            try
            {
                // A range other than All, with ShowLabelPrintRange set, prints every sheet and
                // then restores the mediator's DataTable. Other non-All ranges print only
                // PageNumberList, and All prints every sheet without the restore. Only
                // XpsException and PrintingCanceledException are logged and swallowed.
                if (printOptions.Print_Range != PrintRange.All)
                {
                    if (printOptions.ShowLabelPrintRange)
                    {
                        allPrinted = true;
                        PrintAllSheets();
                    }
                    else
                    {
                        PrintSubsetOfSheets(printOptions.PageNumberList);
                    }
                }
                else
                {
                    PrintAllSheets();
                }
            }
            catch (Exception e) when (e is XpsException or PrintingCanceledException)
            {
                Logger.Exception(e);
            }
            finally
            {
                //we have to reset labels datatable back to old one
                if (allPrinted)
                {
                    SheetLabelMediator.Instance.DataTable = CurrentDataTable;
                }
            }
        }

        #endregion

        #region Private methods

        private void InitializePrintQueue()
        {
            //SelectedPrinter is full name, if there are no backslashes in the name because we can add queue with only printer name (apart from full network name) with new api'                
            var previousQueue = PrintQueue;
            PrintServer printServer;
            // A single part after splitting on backslashes means a local name, matched exactly
            // against FullName; First throws InvalidOperationException if no local queue matches.
            if (SelectedPrinter.Split(new[] { @"\" }, StringSplitOptions.None).Count() == 1)
            {
                printServer = new LocalPrintServer();
                PrintQueue = printServer.GetPrintQueues().First(q => q.FullName == SelectedPrinter);
            }
            else
            {
                //if there is more full printer name contains printer server name, get the last backslash in full name
                var lastSlash = SelectedPrinter.LastIndexOf(@"\", StringComparison.Ordinal);
                // Example: \\srv\Office has its last backslash at index 5, giving the server \\srv
                // and the printer Office.
                var printServerName = SelectedPrinter.Substring(0, lastSlash);
                //rest of the full printer name is printer name on server
                var printerName = SelectedPrinter.Substring(lastSlash + 1);
                printServer = new PrintServer(printServerName);
                PrintQueue = printServer.GetPrintQueue(printerName);
            }

            // the queue is used until the next printer is chosen, so its server is kept as long and disposed with it
            previousQueue?.Dispose();
            _printServer?.Dispose();
            _printServer = printServer;

            // Each newly selected printer starts from one-sided Letter, replacing those two values
            // in the queue's user ticket.
            PrintQueue.UserPrintTicket.Duplexing = Duplexing.OneSided;
            PrintQueue.UserPrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter);
        }

        private void PrintAllSheets()
        {
            var collator = Collator;
            collator.BeginBatchWrite();
            // Sheet indices run from 0 to NumberOfSheets - 1, and all of them are written inside
            // one BeginBatchWrite/EndBatchWrite pair.
            for (var ii = 0; ii < SheetCollection.NumberOfSheets; ii++)
            {
                var sheetLabel = SheetCollection.SheetForPrint(ii);
                collator.Write(sheetLabel.SheetLabelDrawing(), PrintTicket);
            }

            collator.EndBatchWrite();
        }

        private void PrintSubsetOfSheets(List<int> subset)
        {
            var collator = Collator;
            collator.BeginBatchWrite();
            // Indices go to SheetForPrint as given, so the list's order and any repeats decide
            // what is printed and in what order.
            foreach (var ii in subset)
            {
                var sheetLabel = SheetCollection.SheetForPrint(ii);
                collator.Write(sheetLabel.SheetLabelDrawing(), PrintTicket);
            }

            collator.EndBatchWrite();
        }

        #endregion
    }
}
