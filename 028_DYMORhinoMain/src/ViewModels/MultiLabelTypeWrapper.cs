using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Resources.LocalizationResources;

namespace DYMO.Rhino.Main.ViewModels
{
    public class LabelTypeWrapper : BaseLabelTypeWrapper
    {
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        private readonly Lazy<IUndoService> _undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>();
        private readonly Lazy<NewLabelModel> _newLabelModel = new Lazy<NewLabelModel>(() => ServiceLocator.Instance.CreateType<NewLabelModel>());
        private IGenericPrinter<IConsumable> _printer;
        private IConsumable _cassette;

        public LabelTypeWrapper(ILabelType labelType)
        {
            LabelType = labelType;
        }

        public override ILabelType LabelType { get; }

        public override bool IsPrinterCompatible(IGenericPrinter<IConsumable> printer)
        {
            return printer != null
                   && printer.CompatibleConsumables.LabelLayoutTypesSupported.ValueInCommon(LabelType.LabelLayout)
                   && !LabelType.ExcludedPrinters.Contains(printer.DriverName);
        }

        /// <summary>
        /// Available when a printer and a cassette are found to start the label type with: the current ones when the
        /// label type fits them, else the first supported printer and its first cassette for the label type (the
        /// current cassette when that printer takes it).
        /// </summary>
        public override void UpdateAvailability()
        {
            var printer = _printerService.Value.CurrentPrinter;
            var cassette = _consumableService.Value.CurrentSKU;
            _printer = printer;
            _cassette = cassette;
            if (!_labelTypeService.Value.AvailableLabelTypes.Contains(LabelType))
            {
                _printer = _newLabelModel.Value.GetFirstSupportedPrinter(LabelType);
                var cassettes = _printer == null ? new ObservableCollection<IConsumable>() : _consumableService.Value.GetAvailableSKUsForEditor(LabelType, _printer, false);
                _cassette = cassettes.Contains(cassette) ? cassette : cassettes.FirstOrDefault();
            }

            var changes = new List<string>();
            if (_cassette != null && !_cassette.Equals(cassette))
            {
                changes.Add(HomePageLoc.ProposedCassette + ": " + _cassette.DisplayName);
            }

            if (_printer != null && !_printer.Equals(printer))
            {
                changes.Add(HomePageLoc.RequiredPrinter + ": " + _printer.DisplayName);
            }

            MismatchMessage = string.Join(Environment.NewLine, changes);
            IsAvailable = _cassette != null;
            ErrorMessage = LabelType.ErrorMessage;
        }

        /// <summary>
        /// Leaves the home page's preview of cassettes and starts the label type on the printer and cassette found for it.
        /// The home page has asked to save the work before; the switch of printer and cassette is no work to ask about again.
        /// While no label type is current (a fresh start) there is no label for the standard strategy's change to be
        /// undone on: printer and cassette switch under the preview, and the standard strategy takes the cassette once
        /// the label type is set, as NewLabelModel does when the home page closes; the label as that leaves it is the
        /// start of its undo stack and counts as unchanged. The new label is untitled: it has no job file yet.
        /// </summary>
        public override void ActivateLabelType()
        {
            bool firstLabelType = _labelTypeService.Value.CurrentLabelType == null;
            if (!firstLabelType)
            {
                _newLabelModel.Value.SetConsumableStrategy(EConsumableStrategyType.Standard);
            }

            _printerService.Value.CurrentPrinter = _printer;
            _consumableService.Value.CurrentSKU = _cassette;
            _jobFileService.Value.UpdateDirtyFlagCount();
            _jobFileService.Value.JobFileFullPath = null;
            _labelTypeService.Value.SetLabelType(LabelType, true);
            if (firstLabelType)
            {
                _newLabelModel.Value.SetConsumableStrategy(EConsumableStrategyType.Standard);
                _consumableService.Value.CurrentSKU = _consumableService.Value.CurrentSKU;
                _undoService.Value.SetBase();
                _jobFileService.Value.UpdateDirtyFlagCount();
            }
        }
    }

    public class MultiLabelTypeWrapper : BaseLabelTypeWrapper
    {
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly List<LabelTypeWrapper> _wrappers;

        public MultiLabelTypeWrapper(IEnumerable<ILabelType> labelTypes)
        {
            _wrappers = labelTypes.Select(t => new LabelTypeWrapper(t)).ToList();
        }

        public IEnumerable<ILabelTypeWrapper> LabelTypes => _wrappers;

        /// <summary>
        /// The first label type that is available and fits the current printer, else the first available, else the first.
        /// </summary>
        public override ILabelType LabelType => Current.LabelType;

        private LabelTypeWrapper Current =>
            _wrappers.FirstOrDefault(w => w.IsAvailable && w.IsPrinterCompatible(_printerService.Value.CurrentPrinter))
            ?? _wrappers.FirstOrDefault(w => w.IsAvailable) ?? _wrappers.First();

        public override bool IsPrinterCompatible(IGenericPrinter<IConsumable> printer)
        {
            return _wrappers.Any(w => w.IsPrinterCompatible(printer));
        }

        public override void UpdateAvailability()
        {
            _wrappers.ForEach(w => w.UpdateAvailability());
            IsAvailable = _wrappers.Any(w => w.IsAvailable);
            ErrorMessage = _wrappers.All(w => w.HasError) ? _wrappers.First().ErrorMessage : null;
            MismatchMessage = Current.MismatchMessage;
        }

        public override void ActivateLabelType()
        {
            Current.ActivateLabelType();
        }
    }
}
