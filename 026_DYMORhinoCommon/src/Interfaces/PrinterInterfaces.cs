/*
 * Interfaces that name printer and descriptor kinds by combining runtime printer interfaces; only
 * the XTL one adds a member, its legacy communication adapter.
 */
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Common.Interfaces
{
    public interface IRhinoPrinter : IRuntimePrinter<IDZConsumable, IDYMOTapePrinter>, IPrinterCommunication
    {
    }

    public interface IRollPrinter : IRuntimePrinter<IDZConsumable, IDYMOLabelWriterPrinter>
    {
    }

    public interface ISheetPrinter : IGenericPrinter<ISheetConsumable>
    {
    }

    public interface IXTLPrinterWithCommLib : IXTLPrinter, IPrinterCommunication
    {
        ILegacyPrinterComAdapter LegacyCommunicationLibrary { get; }
    }

    public interface IRollPrinterDescriptor : IPrinterDescriptor
    {
    }
}
