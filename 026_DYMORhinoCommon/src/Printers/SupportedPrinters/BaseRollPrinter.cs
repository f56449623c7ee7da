/*
 * Base for roll printers: Initialize stores the runtime printer, and compatible consumables come
 * from a lazily resolved SKU service.
 */
using System;

using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    public abstract class BaseRollPrinter : BaseDYMOPrinter<IDZConsumable, IDYMOLabelWriterPrinter>, IRollPrinter
    {
        private readonly Lazy<Interfaces.Services.ISKUService> _consumableService = CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<Interfaces.Services.ISKUService>();

        private Interfaces.Services.ISKUService ConsumableService => _consumableService.Value;
        
        protected virtual void Initialize(IDYMOLabelWriterPrinter printer)
        {
            Printer = printer;
        }
        
        /// <summary>
        /// Unlike BaseRhinoPrinter, this looks up consumables by DisplayName rather than
        /// DriverName, so the result depends on DisplayName having been set.
        /// </summary>
        public override IConsumableList<IDZConsumable> CompatibleConsumables => ConsumableService.GetComsumableListbyDriverName<IDZConsumable>(DisplayName);

        public override bool IsPrinterTypeOf(IDYMOLabelWriterPrinter printer)
        {
            return false;
        }
    }
}
