/*
 * Exports the RHINO 6000 tape printer type. The default instance wraps a dummy printer, and the
 * localized display name is set after base initialization. The default consumable is looked up by
 * a fixed label name.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Resources.Localization;
using System;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    [DYMOExport(typeof(IGenericPrinter<IConsumable>), false)]
    public class Rhino6000Printer : BaseRhinoPrinter, ICloneable
    {
        public Rhino6000Printer()
        {
            Initialize(TapePrinter.CreateDummyPrinter("RHINO 6000", "RHINO 6000+"));
        }

        public Rhino6000Printer(IDYMOTapePrinter printer)
        {
            Initialize(printer);
        }

        protected override void Initialize(IDYMOTapePrinter printer)
        {
            base.Initialize(printer);
            DisplayName = Loc.Rhino6000;
            PrinterModel = "RHINO 6000+";
        }

        public override bool IsPrinterTypeOf(IDYMOTapePrinter printer)
        {
            // Because this is a substring test, a driver named "RHINO 6000+" also matches.
            return printer.DriverName.Contains("RHINO 6000");
        }

        public override IDZConsumable DefaultConsumable
        {
            get
            {
                return CompatibleConsumables.GetCompatibleLabelByName("RhinoNylonBlkOnWht24mm");
            }
        }

        /// <summary>
        /// Falls back to "RHINO 6000" when the base name is null or empty, as for a printer that
        /// reports no driver name.
        /// </summary>
        public override string DriverName
        {
            get
            {
                if (!string.IsNullOrEmpty(base.DriverName))
                    return base.DriverName;
                return "RHINO 6000";
            }
        }

        /// <summary>
        /// Returns a new default instance; the wrapped printer is not carried over.
        /// </summary>
        public Object Clone()
        {
            return new Rhino6000Printer();
        }
    }
}
