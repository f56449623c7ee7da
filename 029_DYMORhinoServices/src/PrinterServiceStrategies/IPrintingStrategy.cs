/*
 * Contract for a printing strategy that prints with the given options and reports which printing
 * method it implements.
 */
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Services.PrinterServiceStrategies
{
    public interface IPrintingStrategy
    {
        void Print(IPrintingOptions printOptions);

        EPrintingStrategyMethod StrategyType { get; }
    }
}
