/*
 * Shared base for DZ-type XTL printers. It holds the wrapped printer and resolves the SKU and
 * settings services lazily through the service locator. Compatible consumables come from the
 * display name, and the widest tape from the printer's papers. Subclasses call Initialize with a
 * real or dummy printer, then set their own names.
 */
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Resources.Localization;
using DYMO.Prism.Common.Interfaces;
using System.Linq;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    public abstract class BaseXTLPrinter : BaseDYMOPrinter<IDZConsumable, IDYMODZPrinter>, IXTLPrinter
    {
        /// <summary>
        /// Lazy, so the service locator is consulted on first use rather than at construction.
        /// </summary>
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

      

        protected virtual void Initialize(IDYMODZPrinter printer)
        {
            Printer = printer;
        }

        protected IApplicationSettings SettingsService
        {
            get { return _applicationSettings.Value; }
        }


        private ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }

        public override IConsumableList<IDZConsumable> CompatibleConsumables
        {
            get { return ConsumableService.GetComsumableListbyDriverName<IDZConsumable>(this.DisplayName); }
        }

        public override bool IsPrinterTypeOf(IDYMODZPrinter printer)
        {
            // The base never claims a printer; concrete subclasses override this with their own
            // driver-name check.
            return false;
        }


        protected string PrinterLogName
        {
            // For example, PrinterName "P1" and DisplayName "Tape" give "P1 :Tape".
            get { return PrinterName + " :" + DisplayName; }
        }

		/// <summary>
		/// -1 means "not computed yet": MaxTapeWidth fills it from the printer's papers on first
		/// read and reuses it after that. Max throws if the printer has no compatible papers.
		/// </summary>
		private double _maxTapeWidth = -1;

        public double MaxTapeWidth
        {
            get
            {
                if (_maxTapeWidth < 0)
                {
                    _maxTapeWidth = Printer.CompatiblePapers.Max(c => c.TapeWidth);
                }
                return _maxTapeWidth;
            }
        }
    }
}
