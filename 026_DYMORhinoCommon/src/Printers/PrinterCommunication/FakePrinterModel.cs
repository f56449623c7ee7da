using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Common.Printers.PrinterCommunication
{
    public class FakePrinterModel : BaseModel
    {
        #region Singleton
        private static FakePrinterModel _instance;
        public static FakePrinterModel Instance => _instance ?? (_instance = new FakePrinterModel());

        private FakePrinterModel() { }
        #endregion

        #region services
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private IApplicationSettings SettingsService => _applicationSettings.Value;
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private ISKUService ConsumableService => _consumableService.Value;
        #endregion
        #region settings
        public string ImageLibraryPath {
            get => SettingsService.GetStringValue("FakePrinterImageLibraryPath");
            set { SettingsService.SetStringValue("FakePrinterImageLibraryPath", value); OnPropertyChanged("ImageLibraryPath"); }
        }
        public string JobFileLibraryPath {
            get => SettingsService.GetStringValue("FakePrinterJobFileLibraryPath");
            set { SettingsService.SetStringValue("FakePrinterJobFileLibraryPath", value); OnPropertyChanged("JobFileLibraryPath"); }
        }
        public string TemplateLibraryPath {
            get => SettingsService.GetStringValue("FakePrinterTemplateLibraryPath");
            set { SettingsService.SetStringValue("FakePrinterTemplateLibraryPath", value); OnPropertyChanged("TemplateLibraryPath"); }
        }
        #endregion

        #region Global settings used for the fake printer
        public event EventHandler CreatePrinterStatusChanged;
        public event EventHandler CreatePrintInterrupt;
        private string _cassetteIdentifier = "VinylWhtOnGrn19mm";
        private int _batteryPercentage = 100;
        private EBatteryStatus _batteryStatus = EBatteryStatus.Charged;
        private EChargingStatus _chargingStatus = EChargingStatus.NoCharging;
        private ECassettePresence _cassettePresenceStatus = ECassettePresence.Inserted;
        private EExternalPowerSupplyStatus _extPowerSupplyStatus = EExternalPowerSupplyStatus.NotConnected;
        private EPowerStatus _powerStatus;

        /// <summary>
        /// Throws a create printer status message
        /// </summary>
        public void ThrowCreatePrinterStatusChanged()
        {
            CreatePrinterStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Throws a create printer interrupt message
        /// </summary>
        public void ThrowCreatePrintInterrupt()
        {
            CreatePrintInterrupt?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Bindable property for the Cassette Identifier
        /// </summary>
        public string CassetteIdentifier
        {
            get { return _cassetteIdentifier; }
            set
            {
                _cassetteIdentifier = value;
                OnPropertyChanged("CassetteIdentifier");
            }
        }

        /// <summary>
        /// Bindable property for the Charged Percentage
        /// </summary>
        public int BatteryChargedPercentage
        {
            get { return _batteryPercentage; }
            set
            {
                if (value == _batteryPercentage) return;
                _batteryPercentage = value;
                OnPropertyChanged("BatteryChargedPercentage");
            }
        }
        
        /// <summary>
        /// This indicates if the presence mode is enable for the battery status
        /// </summary>
        public bool SendBatteryStatus { get; set; }

        /// <summary>
        /// The battery status
        /// </summary>
        public EBatteryStatus BatteryStatus
        {
            get
            {
                return _batteryStatus;
            }
            set
            {
                if (_batteryStatus == value)
                    return;
                _batteryStatus = value;

                OnPropertyChanged("BatteryStatus");
            }
        }

        /// <summary>
        /// This indicates if the presence mode is enable for the charging status
        /// </summary>
        public bool SendChargingStatus { get; set; }

        /// <summary>
        /// The charging status
        /// </summary>
        public EChargingStatus ChargingStatus
        {
            get
            {
                return _chargingStatus;
            }
            set
            {
                if (_chargingStatus == value)
                    return;
                _chargingStatus = value;

                OnPropertyChanged("ChargingStatus");
            }
        }
        /// <summary>
        /// This indicates if the presence mode is enable for the Power status
        /// </summary>
        public bool SendPowerStatus { get; set; }

        /// <summary>
        /// The Power status
        /// </summary>
        public EPowerStatus PowerStatus
        {
            get
            {
                return _powerStatus;
            }
            set
            {
                if (_powerStatus == value)
                    return;
                _powerStatus = value;

                OnPropertyChanged("PowerStatus");
            }
        }

        /// <summary>
        /// This indicates if the presence mode is enable for the cassette door status
        /// </summary>
        public bool SendCassetteDoorStatus { get; set; }

        /// <summary>
        /// The cassetet door status
        /// </summary>
        private ECassetteDoorStatus _cassetteDoorStatus;
        public ECassetteDoorStatus CassetteDoorStatus
        {
            get
            {
                return _cassetteDoorStatus;
            }
            set
            {
                if (_cassetteDoorStatus == value)
                    return;
                _cassetteDoorStatus = value;

                OnPropertyChanged("CassetteDoorStatus");
            }
        }

        /// <summary>
        /// This indicates if the presence mode is enable for the cassette presence status
        /// </summary>
        public bool SendCassettePresenceStatus { get; set; }

        /// <summary>
        /// the cassette presence status
        /// </summary>
        public ECassettePresence CassettePresenceStatus
        {
            get
            {
                return _cassettePresenceStatus;
            }
            set
            {
                if (_cassettePresenceStatus == value)
                    return;
                _cassettePresenceStatus = value;

                OnPropertyChanged("CassettePresenceStatus");
            }
        }

        /// <summary>
        /// This indicates if the presence mode is enable for the print head temp status
        /// </summary>
        public bool SendPrintHeadTempStatus { get; set; }

        /// <summary>
        /// the Print head temp status
        /// </summary>
        private EPrintHeadTemperature _printHeadTempStatus;
        public EPrintHeadTemperature PrintHeadTempStatus
        {
            get
            {
                return _printHeadTempStatus;
            }
            set
            {
                if (_printHeadTempStatus == value)
                    return;
                _printHeadTempStatus = value;

                OnPropertyChanged("PrintHeadTempStatus");
            }
        }


        /// <summary>
        /// This indicates if the presence mode is enable for the label status
        /// </summary>
        public bool SendLabelStatus { get; set; }

        /// <summary>
        /// the label status
        /// </summary>
        private ELabelStatus _labelStatus;
        public ELabelStatus LabelStatus
        {
            get
            {
                return _labelStatus;
            }
            set
            {
                if (_labelStatus == value)
                    return;
                _labelStatus = value;

                OnPropertyChanged("LabelStatus");
            }
        }

        /// <summary>
        /// This indicates if the presence mode is enable for the Cutter status
        /// </summary>
        public bool SendCutterStatus { get; set; }

        /// <summary>
        /// the Cutter status
        /// </summary>
        private ECutterStatus _cutterStatus;
        public ECutterStatus CutterStatus
        {
            get
            {
                return _cutterStatus;
            }
            set
            {
                if (_cutterStatus == value)
                    return;
                _cutterStatus = value;

                OnPropertyChanged("CutterStatus");
            }
        }
        /// <summary>
        /// This indicates if the presence mode is enable for the cassette memory status
        /// </summary>
        public bool SendCassetteMemoryStatus { get; set; }

        /// <summary>
        /// the cassette memory status
        /// </summary>
        private ECassetteMemoryStatus _cassetteMemoryStatus;
        public ECassetteMemoryStatus CassetteMemoryStatus
        {
            get
            {
                return _cassetteMemoryStatus;
            }
            set
            {
                if (_cassetteMemoryStatus == value)
                    return;
                _cassetteMemoryStatus = value;

                OnPropertyChanged("CassetteMemoryStatus");
            }
        }
        /// <summary>
        /// This indicates if the presence mode is enable for the Printer status
        /// </summary>
        public bool SendPrintStatus { get; set; }

        /// <summary>
        /// the Printer status
        /// </summary>
        private EPrintStatus _printStatus;
        public EPrintStatus PrintStatus
        {
            get
            {
                return _printStatus;
            }
            set
            {
                if (_printStatus == value)
                    return;
                _printStatus = value;

                OnPropertyChanged("PrintStatus");
            }
        }

        /// <summary>
        /// This indicates if the presence mode is enable for the ext power supply status
        /// </summary>
        public bool SendExtPowerSupplyStatus { get; set; }

        /// <summary>
        /// the Ext power supply status
        /// </summary>
        public EExternalPowerSupplyStatus ExtPowerSupplyStatus
        {
            get
            {
                return _extPowerSupplyStatus;
            }
            set
            {
                if (_extPowerSupplyStatus == value)
                    return;
                _extPowerSupplyStatus = value;

                OnPropertyChanged("ExtPowerSupplyStatus");
            }
        }
        EPrintInterruptIssue _printInterruptIssue;
        public EPrintInterruptIssue PrintInterruptIssue
        {
            get => _printInterruptIssue;
            set
            {
                if (_printInterruptIssue == value)
                    return;
                _printInterruptIssue = value;
                OnPropertyChanged("PrintInterruptIssue");
            }
        }
        private PrinterPapers<DZConsumable> _cassettes;
        /// <summary>
        /// List of cassettes
        /// </summary>
        public PrinterPapers<DZConsumable> Cassettes {
            get => _cassettes;
            set { _cassettes = value; OnPropertyChanged("Cassettes"); }
        } 
        /// <summary>
        /// Cassette to show in the printer panel
        /// </summary>
        private DZConsumable _selectedCassette;
        public DZConsumable SelectedCassette
        {
            get {
                if (_selectedCassette == null) { 
                    _selectedCassette = ConsumableService.CurrentSKU as DZConsumable;
                    CassetteIdentifier = ConsumableService.CurrentSKU.SKU;
                }
                return _selectedCassette;
            }
            set { _selectedCassette = value;
                CassetteIdentifier = value != null ? value.SKU : string.Empty;
                OnPropertyChanged("SelectedCassette");
            }
        }

        #endregion

    }
}
