/*
 * Describes a label type wrapper that tracks selection, availability, error state, whether it can
 * be launched, and compatibility with a given printer. Two enums classify display messages and
 * mismatches between a cassette and a printer. None is the default value of each.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Main.ViewModels
{
    public interface ILabelTypeWrapper
    {
        bool IsAvailable { get; }
        bool IsSelected { get; set; }
        string ErrorMessage { get; }
        bool HasError { get; }
        bool IsLaunchable { get; }
        ILabelType LabelType { get; }
        void UpdateAvailability();
        void ActivateLabelType();
        bool IsPrinterCompatible(IGenericPrinter<IConsumable> printer);
    }
    public enum MessageDisplayType
    {
        None,
        Warning,
        Info
    }
    public enum MismatchType
    {
        None,
        Cassette,
        Printer,
        PrinterAndCassette,
    }
    
}
