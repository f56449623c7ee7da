/*
 * Exports the LabelWriter 4XL as a printer type over the roll-printer base. A default instance
 * wraps a dummy printer, and a real one is matched when its driver name contains the model text.
 * The first compatible consumable is the default.
 */
using System.Linq;
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    [DYMOExport(typeof(IGenericPrinter<IConsumable>), false)]
    public class LW4XLPrinter : BaseRollPrinter, ICloneable
    {
        public LW4XLPrinter()
        {
            Initialize(LabelWriterPrinter.CreateDummyPrinter("DYMO LabelWriter 4XL", "DYMO LabelWriter 4XL"));
        }

        public LW4XLPrinter(IDYMOLabelWriterPrinter printer)
        {
            Initialize(printer);
        }

        protected override void Initialize(IDYMOLabelWriterPrinter printer)
        {
            base.Initialize(printer);
            DisplayName = "DYMO LabelWriter 4XL";
            PrinterModel = "DYMO LabelWriter 4XL";
        }

        public override bool IsPrinterTypeOf(IDYMOLabelWriterPrinter printer)
        {
            // Ordinal, case-sensitive substring test, so any driver name that contains the full
            // model text qualifies.
            return printer.DriverName.Contains("DYMO LabelWriter 4XL");
        }
        
        public override IDZConsumable DefaultConsumable
        {
            get
            {
                // Null when no consumables are compatible.
                return CompatibleConsumables.FirstOrDefault();
            }
        }

        public Object Clone()
        {
            // Returns a new default instance on a dummy printer; the wrapped printer is not
            // carried over.
            return new LW4XLPrinter();
        }
    }
}
