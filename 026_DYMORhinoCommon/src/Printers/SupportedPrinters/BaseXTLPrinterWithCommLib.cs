/*
 * Adds a communication adapter to the XTL printer base and rebuilds it each time Printer is set.
 * Real printers get an adapter over a named communication assembly and their compatible papers,
 * while dummy printers get an empty adapter. CommunicationLibrary exposes that same object through
 * the richer interface.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printers.PrinterCommunication;
using DYMO.Rhino.Common.Settings;

namespace DYMO.Rhino.Common.Printers.SupportedPrinters
{
    public abstract class BaseXTLPrinterWithCommLib : BaseXTLPrinter, IXTLPrinterWithCommLib
    {
        public override IDYMODZPrinter Printer
        {
            get { return base.Printer; }
            // base.Printer is assigned first because the checks below read Printer. When
            // USE_FAKE_PRINTER is set, the assembly name comes from settings; otherwise
            // "XTLCommunicationLibrary" is used. The connection state is copied into the adapter
            // once, at this moment.
            set
            {
                base.Printer = value;

                if (!Printer.IsDummy)
                {
                    if (SettingsService.GetBoolValue(SettingsKeys.USE_FAKE_PRINTER))
                        LegacyCommunicationLibrary = new PrinterCommunicationAdapter(SettingsService.GetStringValue(SettingsKeys.PRINTER_COMMUNICATION_ASSEMBLY), Printer.CompatiblePapers);
                    else
                        LegacyCommunicationLibrary = new PrinterCommunicationAdapter("XTLCommunicationLibrary", Printer.CompatiblePapers);

                    CommunicationLibrary.IsPrinterConnected = IsConnected;
                }
                else
                    LegacyCommunicationLibrary = new PrinterCommunicationAdapter();
                
            }
        }

        public IPrinterCommunicationAdapter CommunicationLibrary
        {
            get
            {
                // Returns null when no adapter is set or when it is some other
                // ILegacyPrinterComAdapter type.
                if (LegacyCommunicationLibrary != null && LegacyCommunicationLibrary is PrinterCommunicationAdapter)
                    return (PrinterCommunicationAdapter)LegacyCommunicationLibrary;
                
                return null;
            }
        }

        public ILegacyPrinterComAdapter LegacyCommunicationLibrary { get; private set; }

        public bool IsRequiredToLock { get { return false; } }

    }
}
