/*
 * Generic base that wraps a runtime printer U and forwards its name, driver name, connection flag
 * and dummy flag. When Printer is null it falls back to empty strings, false, or the inherited
 * dummy value.
 */
namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    public abstract class BaseDYMOPrinter<T, U> : BasePrinter<T>, Interfaces.IRuntimePrinter<T, U> where U : DLS.Runtime.IDYMOPrinter where T : DLS.Runtime.IConsumable
    {
        public abstract bool IsPrinterTypeOf(U printer);

        public virtual U Printer { get; set; }

        public override string PrinterName => Printer != null ? Printer.Name : "";

        public override string DriverName => Printer != null ? Printer.DriverName : "";

        public override bool IsConnected => Printer?.IsConnected ?? false;

        /// <summary>
        /// With no wrapped printer this returns base.IsDummy, which BasePrinter defines as true.
        /// </summary>
        public override bool IsDummy
        {
            get
            {
                var isDummy = base.IsDummy;

                if(Printer != null)
                {
                    isDummy = Printer.IsDummy;
                }

                return isDummy;
            }
        }
    }
}
