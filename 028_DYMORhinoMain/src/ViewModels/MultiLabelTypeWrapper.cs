/*
 * Label type wrappers for the new-label screen. LabelTypeWrapper stands for one label type;
 * MultiLabelTypeWrapper for a group of label types shown as one tile, which launches the first of
 * them the current printer can print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;

namespace DYMO.Rhino.Main.ViewModels
{
    public class LabelTypeWrapper : BaseLabelTypeWrapper
    {
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();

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

        public override void UpdateAvailability()
        {
            IsAvailable = _labelTypeService.Value.AvailableLabelTypes.Contains(LabelType);
            ErrorMessage = LabelType.ErrorMessage;
        }

        public override void ActivateLabelType()
        {
            _labelTypeService.Value.SetLabelType(LabelType, true);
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
        /// The first label type that is available and fits the current printer, else the first.
        /// </summary>
        public override ILabelType LabelType => Current.LabelType;

        private LabelTypeWrapper Current =>
            _wrappers.FirstOrDefault(w => w.IsAvailable && w.IsPrinterCompatible(_printerService.Value.CurrentPrinter)) ?? _wrappers.First();

        public override bool IsPrinterCompatible(IGenericPrinter<IConsumable> printer)
        {
            return _wrappers.Any(w => w.IsPrinterCompatible(printer));
        }

        public override void UpdateAvailability()
        {
            _wrappers.ForEach(w => w.UpdateAvailability());
            IsAvailable = _wrappers.Any(w => w.IsAvailable);
            ErrorMessage = _wrappers.All(w => w.HasError) ? _wrappers.First().ErrorMessage : null;
        }

        public override void ActivateLabelType()
        {
            Current.ActivateLabelType();
        }
    }
}
