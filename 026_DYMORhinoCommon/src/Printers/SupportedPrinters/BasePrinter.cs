/*
 * Abstract root for printers: subclasses supply the names and the default consumable. By default a
 * printer reports disconnected, reports dummy, and gets a new empty consumable list on each read.
 */
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    public abstract class BasePrinter<T> : IGenericPrinter<T> where T : DLS.Runtime.IConsumable
    {
        public abstract string PrinterName { get; }

        public abstract string DriverName { get; }
        public abstract T DefaultConsumable { get; }

        public virtual string DisplayName { get; set; }

        public virtual string PrinterModel { get; set; }

        /// <summary>
        /// Id joins the two names with no separator, e.g. DriverName "DrvA" and PrinterName "P1"
        /// give "DrvAP1".
        /// </summary>
        public virtual string Id => DriverName + PrinterName;

        public virtual bool IsConnected => false;

        public virtual bool IsDummy => true;

        public virtual IConsumableList<T> CompatibleConsumables => new ConsumableList<T>();
    }
}
