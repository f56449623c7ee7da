/*
 * Implements both printer adapter interfaces with no device behind them. Status and file-list
 * queries return new empty lists. Battery, power, cassette and capability members return
 * constants. Feed, cut, resume, clear and reboot return without doing anything. File transfer,
 * version, update, connect and disconnect members throw NotImplementedException, so callers must
 * keep to the non-throwing members. The only state is the two settable bool properties and
 * PrinterMemoryChangedEvent, whose private setter is never called here, so it stays null.
 */
using System.Collections.Generic;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using TapeCutMode = DYMO.Printer.Communication.Base.Enums.TapeCutMode;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Common;
using DYMO.Printer.Communication.Base.FileSystem;
using System;

namespace DYMO.Rhino.Common.Printers.PrinterCommunication
{
    /// <summary>
    /// A dummy printer communication strategy object intended for testing only.
    /// </summary>
    public class DummyPrinterCommStrategy : IPrinterCommunicationAdapter, ILegacyPrinterComAdapter
    {

        #region IPrinterCommunicationAdapter implementation

        public void GetVersions(out string OSVersion, out string FWVersion,
            out string AppVersion, out string MWVersion, out string OverallVersion)
        {
            throw new NotImplementedException();
        }

        public string PutFile(EPrinterFileType eType,
                              string sourceFullPath, string printerFileName)
        {
            throw new NotImplementedException();
        }

        public string GetFile(EPrinterFileType eType,
                              string sourceFileName, string destinationFileFullPath)
        {
            throw new NotImplementedException();
        }

        public void DeleteFile(EPrinterFileType eType,
                                string printerFileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A new list is built on every call, so a caller can change the returned list without
        /// affecting later calls.
        /// </summary>
        public List<PrinterStatusItem> GetPrinterStatus()
        {
            return new List<PrinterStatusItem>();
        }

        public List<PrinterStatusItem> GetFilteredPrinterErrorStatus()
        {
            return new List<PrinterStatusItem>();
        }

        public void ResumePrinting()
        {
        }

        public void ClearErrors()
        {
        }

        public void FeedForward()
        {
        }

        public void CutLabel()
        {
        }

        public void SetCutterMode(TapeCutMode? mode)
        {
        }

        /// <summary>
        /// Callers must handle a null cassette. IsCassetteDetectionSupported reports false to match
        /// this.
        /// </summary>
        public DZConsumable InsertedCassette
        {
            get
            {
                return null;
            }
        }

        public bool ApplyUpdate(string updateSourcePath)
        {
            throw new NotImplementedException();
        }

        public bool ApplyUpdates(List<string> updateSourcePaths)
        {
            throw new NotImplementedException();
        }

        public void Reboot()
        {
        }

        public bool IsCassetteDetectionSupported
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// This is the same fixed identifier that FakeCommunicationLibrary.GetDeviceId returns.
        /// </summary>
        public string GetDeviceID()
        {
            return "FakePrinter";
        }

        public string GetCurrentPrinterNameUIThread()
        {
            return string.Empty;
        }

        /// <summary>
        /// Plain auto-properties. The values are stored but nothing else in this class reads them.
        /// </summary>
        public bool IsSelectedPrinter { get; set; }

        public bool IsPrinterConnected { get; set; }

        public int BatteryChargedPercentage { get { return 0; } }
        
        public EBatteryStatus BatteryStatus { get { return EBatteryStatus.NA; } }
       
        public EChargingStatus ChargingStatus { get { return EChargingStatus.NoCharging; } }

        public EExternalPowerSupplyStatus ExternalPowerStatus { get { return EExternalPowerSupplyStatus.NoExternalPower; } }

        public virtual EBatteryChargedLevel BatteryChargedLevel
        {
            get { return EBatteryChargedLevel.None; }
        }

        public void Refresh()
        {
        }

        public void Disconnect()
        {
            throw new NotImplementedException();
        }

        public void Connect(RhinoComLibraryProgressChangedHandler comProgressChangeHandler)
        {
            throw new NotImplementedException();
        }

        public PrinterMemoryChangedEvent PrinterMemoryChangedEvent { get; private set; }

        /// <summary>
        /// Reading this property throws, so even a diagnostic read of the last error fails.
        /// </summary>
        public string LastPrinterException
        {
            get
            {
                throw new NotImplementedException();
            }
        }


        #region File system property implementation

        /// <summary>
        /// Each file list getter returns a fresh empty list, so adding to it never shows up on the
        /// next read.
        /// </summary>
        public IList<FileType> JobFiles
        {
            get
            {
                return new List<FileType>();
            }
        }

        public IList<FileType> ImageFiles
        {
            get
            {
                return new List<FileType>();
            }
        }

        public IList<FileType> TemplateFiles
        {
            get
            {
                return new List<FileType>();
            }
        }

        /// <summary>
        /// Free space is reported as 1 KB and used space as 0, so a free-space check sees a nonzero
        /// but minimal amount.
        /// </summary>
        public ulong FreeSpaceKB { get { return 1; } }

        public ulong UsedSpaceKB { get { return 0; } }

        #endregion

        public bool IsTapePrinter
        {
            get { return false; }
        }
        /// <summary>
        /// This returns null, not an empty list, so callers that enumerate it must check for null
        /// first.
        /// </summary>
        public IList<string> SupportTemplateTypes
        {
            get { return null; }
        }
        /// <summary>
        /// This returns a null event object, so subscribing through it throws
        /// NullReferenceException.
        /// </summary>
        public LegacyPrinterLoadFileCompletedEvent LoadFileCompleted
        {
            get { return null; }
        }
    }
}
