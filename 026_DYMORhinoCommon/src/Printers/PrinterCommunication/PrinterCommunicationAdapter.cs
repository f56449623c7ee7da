/*
 * Forwards printer operations, status properties and events to a strategy object that the chosen
 * constructor overload fixes for the adapter's lifetime. The overloads select a physical-printer
 * strategy built from an already loaded library and a cassette catalogue, a Rhino strategy that
 * gets only an assembly file name and a printer name, or a dummy strategy. Callers work with one
 * adapter type whichever device backs it. Connection and selection flags live in the strategy, so
 * their setters here write straight through to it.
 */
using System;
using System.Collections.Generic;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base;
using DYMO.Printer.Communication.Base.Enums;
using TapeCutMode = DYMO.Printer.Communication.Base.Enums.TapeCutMode;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Printer.Communication.Base.Interfaces;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Common;
using DYMO.Rhino.Common.Events;

namespace DYMO.Rhino.Common.Printers.PrinterCommunication
{
    // Implements ILegacyPrinterComAdapter using strategy pattern
    public class PrinterCommunicationAdapter : IPrinterCommunicationAdapter, ILegacyPrinterComAdapter
    {
        /// <summary>
        /// The communication assembly is loaded here, before the strategy exists. The Rhino
        /// overload instead hands over only the file name and leaves loading to the strategy.
        /// </summary>
        public PrinterCommunicationAdapter(string communicationAssemblyFileName, PrinterPapers<DZConsumable> cassettes)
        {
            // Typed to IRhinoCommunication, unlike the ILegacyRhinoCommunication that the Rhino
            // strategy loads for itself.
            IRhinoCommunication comLib = PrinterCommunicationLoader.LoadLibrary<IRhinoCommunication>(communicationAssemblyFileName);
            Strategy = new PhysicalPrinterCommStrategy(comLib, cassettes);
        }

        /// <summary>
        /// RhinoPrinterCommStrategy stores the file name and loads the library on first use of its
        /// CommLibrary, so nothing is loaded by this constructor.
        /// </summary>
        public PrinterCommunicationAdapter(string communicationAssemblyFileName, string printerName)
        {
            Strategy = new RhinoPrinterCommStrategy(communicationAssemblyFileName, printerName);
        }

        /// <summary>
        /// The parameterless overload selects the dummy strategy, so the adapter can be used
        /// without a communication assembly.
        /// </summary>
        public PrinterCommunicationAdapter()
        {
            Strategy = new DummyPrinterCommStrategy();
        }

        public void GetVersions(out String OSVersion, out String FWVersion, out String AppVersion, out String MWVersion, out String OverallVersion)
        {
            Strategy.GetVersions(out OSVersion, out FWVersion, out AppVersion, out MWVersion, out OverallVersion);
        }

        public string GetFile(EPrinterFileType eType, string sourceFileName, string destinationFileFullPath)
        {
            return Strategy.GetFile(eType, sourceFileName, destinationFileFullPath);
        }

        public string PutFile(EPrinterFileType eType, string sourceFullPath, string printerFileName)
        {
            return Strategy.PutFile(eType, sourceFullPath, printerFileName);
        }

        public void DeleteFile(EPrinterFileType eType, string printerFileName)
        {
            Strategy.DeleteFile(eType, printerFileName);
        }


        public List<PrinterStatusItem> GetPrinterStatus()
        {
            return Strategy.GetPrinterStatus();
        }

        public List<PrinterStatusItem> GetFilteredPrinterErrorStatus()
        {
            return Strategy.GetFilteredPrinterErrorStatus();
        }

        public DZConsumable InsertedCassette
        {
            get
            {
                return Strategy.InsertedCassette;
            }
        }

        public bool IsCassetteDetectionSupported
        {
            get
            {
                return Strategy.IsCassetteDetectionSupported;
            }
        }

        public string GetCurrentPrinterNameUIThread()
        {
            return Strategy.GetCurrentPrinterNameUIThread();
        }

        public void ResumePrinting()
        {
            Strategy.ResumePrinting();
        }

        public void ClearErrors()
        {
            Strategy.ClearErrors();
        }

        public void FeedForward()
        {
            Strategy.FeedForward();
        }

        public void CutLabel()
        {
            Strategy.CutLabel();
        }

        public void SetCutterMode(TapeCutMode? mode)
        {
            Strategy.SetCutterMode(mode);
        }

        public bool ApplyUpdate(string updateSourcePath)
        {
            return Strategy.ApplyUpdate(updateSourcePath);
        }

        public bool ApplyUpdates(List<string> updateSourcePaths)
        {
            return Strategy.ApplyUpdates(updateSourcePaths);
        }

        public void Reboot()
        {
            Strategy.Reboot();
        }

        public string GetDeviceID()
        {
            return Strategy.GetDeviceID();
        }

        /// <summary>
        /// Writes through to the strategy, so every holder of this adapter sees the same selection
        /// flag.
        /// </summary>
        public bool IsSelectedPrinter
        {
            get
            {
                return Strategy.IsSelectedPrinter;
            }
            set
            {
                Strategy.IsSelectedPrinter = value;
            }
        }

        /// <summary>
        /// Writes through to the strategy. With the Rhino strategy, setting this true makes its
        /// Connect return early without opening the printer.
        /// </summary>
        public bool IsPrinterConnected
        {
            get
            {
                return Strategy.IsPrinterConnected;
            }
            set
            {
                Strategy.IsPrinterConnected = value;
            }
        }

        public int BatteryChargedPercentage
        {
            get
            {
                return Strategy.BatteryChargedPercentage;
            }
        }

        public EBatteryStatus BatteryStatus
        {
            get
            {
                return Strategy.BatteryStatus;
            }
        }

        public EChargingStatus ChargingStatus
        {
            get
            {
                return Strategy.ChargingStatus;
            }
        }

        public EExternalPowerSupplyStatus ExternalPowerStatus
        {
            get
            {
                return Strategy.ExternalPowerStatus;
            }
        }

        public EBatteryChargedLevel BatteryChargedLevel
        {
            get
            {
                return Strategy.BatteryChargedLevel;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this property does not consult the strategy.
        /// </summary>
        public string LastPrinterException
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IList<FileType> JobFiles
        {
            get
            {
                return Strategy.JobFiles;
            }
        }

        public IList<FileType> ImageFiles
        {
            get
            {
                return Strategy.ImageFiles;
            }
        }

        public IList<FileType> TemplateFiles
        {
            get
            {
                return Strategy.TemplateFiles;
            }
        }

        public ulong FreeSpaceKB
        {
            get
            {
                return Strategy.FreeSpaceKB;
            }
        }

        public ulong UsedSpaceKB
        {
            get
            {
                return Strategy.UsedSpaceKB;
            }
        }

        public void Refresh()
        {
            Strategy.Refresh();
        }

        public void Disconnect()
        {
            Strategy.Disconnect();
        }

        /// <summary>
        /// The handler is passed unchanged. With the Rhino strategy a null handler opens the
        /// printer but skips uploading, file listing and the free-space reading.
        /// </summary>
        public void Connect(RhinoComLibraryProgressChangedHandler comProgressChangeHandler)
        {
            Strategy.Connect(comProgressChangeHandler);
        }

        /// <summary>
        /// The Rhino strategy returns null here and publishes memory changes through its separate
        /// LegacyPrinterMemoryChanged instead.
        /// </summary>
        public PrinterMemoryChangedEvent PrinterMemoryChangedEvent => Strategy.PrinterMemoryChangedEvent;

        /// <summary>
        /// Every constructor assigns this, and every forwarding member relies on it being set.
        /// </summary>
        protected IPrinterCommunicationAdapter Strategy { get; set; }
        public IList<string> SupportTemplateTypes => Strategy.SupportTemplateTypes;

        /// <summary>
        /// Returns null whichever strategy is active, so the strategy's own LoadFileCompleted event
        /// is not reachable through this adapter.
        /// </summary>
        public LegacyPrinterLoadFileCompletedEvent LoadFileCompleted => null;
    }
}
