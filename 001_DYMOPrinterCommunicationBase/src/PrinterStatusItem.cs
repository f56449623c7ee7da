using System;
using DYMO.Printer.Communication.Base.Enums;

namespace DYMO.Printer.Communication.Base.Events
{
	/// <summary>
	/// Serves an generic structure we use to store different printer-statuses
	/// </summary>
    public class PrinterStatusItem
    {
        public PrinterStatusItem(EPrintStatusItem item, Enum enumValue)
        {
            StatusItem = item;
            EnumValue = enumValue;
        }

        /// <summary>
        /// Indicates which status is the status item for, so we know in which attribute to store this value
        /// </summary>
        public EPrintStatusItem StatusItem { get; set; }

        /// <summary>
        /// The actual value of the status represented in a generic enum value
        /// </summary>
        public Enum EnumValue { get; set; }

        /// <summary>
        /// Indicates if passes printer-status object matches the type of the status-item
        /// </summary>
        /// <param name="enumValue">Type to check</param>
        /// <returns>True, if both are of the same type </returns>
        public Boolean MatchesType(Enum enumValue)
        {
            return this.MatchesType(enumValue.GetType());
        }

        /// <summary>
        /// Indicates if passes printer-status type matches the type of the status-item
        /// </summary>
        /// <param name="type">Type to check</param>
        /// <returns>True, if both are of the same type </returns>
        public Boolean MatchesType(Type type)
        {
            return this.EnumValue.GetType().Equals(type);
        }

        /// <summary>
        /// Indicates if passes printer-status type matches the type of the status-item
        /// </summary>
        /// <param name="type">Type to check</param>
        /// <returns>True, if both are of the same type </returns>
        public Boolean MatchesType(String type)
        {
            return this.EnumValue.GetType().ToString().Equals(type);
        }

        /// <summary>
        /// Indicates if passed printer-status equals represented printer-status
        /// </summary>
        /// <param name="obj">Printerstatus to check</param>
        /// <returns>True, if the passes status equals this one</returns>
        public Boolean Equals(Enum obj)
        {
            // We can only continue if we have an equal type
            Boolean isEqual = false;

            if (this.MatchesType(obj.GetType()))
            {
                // Check if both equal
                isEqual = this.EnumValue.ToString().Equals(obj.ToString());
            }
            else
            {
                isEqual = false;
            }

            return isEqual;
        }

        /// <summary>
        /// String representation of the status-value
        /// </summary>
        /// <returns>String representing status-value</returns>
        public override string ToString()
        {
            return this.EnumValue.ToString();
        }
    }
}

namespace DYMO.Printer.Communication.Base.Enums
{
    /// <summary>
    /// Battery statusus
    /// </summary>
    public enum EBatteryStatus
    {
        High,
        Medium,
        Low,
        CriticallyLow,
        Empty,
        NoBattery,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Normal,
        Full,
        Adapter,
        Abnormal,
        NA,
        NoPowerSupply,
        BatteryLow = Low,
        NotInstalled = NoBattery,
        Fault = Error,
        BatteryFail = Error,
        Charged = Full
    }

    /// <summary>
    /// Cassette door status
    /// </summary>
    public enum ECassetteDoorStatus
    {
        Closed,
        Open,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Invalid,
        Opened = Open,
        DrawerClosed = Closed,
        On = Closed,
        Off = Open
    }

    /// <summary>
    /// Cassette memory statuses
    /// </summary>
    public enum ECassetteMemoryStatus
    {
        NoError,
        Disabled,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        OutOfRange,
        Normal = NoError,
        LabelIDsActionSuccess = NoError,
        InFault = Error,
        UnknownError = Error
    }

    /// <summary>
    /// Cassette presence statuses
    /// </summary>
    public enum ECassettePresence
    {
        Yes,
        No,
        New,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        PhysicallyPresent,
        CleaningCartridge,
        MemoryNotReadByHost,
        Unload,
        LogicallyPresent = Yes,
        Loaded = Yes,
        Inserted = Yes,
        LiveCartridge = Yes,
        Absent = No,
        NotPresent = No,
        NoCassetteDetected = No,
        NoLoaded = No,
        Failure = Error,
        UnreadableCartridge = Error
    }

    /// <summary>
    /// Battery charging status
    /// </summary>
    public enum EChargingStatus
    {
        Idle,
        Charging,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Normal,
        NoPowerSupply,
        TooHotChargingStop,
        NoCharging = Idle,
        Fault = Error,
        AbnormalCharging = Error
    }

    /// <summary>
    /// Cutter statuses
    /// </summary>
    public enum ECutterStatus
    {
        Idle,
        Moving,
        NotPresent,
        Jam,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Feedout,
        NotClosed,
        Ready = Idle,
        Forwarding = Moving,
        NotInstalled = NotPresent,
        Missing = NotPresent,
        CutterNotAvailable = NotPresent,
        CutterStuck = Jam,
        Fault = Error
    }

    /// <summary>
    /// External power statuses
    /// </summary>
    public enum EExternalPowerSupplyStatus
    {
        NoPower,
        Power,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        LowVoltage,
        Normal = Power,
        Connected = Power,
        Supplied = Power,
        NotConnected = NoPower,
        NoExternalPower = NoPower,
        NoSupply = NoPower
    }

    /// <summary>
    /// Label provider status
    /// </summary>
    public enum ELabelStatus
    {
        NoError,
        Low,
        CricticalLow,
        OutOfTape,
        Jam,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Off,
        Forwarding,
        BackFeed,
        Paused,
        Printing,
        On = NoError,
        End = OutOfTape,
        EndOfTape = OutOfTape,
        EndOfLabel = OutOfTape,
        LabelJam = Jam
    }

    /// <summary>
    /// Power statuses
    /// </summary>
    public enum EPowerStatus
    {
        NoError,
        CriticalError,
        NoPowerToPrint,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Off,
        Standby,
        On = NoError,
        LowBattery = NoPowerToPrint,
        BatteryLow = NoPowerToPrint
    }

    /// <summary>
    /// Print head temperature status
    /// </summary>
    public enum EPrintHeadTemperature
    {
        NoError,
        Disabled,
        Overheated,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Low,
        Normal = NoError,
        High = Overheated,
        Overheat = Overheated,
        TooHot = Overheated,
        Fault = Error
    }

    /// <summary>
    /// Print interrupt causes
    /// </summary>
    public enum EPrintInterruptIssue
    {
	    LidOpen,
	    NoCartridge,
	    CartridgeUnreadable,
	    LowOnLabels,
	    OutOfLabels,
        LowBattery,
	    CriticallyLowBattery,
        LowBatteryCanNotPrint,
	    NoCutter,
	    CutterJam,
	    LabelJam,
	    Overheated,
	    GenericError,
	    PausedToCut,
        CartridgeCompatible,
        CartridgeInCompatible,
	    // Further states, and the other names the printer families and callers use for the same states
	    BackFeed,
	    UnableReadTopOfFrom,
	    USBDisconnected,
	    TempLow,
	    FatalBug,
	    PrintHeadUp,
	    SupplyVoltageDropped,
	    LabelStatus,
	    PrintPaused,
	    UnKnown,
	    OpenDoor = LidOpen,
	    CassetteMissing = NoCartridge,
	    CassetteUnreadable = CartridgeUnreadable,
	    EndOfTape = OutOfLabels,
	    BatteryLevelLow = LowBattery,
	    BatteryLevelCritical = CriticallyLowBattery,
	    BatteryLevelNoPrint = LowBatteryCanNotPrint,
	    NoCutterFound = NoCutter,
	    Overheating = Overheated,
	    UndefinedPrinterError = GenericError,
	    ContinuousTapeFeedCompleted = PausedToCut,
	    CassetteCompatible = CartridgeCompatible,
	    CassetteIncompatible = CartridgeInCompatible
    }

    /// <summary>
    /// Printer statuses
    /// </summary>
    public enum EPrintStatus
    {
        Idle,
        Cancelled,
        Printing,
        Paused,
        Finished,
        Error,
        Unknown,
        // Further states, and the other names the printer families and callers use for the same states
        Start,
        Warmingup,
        Sending,
        Receiving,
        Canceled = Cancelled,
        Completed = Finished,
        Wait = Idle
    }

    /// <summary>
    /// All possible status-items
    /// </summary>
    public enum EPrintStatusItem
    {
        PowerStatus,
        CassetteDoorStatus,
        CassettePresence,
        PrintHeadTemperature,
        CutterStatus,
        LabelStatus,
        CassetteMemoryStatus,
        PrintStatus,
        ExternalPowerSupplyStatus,
        BatteryStatus,
        ChargingStatus,
        // Further states, and the other names the printer families and callers use for the same states
        BusyStatus,
        Power = PowerStatus,
        StatusPower = PowerStatus,
        CassetteDoor = CassetteDoorStatus,
        StatusCassetteDoor = CassetteDoorStatus,
        eCassetteDoorStatus = CassetteDoorStatus,
        CassettePresenceStatus = CassettePresence,
        StatusCassettePresence = CassettePresence,
        eCassette = CassettePresence,
        PrintHead = PrintHeadTemperature,
        PrintHeadTemp = PrintHeadTemperature,
        PrintHeadTemperatureStatus = PrintHeadTemperature,
        StatusTPH = PrintHeadTemperature,
        Cutter = CutterStatus,
        StatusCutter = CutterStatus,
        Label = LabelStatus,
        StatusLabel = LabelStatus,
        CassetteMemory = CassetteMemoryStatus,
        CartridgeMemoryStatus = CassetteMemoryStatus,
        StatusCassetteMemory = CassetteMemoryStatus,
        Print = PrintStatus,
        PrintJobStatus = PrintStatus,
        StatusPrint = PrintStatus,
        ExternalPower = ExternalPowerSupplyStatus,
        ExternalPowerStatus = ExternalPowerSupplyStatus,
        StatusExternalPowerSupply = ExternalPowerSupplyStatus,
        Battery = BatteryStatus,
        StatusBattery = BatteryStatus,
        Charging = ChargingStatus,
        StatusCharging = ChargingStatus,
        FileManager = BusyStatus
    }

}
