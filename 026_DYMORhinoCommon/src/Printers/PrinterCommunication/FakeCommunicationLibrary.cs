/*
 * Simulates a printer connection by reading all values from the shared FakePrinterModel singleton
 * and passing its changes on as communication events. The constructor wires three paths. First,
 * model property changes become cassette, single-status or battery-percentage events. Second, the
 * model's CreatePrinterStatusChanged and CreatePrintInterrupt events raise a batched status event
 * or a print-interrupt event. Third, a PrinterChangedEvent from the event service replaces the
 * model's cassette list with the new printer's compatible consumables. Because the model is a
 * singleton, every instance reads the same state and adds its own handlers to it. File operations
 * work directly on the local file system through System.IO.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using TapeCutMode = DYMO.Printer.Communication.Base.Enums.TapeCutMode;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DirectoryType = DYMO.Printer.Communication.Base.FileSystem.DirectoryType;

namespace DYMO.Rhino.Common.Printers.PrinterCommunication
{
    public class FakeCommunicationLibrary : IRhinoCommunication, ICommonCommunication, IPrinterFileSystem, IPrinterStatus
    {
        /// <summary>
        /// The service locator supplies a Lazy, and the constructor forces its Value when it
        /// subscribes to PrinterChangedEvent. Construction therefore needs IDYMOEventService to be
        /// resolvable.
        /// </summary>
        private readonly Lazy<IDYMOEventService> _eventAggregator =
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        #region Private methods

        public FakeCommunicationLibrary()
        {
            // The order of the checks matters. "CassetteIdentifier" is tested first. Any name
            // ending in "Status" then goes to FirePrinterStatusChanged, including "BatteryStatus"
            // and "ChargingStatus", so those never reach OnBatteryStatusChanged.
            // "BatteryChargedPercentage" does not end in "Status" and falls through to the last
            // branch.
            Model.PropertyChanged += (obj, args) =>
                                         {
                                             if (args.PropertyName == "CassetteIdentifier")
                                             {
                                                 FireCassetteChanged();
                                             }
                                             else if (Regex.Match(args.PropertyName, "Status$").Success)
                                             {
                                                 FirePrinterStatusChanged(args.PropertyName);
                                             }
                                             else if (args.PropertyName == "BatteryChargedPercentage")
                                             {
                                                 FireBatterChargedPercentageChanged();
                                             }
                                         };

            EventAggregator.GetEvent<PrinterChangedEvent>().
                            Subscribe(OnPrinterChanged);

            // These handlers are attached to the singleton model, so each instance constructed
            // adds its own pair.
            Model.CreatePrinterStatusChanged += Model_CreatePrinterStatusChanged;
            Model.CreatePrintInterrupt += Model_CreatePrintInterrupt;
        }      

        /// <summary>
        /// Destructor
        /// </summary>
        ~FakeCommunicationLibrary()
        {
            Model.CreatePrinterStatusChanged -= Model_CreatePrinterStatusChanged;
            Model.CreatePrintInterrupt -= Model_CreatePrintInterrupt;
        }     

        /// <summary>
        /// Builds a batch that holds only the items whose Send flag is set, always in this fixed
        /// order. For example, with only SendCutterStatus and SendPrintStatus set, the result is
        /// [Cutter, Print]. With no flags set, it is empty, and Model_CreatePrinterStatusChanged
        /// still raises the event with that empty list.
        /// </summary>
        protected List<PrinterStatusItem> CreateChangedStatusList()
        {
            var printerStatusList = new List<PrinterStatusItem>();
            if (Model.SendBatteryStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.Battery, Model.BatteryStatus));
            }
            if (Model.SendCassetteDoorStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.CassetteDoor, Model.CassetteDoorStatus));
            }
            if (Model.SendCassetteMemoryStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.CassetteMemory, Model.CassetteMemoryStatus));
            }
            if (Model.SendCassettePresenceStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.CassettePresence, Model.CassettePresenceStatus));
            }
            if (Model.SendChargingStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.Charging, Model.ChargingStatus));
            }
            if (Model.SendCutterStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.Cutter, Model.CutterStatus));
            }
            if (Model.SendExtPowerSupplyStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.ExternalPower, Model.ExtPowerSupplyStatus));
            }
            if (Model.SendLabelStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.Label, Model.LabelStatus));
            }
            if (Model.SendPowerStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.Power, Model.PowerStatus));
            }
            if (Model.SendPrintHeadTempStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.PrintHeadTemp, Model.PrintHeadTempStatus));
            }
            if (Model.SendPrintStatus)
            {
                printerStatusList.Add(new PrinterStatusItem(EPrintStatusItem.Print, Model.PrintStatus));
            }
            return printerStatusList;
        }

        /// <summary>
        /// The interrupt issue is read from the model at the time the event fires, and the job
        /// number is always 0. Nothing is built when there are no subscribers.
        /// </summary>
        void Model_CreatePrintInterrupt(object sender, EventArgs e)
        {
            if (OnPrintInterrupt != null)
            {
                EPrintInterruptIssue printInterruptIssue = Model.PrintInterruptIssue;
                var jobNumber = 0;

                var printInterruptEventArgs = new PrintInterruptEventArgs(printInterruptIssue, jobNumber);

                OnPrintInterrupt(this, printInterruptEventArgs);
            }
        }

        void Model_CreatePrinterStatusChanged(object sender, EventArgs e)
        {
            if (OnPrinterStatusChanged != null)
            {
                var statusList = CreateChangedStatusList();
                var printerStatusEventArgs = new PrinterStatusEventArgs(statusList);
                OnPrinterStatusChanged(this, printerStatusEventArgs);
            }
        }

        /// <summary>
        /// Cast&lt;DZConsumable&gt; throws InvalidCastException when it enumerates a consumable
        /// that is not a DZConsumable, so the printer must offer only that type.
        /// </summary>
        private void OnPrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            // This replaces the whole cassette collection on the shared model, so every instance
            // sees the new list.
            Model.Cassettes = new PrinterPapers<DZConsumable>(printer.CompatibleConsumables.Cast<DZConsumable>());
        }

        private FakePrinterModel Model
        {
            get { return FakePrinterModel.Instance; }
        }

        #endregion
       

        #region IRhinoCommunication Members

        protected string CassetteIdentifier
        {
            get { return Model.CassetteIdentifier; }
        }

        public event EventHandler OnCassetteIdentifierChanged;
        public event EventHandler OnPrinterException;

        /// <summary>
        /// Unlike CreateChangedStatusList, this ignores the Send flags and always returns all
        /// eleven items in this fixed order.
        /// </summary>
        public List<PrinterStatusItem> GetPrinterStatus()
        {
            List<PrinterStatusItem> printerStatusItemList = new List<PrinterStatusItem>();
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.Power, Model.PowerStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.CassetteDoor, Model.CassetteDoorStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.CassettePresence, Model.CassettePresenceStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.PrintHeadTemp, Model.PrintHeadTempStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.Label, Model.LabelStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.Cutter, Model.CutterStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.CassetteMemory, Model.CassetteMemoryStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.Print, Model.PrintStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.ExternalPower, Model.ExtPowerSupplyStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.Battery, Model.BatteryStatus));
            printerStatusItemList.Add(new PrinterStatusItem(EPrintStatusItem.Charging, Model.ChargingStatus));

            return printerStatusItemList;
        }


        /// <summary>
        /// No filtering is applied: the full status list is returned, including items that show no
        /// error.
        /// </summary>
        public List<PrinterStatusItem> GetFilteredPrinterErrorStatus()
        {
            return GetPrinterStatus();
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

        public void SetCutterMode(TapeCutMode? mode)
        {
        }

        public void CutLabel()
        {
        }

        public void ApplyUpdate(string updateSourcePath)
        {
            throw new NotImplementedException();
        }

        public void Reboot()
        {
        }
       
        /// <summary>
        /// This is the same fixed identifier that DummyPrinterCommStrategy.GetDeviceID returns.
        /// </summary>
        public string GetDeviceId()
        {
            return "FakePrinter";
        }

        public string GetCassetteIdentifier()
        {
            return CassetteIdentifier;
        }

        #endregion

       

        #region IPrinterCommunication Members

        public event EventHandler OnBatteryStatusChanged;
        public event EventHandler OnBatteryChargedPercentageChanged;
        public event PrinterStatusChangedHandler OnPrinterStatusChanged;
        public event PrintInterruptHandler OnPrintInterrupt;

        private void FireBatterChargedPercentageChanged()
        {
            if (OnBatteryChargedPercentageChanged != null)
            {
                OnBatteryChargedPercentageChanged(this, EventArgs.Empty);
            }
        }

        private void FireChargingStatusChanged()
        {
            if (OnBatteryStatusChanged != null)
            {
                OnBatteryStatusChanged(this, EventArgs.Empty);
            }
        }

        private void FireCassetteChanged()
        {
            if (OnCassetteIdentifierChanged != null)
            {
                OnCassetteIdentifierChanged(this, EventArgs.Empty);
            }
        }

        private void FirePrinterException()
        {
            if (OnPrinterException != null)
            {
                OnPrinterException(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds a one-item list for the property that changed. statusName must match a model
        /// property name exactly. A name that ends in "Status" but has no case here, such as
        /// "FooStatus", raises no event.
        /// </summary>
        private void FirePrinterStatusChanged(string statusName)
        {
            if (OnPrinterStatusChanged == null)
            {
                return;
            }

            var printerStatusItemList = new List<PrinterStatusItem>();

            PrinterStatusItem statusItem;
            switch (statusName)
            {
                case "PowerStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.Power, Model.PowerStatus);
                    break;
                case "CassetteDoorStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.CassetteDoor, Model.CassetteDoorStatus);
                    break;
                case "CassettePresenceStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.CassettePresence, Model.CassettePresenceStatus);
                    break;
                case "PrintHeadTempStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.PrintHeadTemp, Model.PrintHeadTempStatus);
                    break;
                case "CutterStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.Cutter, Model.CutterStatus);
                    break;
                case "LabelStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.Label, Model.LabelStatus);
                    break;
                case "CassetteMemoryStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.CassetteMemory, Model.CassetteMemoryStatus);
                    break;
                case "PrintStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.Print, Model.PrintStatus);
                    break;
                case "ExtPowerSupplyStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.ExternalPower, Model.ExtPowerSupplyStatus);
                    break;
                case "BatteryStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.Battery, Model.BatteryStatus);
                    break;
                case "ChargingStatus":
                    statusItem = new PrinterStatusItem(EPrintStatusItem.Charging, Model.ChargingStatus);
                    break;
                default:
                    statusItem = null;
                    break;
            }

            if (statusItem != null)
            {
                printerStatusItemList.Add(statusItem);
                var printerStatusEventArgs = new PrinterStatusEventArgs(printerStatusItemList);
                OnPrinterStatusChanged(this, printerStatusEventArgs);    
            }            
        }

        private void FirePrintInterrupt()
        {
            if (OnPrintInterrupt == null)
            {
                return;
            }

            EPrintInterruptIssue printInterruptIssue = Model.PrintInterruptIssue;
            var jobNumber = 0;

            var printInterruptEventArgs = new PrintInterruptEventArgs(printInterruptIssue, jobNumber);

            OnPrintInterrupt(this, printInterruptEventArgs);
        }

        /// <summary>
        /// Each battery and charging getter reads the model again on every call, so it returns
        /// whatever the model holds at that moment.
        /// </summary>
        public int GetBatteryChargedPercentage()
        {
            return BatteryChargedPercentage;
        }

        protected int BatteryChargedPercentage
        {
            get { return Model.BatteryChargedPercentage; }
        }

        public EBatteryStatus GetBatteryStatus()
        {
            return BatteryStatus;
        }

        protected EBatteryStatus BatteryStatus
        {
            get { return Model.BatteryStatus; }
        }

        public EChargingStatus GetChargingStatus()
        {
            return ChargingStatus;
        }

        /// <summary>
        /// This returns a constant rather than Model.ExtPowerSupplyStatus, which GetPrinterStatus
        /// reports. The two can therefore differ.
        /// </summary>
        public EExternalPowerSupplyStatus GetExternalPowerStatus()
        {
            return EExternalPowerSupplyStatus.NoExternalPower;
        }

        protected EChargingStatus ChargingStatus
        {
            get { return Model.ChargingStatus; }
        }

        #endregion

        #region IPrinterFileSystem Members

        public event EventHandler OnUsbPrinterDisconnect;

        private void FireUsbPrinterDisconnectChanged()
        {
            if (OnUsbPrinterDisconnect != null)
            {
                OnUsbPrinterDisconnect(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies into the destination folder without overwriting. While the target exists, a
        /// counter is appended to the original base name. For example, if "lib\a.txt" exists, it
        /// tries "lib\a0.txt", then "lib\a1.txt". The suffix is never stacked onto an earlier try,
        /// as in "a01".
        /// </summary>
        public string GetFile(string printerFullPath, string destinationFullPath)
        {            
            //Copy to the local library            
            int count = 0;
            var newDestinationFullPath = destinationFullPath;
            while (File.Exists(newDestinationFullPath))
            {
                string fileNameWithoutExt = Path.GetFileNameWithoutExtension(destinationFullPath);
                string newFileNameWithoutExt = fileNameWithoutExt + count++;
                newDestinationFullPath = Path.Combine(Path.GetDirectoryName(destinationFullPath) ?? string.Empty,
                                                      newFileNameWithoutExt + Path.GetExtension(destinationFullPath));
            }

            // File.Copy without the overwrite flag throws IOException if the target exists. The
            // loop above normally prevents that. A missing source file still throws.
            File.Copy(printerFullPath, newDestinationFullPath);            
            
            // The returned path is the one actually written, which may differ from
            // destinationFullPath.
            return newDestinationFullPath;
        }

        /// <summary>
        /// The source is copied to printerFullPath through the same rename-on-collision logic, and
        /// the path actually used is returned.
        /// </summary>
        public string PutFile(string sourceFullPath, string printerFullPath)
        {
            return GetFile(sourceFullPath, printerFullPath);
        }

        public string GetImageLibraryPath()
        {
            return Model.ImageLibraryPath;
        }

        public string GetJobFileLibraryPath()
        {
            return Model.JobFileLibraryPath;
        }

        public string GetTemplateLibraryPath()
        {
            return Model.TemplateLibraryPath;
        }

        /// <summary>
        /// This fixed folder does not come from the model, unlike the other library paths.
        /// </summary>
        public string GetUpdateLibraryPath()
        {
            return @"c:\tmp";
        }

        /// <summary>
        /// File.Delete does not throw when the file is absent but its directory exists. It does
        /// throw when the directory is missing.
        /// </summary>
        public void DeleteFile(string fileName)
        {
            File.Delete(fileName);
        }

        /// <summary>
        /// Access-denied errors produce null instead of an exception, so callers must check for
        /// null. Any other exception propagates.
        /// </summary>
        public DirectoryType GetFiles(string fullPath)
        {
            try
            {
                var dir = new DirectoryType(fullPath, false);
                return dir;
            }
            catch (UnauthorizedAccessException unae)
            {               
                var str = unae.Message;
                return null;
            }
            
        }

        /// <summary>
        /// Always returns an empty list, so the catch block does not run for this code.
        /// </summary>
        public List<string> GetLogFiles()
        {
            try
            {
                return new List<string>();
            }
            catch (UnauthorizedAccessException unae)
            {
                var str = unae.Message;
                return null;
            }
        }

        /// <summary>
        /// These are fixed strings that do not depend on the model.
        /// </summary>
        public void GetVersions(out string osVersion, out string fwVersion, out string appVersion, out string mwVersion, out string overallVersion)
        {
            osVersion = "1.00.789";
            fwVersion = "2.1.112";
            appVersion = "1.0";
            mwVersion = "1.1";
            overallVersion = "1.0";
        }

        /// <summary>
        /// Uses the first drive that DriveInfo.GetDrives reports. TotalFreeSpace and TotalSize
        /// throw IOException if that drive is not ready.
        /// </summary>
        public void GetDiskSpaceKb(out ulong freeSpace, out ulong usedSpace)
        {
            var drive = System.IO.DriveInfo.GetDrives().First();
            // Integer division truncates to whole KB. For example, 2,048,000 free bytes give 2000
            // KB.
            freeSpace = Convert.ToUInt64(drive.TotalFreeSpace/1024);
            // Used space is the truncated total minus the truncated free space. For example, a
            // total of 10,240,000 bytes gives 10000 KB, and minus 2000 free that leaves 8000 KB.
            usedSpace = Convert.ToUInt64(drive.TotalSize) / 1024 - Convert.ToUInt64(freeSpace);
        }

        public string GetPrinterType()
        {
            throw new NotImplementedException();
        }

        public void RenameFile(string oldFileName, string newFileName)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region ICommonCommunication Members

        /// <summary>
        /// Open and Close keep no connection state, so calls in any order or repeated calls have no
        /// effect.
        /// </summary>
        public void Open(string printerName, bool lockDevice)
        {
        }
        public void Close()
        {
        }
       
        #endregion
    }
}
