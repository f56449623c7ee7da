/*
 * Backs the new-label page: it exposes label types from the label type service, chooses a printer
 * that can print a given label type, and mirrors the in-context help event into ShowInContextHelp.
 * The constructor makes two event subscriptions. HomePageToggled stores the current printer, SKU
 * and label type when called with true. When called with false, it either applies the current
 * printer and SKU again under the Standard strategy or restores the stored ones. The cached fields
 * are filled only by a true toggle and read by a later false toggle.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.ViewModels;
using DYMO.WPFCommon;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Main.Models
{
    [DYMOExport(typeof(NewLabelModel))]
    public class NewLabelModel : BaseModel
    {
        private readonly Lazy<DYMO.Rhino.Common.Interfaces.Services.IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IUndoService> _undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        /// <summary>
        /// Snapshot taken when the home page toggle reports true; null until the first such toggle.
        /// </summary>
        private IGenericPrinter<IConsumable> _cachedPrinter;
        private IConsumable _cachedCassette;
        private ILabelType _cachedLabelType;

        private object _homePageToggledEventTicket;
        private object _inContextHelpDisplayChangeEventTicket;
        private bool _showContextHelp;
        /////////////Properties//////////////////////////////////////////////
        #region Properties
        /// <summary>
        /// Instance of label type service
        /// </summary>
        private ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }

        /// <summary>
        /// Instance of Event aggregator
        /// </summary>
        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        /// <summary>
        /// Instance of Print service
        /// </summary>
        public IPrinterService PrinterService
        {
            get { return _printerService.Value; }
        }

        public ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }

        public IUndoService UndoService
        {
            get { return _undoService.Value; }
        }

        public IJobFileService JobFileService
        {
            get { return _jobFileService.Value; }
        }

        private InContextHelpDisplayChangeEvent InContextHelpDisplayChangeEvent { get; set; }

        public ObservableCollection<ILabelType> AllLabelApplications
        {
            // Passed straight through from the service, so this model keeps no copy of the list.
            get { return LabelTypeService.AllLabelTypes; }
        }

        public ObservableCollection<ILabelType> AvailableLabelApplications
        {
            get { return LabelTypeService.AvailableLabelTypes; }
        }


        public bool ShowInContextHelp
        {
            get { return _showContextHelp; }
            set
            {
                _showContextHelp = value;
                OnPropertyChanged("ShowInContextHelp");
            }
        }

        #endregion

        /// <summary>
        /// CTOR
        /// </summary>
        public NewLabelModel()
        {
            _homePageToggledEventTicket = EventAggregator.GetEvent<HomePageToggledEvent>().Subscribe(HomePageToggled);
            _inContextHelpDisplayChangeEventTicket = EventAggregator.GetEvent<InContextHelpDisplayChangeEvent>().Subscribe(DisplayContextHelpChanged);
        }

        #region Methods
        private void DisplayContextHelpChanged(bool bShow)
        {
            ShowInContextHelp = bShow;
        }

        public void SetConsumableStrategy(Common.Enums.EConsumableStrategyType type)
        {
            ConsumableService.SetCurrentStrategy(type);
        }

        /// <summary>
        /// Returns the current printer when its supported layouts contain every flag of the label
        /// type's layout and its driver is not excluded. Otherwise XTL printers that the wrapper
        /// calls compatible are tried widest tape first, for example widths 54 then 24. The first
        /// one whose layouts share a value with the label layout and whose driver is not excluded
        /// is taken. Rhino printers are searched only when no XTL printer is compatible, and either
        /// branch can return null.
        /// </summary>
        public IGenericPrinter<IConsumable> GetFirstSupportedPrinter(ILabelType lType)
        {
            IGenericPrinter<IConsumable> firstSupportedPrinter = null;

            if (PrinterService.CurrentPrinter.CompatibleConsumables.LabelLayoutTypesSupported.HasFlag(lType.LabelLayout) && !lType.ExcludedPrinters.Contains(PrinterService.CurrentPrinter.DriverName))
            {
                firstSupportedPrinter = PrinterService.CurrentPrinter;
            }

            if (firstSupportedPrinter != null) return firstSupportedPrinter;

            var ltw = new LabelTypeWrapper(lType);

            var xtlPrinters = PrinterService.Printers.OfType<IXTLPrinter>().Where(x => ltw.IsPrinterCompatible(x)).ToList();
            if (xtlPrinters.Any())
            {
                foreach (var printer in xtlPrinters.OrderByDescending(p => p.MaxTapeWidth))
                {
                    if (printer.CompatibleConsumables.LabelLayoutTypesSupported.ValueInCommon(lType.LabelLayout) && !lType.ExcludedPrinters.Contains(printer.Printer.DriverName))
                    {
                        firstSupportedPrinter = printer;
                        break;
                    }
                }
            }
            else
            {
                firstSupportedPrinter = PrinterService.Printers.OfType<IRhinoPrinter>().FirstOrDefault(x => ltw.IsPrinterCompatible(x));
            }

            return firstSupportedPrinter;
        }

        private void HomePageToggled(bool state)
        {
            // The WaitCursor is disposed when the using block ends, including when a service call
            // throws.
            using (new WaitCursor())
            {
                // True stores the three current selections. False acts only if a snapshot exists
                // and the same label type object is still current; == on these interface values
                // compares references. If the user picked a different label type, nothing is
                // restored.
                if (state)
                {
                    _cachedPrinter = PrinterService.CurrentPrinter;
                    _cachedCassette = ConsumableService.CurrentSKU;
                    _cachedLabelType = LabelTypeService.CurrentLabelType;
                }
                else
                {
                    if (_cachedLabelType != null && _cachedLabelType == LabelTypeService.CurrentLabelType)
                    {
                        var skusAvailable = ConsumableService.GetAvailableSKUsForEditor(LabelTypeService.CurrentLabelType, LabelTypeService.CurrentLabelType.LabelLayout, PrinterService.CurrentPrinter);
                        // If the current SKU is offered for the current label type, layout and
                        // printer, the Standard strategy is set first and the current printer and
                        // SKU are assigned back to themselves, which runs their setters again
                        // after that change. Otherwise the stored printer is restored, and the
                        // stored SKU too when one was cached.
                        if (skusAvailable.Contains(ConsumableService.CurrentSKU))
                        {
                            ConsumableService.SetCurrentStrategy(Common.Enums.EConsumableStrategyType.Standard);
                            PrinterService.CurrentPrinter = PrinterService.CurrentPrinter;
                            ConsumableService.CurrentSKU = ConsumableService.CurrentSKU;
                        }
                        else
                        {
                            PrinterService.CurrentPrinter = _cachedPrinter;
                            if (_cachedCassette != null) ConsumableService.CurrentSKU = _cachedCassette;
                        }
                    }
                }
            }
        }


        #endregion
    }
}
