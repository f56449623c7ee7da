/*
 * Exports the XTL 300 printer type over the communication-library base. Because the base
 * Initialize assigns Printer, construction also builds the communication adapter, and the default
 * instance's dummy printer gets an empty one. A driver name containing "XTL 300" counts as a
 * match, and a named vinyl label is the default consumable.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Resources.Localization;
using System;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    [DYMOExport(typeof(IGenericPrinter<IConsumable>), false)]
    public class XTL300Printer : BaseXTLPrinterWithCommLib, ICloneable
    {
        public XTL300Printer()
        {
            Initialize(DZPrinter.CreateDummyPrinter("DYMO XTL 300", "DYMO XTL 300"));
        }

        public XTL300Printer(IDYMODZPrinter printer)
        {
            Initialize(printer);
        }

        protected override void Initialize(IDYMODZPrinter printer)
        {
            // The base call runs first, so Printer and its adapter exist before the names are set.
            base.Initialize(printer);
            DisplayName = Loc.MadMax;
            PrinterModel = "DYMO XTL 300";
        }

        public override bool IsPrinterTypeOf(IDYMODZPrinter printer)
        {
            return printer.DriverName.Contains("XTL 300");
        }

        public override IDZConsumable DefaultConsumable
        {
            get
            {
                return CompatibleConsumables.GetCompatibleLabelByName("VinylBlkOnWht24mm");
            }
        }

        public Object Clone()
        {
            // Returns a new default instance on a dummy printer; the wrapped printer and its
            // adapter are not carried over.
            return new XTL300Printer();
        }
    }
}
