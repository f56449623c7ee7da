/*
 * Backs a cartridge-mismatch dialog. When the view raises LoadedCommand, it reads the consumable
 * from the current printer and wraps it and the printer in descriptors for binding. For a DZ
 * consumable it also builds status entries through PrinterStatusHelper from the FetchPrinterStatus
 * list set beforehand. UpdateCassetteCommand runs the first-label-with-error command, closes the
 * active window and makes the printer's inserted cassette the current SKU.
 */
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printers;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ServiceLocator = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator;
using AppCommands = DYMO.Prism.Common.Commands.AppCommands;
using Application = System.Windows.Application;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Resources.Localization;

namespace DYMO.Rhino.Common.Printing
{
    public class CartridgeMismatchViewModel : BaseViewModel, IDialogContent
    {
        /// <summary>
        /// The Lazy wrappers resolve each service only on first access through the
        /// ConsumableService or PrinterService properties, so building the view model does not
        /// touch them.
        /// </summary>
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly PrinterStatusHelper _printerStatusHelper = new PrinterStatusHelper();

        private CassetteDescriptor _currentCassette;
        private XTLPrinterDescriptor _currentPrinterDescriptor;
        private PrinterStatusCollection _printerStatusSource;
        private DelegateCommand _loadedCommand;
        private DelegateCommand _updateCassetteCommand;

        private ISKUService ConsumableService => _consumableService.Value;
        private IPrinterService PrinterService => _printerService.Value;

        public CassetteDescriptor CurrentCassette
        {
            get { return _currentCassette; }
            set
            {
                _currentCassette = value;
                OnPropertyChanged("CurrentCassette");
            }
        }

        public XTLPrinterDescriptor CurrentPrinterDescriptor
        {
            get { return _currentPrinterDescriptor; }
            set
            {
                _currentPrinterDescriptor = value;
                OnPropertyChanged("CurrentPrinterDescriptor");
            }
        }

        public PrinterStatusCollection PrinterStatusSource
        {
            get
            {
                // On first read an empty collection is created and stored without raising
                // PropertyChanged; only the setter notifies bindings.
                return _printerStatusSource ?? (_printerStatusSource = new PrinterStatusCollection());
            }
            set
            {
                _printerStatusSource = value;
                OnPropertyChanged("PrinterStatusSource");
            }
        }

        /// <summary>
        /// The caller must set this before Loaded runs, because SetPrinterStatusCollection hands it
        /// to a helper that loops over it.
        /// </summary>
        public List<PrinterStatusItem> FetchPrinterStatus { get; set; }

        public ICommand LoadedCommand
        {
            get
            {
                // The command is built once and reused, so later reads of the property return the
                // same instance.
                return _loadedCommand ?? (_loadedCommand = new DelegateCommand(Loaded));
            }
        }

        public ICommand UpdateCassetteCommand
        {
            get
            {
                return _updateCassetteCommand ?? (_updateCassetteCommand = new DelegateCommand(UpdateCassette));
            }
        }

        /// <summary>
        /// Runs the first-label-with-error routed command on the main window before any window is
        /// closed, then closes the active window with a false result. Last, it copies the cassette
        /// reported by a communicating printer into ConsumableService.CurrentSKU; for other
        /// printers, or when no cassette is reported, the current SKU stays unchanged.
        /// </summary>
        private void UpdateCassette()
        {
            // firing First Label with Error command
            ((RoutedCommand)AppCommands.FirstLabelWithErrorCommand).Execute(null, Application.Current.MainWindow);

            // Only the first window with IsActive set is closed; if none is active, nothing is
            // closed and the SKU update still runs.
            var activeWindow = Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(p => p.IsActive);

            if (activeWindow != null)
            {
                activeWindow.DialogResult = false;
                activeWindow.Close();
            }

            IDZConsumable currentInsertedCartridge = null;
            if (PrinterService.CurrentPrinter is IPrinterCommunication currentPrinter)
            {
                currentInsertedCartridge = currentPrinter.CommunicationLibrary.InsertedCassette;
            }

            if (currentInsertedCartridge != null)
            {
                ConsumableService.CurrentSKU = currentInsertedCartridge;
            }
        }

        /// <summary>
        /// Communicating printers report the cassette actually inserted, while other printers fall
        /// back to their default consumable; the status list is built only when that consumable is
        /// a DZ consumable.
        /// </summary>
        private void Loaded()
        {
            IConsumable consumable = PrinterService.CurrentPrinter is IPrinterCommunication xtlPrinter
                ? xtlPrinter.CommunicationLibrary.InsertedCassette
                : PrinterService.CurrentPrinter.DefaultConsumable;

            CurrentCassette = new CassetteDescriptor(consumable, false, null);
            CurrentPrinterDescriptor = new XTLPrinterDescriptor(PrinterService.CurrentPrinter);

            if (consumable is IDZConsumable dzConsumable)
            {
                SetPrinterStatusCollection(dzConsumable);
            }
        }

        private void SetPrinterStatusCollection(IDZConsumable dzConsumable)
        {
            PrinterStatusCollection currentSTstatus = new PrinterStatusCollection();
            // Passes true for onlyCassetteCheck and no available SKU, so the helper leaves out
            // drawer, cutter, overheating and print-job entries and attaches no SKU to what it
            // adds; the result replaces PrinterStatusSource and notifies bindings.
            PrinterStatusSource = _printerStatusHelper.GetPrinterStatusCollection(currentSTstatus, true, null,
                FetchPrinterStatus, dzConsumable);
        }

        #region "IDialog Members"
        public string ActionName => PrintOptionsLoc.CartridgeDialougeAction;

        public string CancelName => PrintOptionsLoc.Cancel;

        public string Title => PrintOptionsLoc.CartridgeDialougeTitle;

        public string LearnMoreLink =>  null;

        public bool CanExecute()
        {
            return true;
        }
        #endregion
    } // End Class
}// End namespace
