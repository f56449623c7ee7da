using System;

namespace DYMO.Printer.Communication.Base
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
        Unknown
    }

    /// <summary>
    /// Cassette door status
    /// </summary>
    public enum ECassetteDoorStatus
    {
        Closed,
        Open,
        Error,
        Unknown
    }

    /// <summary>
    /// Cassette memory statuses
    /// </summary>
    public enum ECassetteMemoryStatus
    {
        NoError,
        Disabled,
        Error,
        Unknown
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
        Unknown
    }

    /// <summary>
    /// Battery charging status
    /// </summary>
    public enum EChargingStatus
    {
        Idle,
        Charging,
        Error,
        Unknown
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
        Unknown
    }

    /// <summary>
    /// External power statuses
    /// </summary>
    public enum EExternalPowerSupplyStatus
    {
        NoPower,
        Power,
        Error,
        Unknown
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
        Unknown
    }

    /// <summary>
    /// Power statuses
    /// </summary>
    public enum EPowerStatus
    {
        NoError,
        CriticalError,
        NoPowerToPrint,
        Unknown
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
        Unknown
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
        Unknown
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
        ChargingStatus
    }

}
