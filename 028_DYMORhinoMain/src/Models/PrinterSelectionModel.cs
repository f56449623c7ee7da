/*
 * Keeps the printer list and selection for a printer picker. Initialize subscribes once to printer
 * and consumable events, and each of them ends in Refresh. Refresh rebuilds PrinterDescriptors
 * from the printers passing the type, SKU and preview filters and reselects the current or preview
 * printer by reference. Picking a printer normally makes it the program's current printer and
 * saves its id as the last used; after UsePreviewMode, picks stay local to this model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printers;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.ViewModels;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Main.Models
{
    [DYMOExport(typeof(PrinterSelectionModel))]
    public class PrinterSelectionModel : BaseModel
    {
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        private PrinterDescriptors _printerDescriptors = new PrinterDescriptors();
        private EFilterPrinterType _filterByPrinterType;
        private string _filterBySKU;
        private IGenericPrinter<IConsumable> _previewPrinter;
        private ILabelTypeWrapper _previewLabelType;
        /// <summary>
        /// Guards the subscriptions so repeated Initialize calls do not add duplicate handlers.
        /// </summary>
        private bool _initialized;

        private IPrinterService PrinterService => _printerService.Value;
        private IDYMOEventService EventAggregator => _eventAggregator.Value;

        public void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;
                EventAggregator.GetEvent<PrinterAddedEvent>().Subscribe(p => Refresh());
                EventAggregator.GetEvent<PrinterDeletedEvent>().Subscribe(p => Refresh());
                EventAggregator.GetEvent<PrinterConnectedEvent>().Subscribe(p => Refresh());
                EventAggregator.GetEvent<PrinterDisconnectedEvent>().Subscribe(p => Refresh());
                EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(HandlePrinterChanged);
                // Both cassette events go through the FilterBySKU setter, which refreshes only
                // when the label id actually changes; a null consumable clears the filter.
                EventAggregator.GetEvent<ConsumableChangedEvent>().Subscribe(c => FilterBySKU = c?.LabelID);
                EventAggregator.GetEvent<AppSelectionCassetteChangedEvent>().Subscribe(c => FilterBySKU = c?.LabelID);
                // Seeded through the field, skipping the setter's refresh, since Refresh runs just
                // below anyway.
                _filterBySKU = _consumableService.Value.CurrentSKU?.LabelID;
            }

            // Runs on every call, first or not.
            Refresh();
        }

        public PrinterDescriptors PrinterDescriptors
        {
            get => _printerDescriptors;
            private set
            {
                _printerDescriptors = value;
                OnPropertyChanged(nameof(PrinterDescriptors));
            }
        }

        public IPrinterDescriptor CurrentPrinterDescriptor
        {
            get => PrinterDescriptors.SelectedPrinter;
            set
            {
                // Null and the already-selected descriptor are ignored, so nothing is saved or
                // notified.
                if (value == null || ReferenceEquals(value, PrinterDescriptors.SelectedPrinter))
                {
                    return;
                }

                PrinterDescriptors.SelectedPrinter = value;
                if (IsPreviewMode)
                {
                    // In preview mode the pick is only remembered for the next Refresh, and the
                    // program's current printer is untouched.
                    _previewPrinter = value.Printer;
                }
                else
                {
                    PrinterService.CurrentPrinter = value.Printer;
                    _applicationSettings.Value.SetValue(SettingsKeys.LAST_USED_PRINTER, value.Printer.Id);
                }

                // Listeners are notified under the name "CurrentPrinter", as in
                // HandlePrinterChanged.
                OnPropertyChanged("CurrentPrinter");
            }
        }

        /// <summary>
        /// Once a label type is given, preview mode holds until UsePreviewMode is called with a
        /// null label type.
        /// </summary>
        public bool IsPreviewMode => _previewLabelType != null;

        public EFilterPrinterType FilterByPrinterType
        {
            get => _filterByPrinterType;
            set
            {
                // No equality check here, so every assignment rebuilds the list.
                _filterByPrinterType = value;
                Refresh();
            }
        }

        /// <summary>The label id of the cassette a listed printer must take.</summary>
        public string FilterBySKU
        {
            get => _filterBySKU;
            set
            {
                // The same value, including null to null, causes no refresh.
                if (_filterBySKU == value)
                {
                    return;
                }

                _filterBySKU = value;
                Refresh();
            }
        }

        /// <summary>
        /// Lists only the printers the label type can print on, with previewType chosen, and leaves
        /// the program's current printer alone when one is picked.
        /// </summary>
        public void UsePreviewMode(IGenericPrinter<IConsumable> previewType, ILabelTypeWrapper labelType)
        {
            _previewPrinter = previewType;
            _previewLabelType = labelType;
            Refresh();
        }

        private void HandlePrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            // In preview mode, program-wide printer changes do not move the picker's selection.
            if (!IsPreviewMode)
            {
                // Becomes null when the new printer is filtered out of the list.
                PrinterDescriptors.SelectedPrinter = PrinterDescriptors.FirstOrDefault(d => ReferenceEquals(d.Printer, printer));
                OnPropertyChanged("CurrentPrinter");
            }
        }

        private void Refresh()
        {
            var descriptors = new List<IPrinterDescriptor>();
            // Printers failing IsListed, or with no matching descriptor type, are left out.
            foreach (var printer in PrinterService.Printers.Where(IsListed))
            {
                var descriptor = CreateDescriptor(printer);
                if (descriptor != null)
                {
                    descriptors.Add(descriptor);
                }
            }

            // IsListed rejects every service printer under the Sheet filter, so the list then
            // holds only the office printers, added as they are without the SKU or preview checks.
            if (_filterByPrinterType == EFilterPrinterType.Sheet)
            {
                descriptors.AddRange(PrinterService.OfficePrinters);
            }

            // Selection is by reference; if that printer is not in the rebuilt list, nothing is
            // selected.
            var selected = IsPreviewMode ? _previewPrinter : PrinterService.CurrentPrinter;
            PrinterDescriptors = new PrinterDescriptors(descriptors)
            {
                SelectedPrinter = descriptors.FirstOrDefault(d => ReferenceEquals(d.Printer, selected))
            };
        }

        private bool IsListed(IGenericPrinter<IConsumable> printer)
        {
            // Filter values other than these three add no type restriction.
            switch (_filterByPrinterType)
            {
                case EFilterPrinterType.DZ_Cassette:
                    // Only printers implementing either of the two cassette printer interfaces
                    // pass.
                    if (!(printer is IXTLPrinter || printer is IRhinoPrinter)) return false;
                    break;
                case EFilterPrinterType.Roll:
                    if (!(printer is IRollPrinter)) return false;
                    break;
                case EFilterPrinterType.Sheet:
                    return false;
            }

            // A null or empty SKU filter admits any printer; otherwise the printer must list a
            // compatible consumable with that exact label id.
            if (!string.IsNullOrEmpty(_filterBySKU) && !printer.CompatibleConsumables.Any(c => c.LabelID == _filterBySKU))
            {
                return false;
            }

            // Without a preview label type, every remaining printer passes.
            return _previewLabelType == null || _previewLabelType.IsPrinterCompatible(printer);
        }

        /// <summary>
        /// The checks run in order, so a printer implementing several interfaces gets the first
        /// matching descriptor. Sheet printers share the descriptor type of one cassette interface,
        /// and any other printer yields null, which Refresh drops.
        /// </summary>
        private static IPrinterDescriptor CreateDescriptor(IGenericPrinter<IConsumable> printer)
        {
            if (printer is IRhinoPrinter)
            {
                return new RhinoPrinterDescriptor(printer);
            }

            if (printer is IRollPrinter)
            {
                return new RollPrinterDescriptor(printer);
            }

            if (printer is IXTLPrinter || printer is ISheetPrinter)
            {
                return new XTLPrinterDescriptor(printer);
            }

            return null;
        }
    }
}
