/*
 * Exports the XTL 500 printer type over the communication-library base. Because the base
 * Initialize assigns Printer, construction also builds the communication adapter, and the default
 * instance's dummy printer gets an empty one. A driver name containing "XTL 500" counts as a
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
    public class XTL500Printer : BaseXTLPrinterWithCommLib, ICloneable
    {
        public XTL500Printer()
        {
            Initialize(DZPrinter.CreateDummyPrinter("DYMO XTL 500", "DYMO XTL 500"));
        }

        public XTL500Printer(IDYMODZPrinter printer)
        {
            Initialize(printer);
        }

        protected override void Initialize(IDYMODZPrinter printer)
        {
            // The base call runs first, so Printer and its adapter exist before the names are set.
            base.Initialize(printer);
            DisplayName = Loc.OptimusPrime;
            PrinterModel = "DYMO XTL 500";
        }

        public override bool IsPrinterTypeOf(IDYMODZPrinter printer)
        {
            return printer.DriverName.Contains("XTL 500");
        }

        public override IDZConsumable DefaultConsumable
        {
            get
            {
                return CompatibleConsumables.GetCompatibleLabelByName("VinylBlkOnWht53_8mm");
            }
        }

        public Object Clone()
        {
            // Returns a new default instance on a dummy printer; the wrapped printer and its
            // adapter are not carried over.
            return new XTL500Printer();
        }
    }
}
