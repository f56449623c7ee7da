/*
 * Base for tape printers: assigning Printer creates a new communication adapter keyed by the
 * printer's Name, and compatible consumables are looked up by DriverName through the SKU service.
 * The service is resolved lazily through the service locator when first used.
 */
using System;

using System.Windows;
using DYMO.CrossPlatform.Services.ServiceImplementations.LoggerService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printers.PrinterCommunication;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    public abstract class BaseRhinoPrinter : BaseDYMOPrinter<IDZConsumable, IDYMOTapePrinter>, IRhinoPrinter, IPrinterCommunication
    {
        private readonly Lazy<Interfaces.Services.ISKUService> _consumableService = CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<Interfaces.Services.ISKUService>();

        private Interfaces.Services.ISKUService ConsumableService => _consumableService.Value;

        protected virtual void Initialize(IDYMOTapePrinter printer)
        {
            Printer = printer;
        }

        public override IDYMOTapePrinter Printer
        {
            get => base.Printer;

            set
            {
                // Assigning the same printer again returns early, so the existing communication
                // adapter is kept instead of being replaced.
                if (value == base.Printer)
                    return;

                base.Printer = value;

                CommunicationLibrary = new PrinterCommunicationAdapter("RhinoComLibrary", value.Name);
            }
        }
       
        /// <summary>
        /// Each read calls the service again, because this property keeps no cached list.
        /// </summary>
        public override IConsumableList<IDZConsumable> CompatibleConsumables => ConsumableService.GetComsumableListbyDriverName<IDZConsumable>(DriverName);

        public IPrinterCommunicationAdapter CommunicationLibrary { get; private set; }

        public bool IsRequiredToLock => true;

        public override bool IsPrinterTypeOf(IDYMOTapePrinter printer)
        {
            return false;
        }
    }
}
