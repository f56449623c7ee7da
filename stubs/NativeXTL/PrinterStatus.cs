// Stand-in for the native XTL printer library behind 033's dymo.rcl.ManagedXTLDeviceGateway:
// the status record the native device hands to its listener. Compiled into 033 (internal types).
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct PrinterStatus
{
    public enum power_status_t { POWER_UNKNOWN, POWER_ON, POWER_OFF, POWER_STANDBY }

    public enum cassette_door_status_t { CASSETTE_DOOR_UNKNOWN, CASSETTE_DOOR_ON, CASSETTE_DOOR_OFF, CASSETTE_DOOR_INVALID }

    public enum cassette_presence_t
    {
        CASSETTE_PRESENCE_UNKNOWN, CASSETTE_PRESENCE_ABSENT, CASSETTE_PRESENCE_PHYSICALLY_PRESENT,
        CASSETTE_PRESENCE_LOGICALLY_PRESENT, CASSETTE_PRESENCE_FAILURE
    }

    public enum TPH_status_t { TPH_UNKNOWN, TPH_NORMAL, TPH_HIGH_TEMP, TPH_LOW_TEMP, TPH_FAULT }

    public enum cutter_status_t
    {
        CUTTER_UNKNOWN, CUTTER_READY, CUTTER_FORWARDING, CUTTER_FAULT, CUTTER_FEEDOUT, CUTTER_FEEDOUT_READY,
        CUTTER_FEEDOUT_FORWARDING, CUTTER_FEEDOUT_FAULT, CUTTER_NOT_INSTALLED
    }

    public enum label_status_t { LABEL_UNKNOWN, LABEL_ON, LABEL_OFF, LABEL_FORWARDING, LABEL_END, LABEL_JAM, LABEL_BACKFEED }

    public enum cassette_memory_status_t
    {
        CASSETTE_MEMORY_UNKNOWN, CASSETTE_MEMORY_NORMAL, CASSETTE_MEMORY_IN_FAULT, CASSETTE_MEMORY_OUT_OF_RANGE
    }

    public enum print_status_t
    {
        PRINT_UNKNOWN, PRINT_WAIT, PRINT_START, PRINT_WARMINGUP, PRINT_SENDING, PRINT_RECEIVING, PRINT_PRINTING,
        PRINT_FEEDOUT, PRINT_COMPLETED
    }

    public enum external_power_status_t
    {
        EPOWER_UNKNOWN, EPOWER_NOT_CONNECTED, EPOWER_NORMAL, EPOWER_CHARGE_LIMIT_VOLTAGE, EPOWER_LOW_VOLTAGE
    }

    public enum battery_status_t
    {
        BATTERY_UNKNOWN, BATTERY_NORMAL, BATTERY_LOW, BATTERY_CRITICALLY_LOW, BATTERY_FULL, BATTERY_NOT_INSTALLED,
        BATTERY_FAULT, BATTERY_REPLACE, BATTERY_ADAPTER
    }

    public enum charging_status_t { CHARGING_UNKNOWN, CHARGING_NORMAL, CHARGING_CHARGING, CHARGING_FULLY_CHARGED, CHARGING_FAULT }

    public enum PrinterInterruptEvent
    {
        PRINTER_INTERRUPT_NONE, PRINTER_INTERRUPT_OUT_OF_LABELS, PRINTER_INTERRUPT_BACKFEED,
        PRINTER_INTERRUPT_UNABLE_TO_READ_TOP_OF_FORM, PRINTER_INTERRUPT_OPEN_DOOR, PRINTER_INTERRUPT_OVERHEATING,
        PRINTER_INTERRUPT_USB_DISCONNECED, PRINTER_INTERRUPT_TEMP_LOW, PRINTER_INTERRUPT_FATAL_BUG,
        PRINTER_INTERRUPT_PRINT_HEAD_UP, PRINTER_INTERRUPT_SUPPLY_VOLTAGE_DROPPED
    }

    public power_status_t power_status;
    public cassette_door_status_t cassette_door_status;
    public cassette_presence_t cassette_presence_status;
    public TPH_status_t TPH_status;
    public cutter_status_t cutter_status;
    public label_status_t label_status;
    public cassette_memory_status_t cassette_memory_status;
    public print_status_t print_status;
    public external_power_status_t external_power_status;
    public battery_status_t battery_status;
    public charging_status_t charging_status;
}
