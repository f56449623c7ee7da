/*
 * Describes an office sheet printer with fixed printer and driver names and no wrapped device. Its
 * compatible consumables are fetched lazily from the SKU service by that fixed driver name, and
 * the first of them is the default.
 */
using System;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Resources.Localization;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    [DYMOExport(typeof(IGenericPrinter<IConsumable>), false)]
    public class SheetPrinter : BasePrinter<ISheetConsumable>, ISheetPrinter, ICloneable
    {
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        public SheetPrinter()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            DisplayName = Loc.SheetPrinter;
            PrinterModel = "Office Printer";
        }

        public override string PrinterName
        {
            get { return "Office Printer"; }
        }

        /// <summary>
        /// This fixed value also keys the consumable lookup in CompatibleConsumables, so changing
        /// it changes which sheets are offered.
        /// </summary>
        public override string DriverName
        {
            get { return "DYMO XTL 500"; }
        }

        private ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }

        public override IConsumableList<ISheetConsumable> CompatibleConsumables
        {
            get
            {
                return ConsumableService.GetComsumableListbyDriverName<ISheetConsumable>(DriverName);
            }
        }

        public override ISheetConsumable DefaultConsumable
        {
            get
            {
                // Null when the lookup yields no consumables.
                return CompatibleConsumables.FirstOrDefault();
            }
        }

        public Object Clone()
        {
            // Returns a new instance, which sets the same fixed names again.
            return new SheetPrinter();
        }
    }
}
