/*
 * Declares printer, consumable, home page and device status event types. Each status event carries
 * one enum value describing that status, or for PrinterStatusChangedEvent a list of
 * PrinterStatusItem, so subscribers receive a single typed value per change. The pre-connected,
 * connected, disconnected and label printed events all carry the IGenericPrinter<IConsumable>
 * involved. MutexReleasedEvent is published with true by SyncWithPrinter after its background sync
 * releases the DYMOIDMutex.
 */
using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Events
{
    public class AppSelectionCassetteChangedEvent : DYMOEvent<IConsumable>
    {

    }
    public class ConsumableChangedEvent : DYMOEvent<IConsumable>
    {
    }

    public class ConsumableChangeInitiatedEvent : DYMOEvent<IConsumable>
    {
    }

    public class ConsumableBulkChangeBeginEvent : DYMOEvent<bool>
    {
    }

    public class ConsumableBulkChangeEndEvent : DYMOEvent<bool>
    {
    }

    public class HomePageToggledEvent : DYMOEvent<bool>
    {

    }
    public class HomePageClosedEvent : DYMOEvent<bool>
    {
    }

    public class HomePageTabChangedEvent : DYMOEvent<IHomePageViewModel>
    {

    }
    /// <summary>
    /// The payload is typed Object, so any value or null can be published and subscribers must cast
    /// it themselves.
    /// </summary>
    public class CassetteSelectionClosedEvent : DYMOEvent<Object>
    {
    }

    /// <summary>
    /// SyncWithPrinter publishes this with true from its worker thread, in the finally block after
    /// ReleaseMutex, so it fires even when copying failed.
    /// </summary>
    public class MutexReleasedEvent : DYMOEvent<bool>
    {
    }

    public class LegacyPrinterConnectingEvent : DYMOEvent<bool>
    {
    }

    public class LabelPrintedEvent : DYMOEvent<IGenericPrinter<IConsumable>> { }

    /// <summary>
    /// Unlike the other consumable events, this one carries the concrete DZConsumable instead of
    /// IConsumable.
    /// </summary>
    public class InsertedCassetteChangedEvent : DYMOEvent<DZConsumable>
    {
    }
    public class BatteryChargedPercentageChangedEvent : DYMOEvent<int>
    {
    }

    /// <summary>
    /// Delivers the whole status list in one publish, while the single-enum events below report one
    /// field each.
    /// </summary>
    public class PrinterStatusChangedEvent : DYMOEvent<List<PrinterStatusItem>>
    {
    }

    public class ChargingStatusChangedEvent : DYMOEvent<EChargingStatus>
    {
    }

    public class PowerStatusChangedEvent : DYMOEvent<EPowerStatus>
    {
    }

    public class CassetteDoorStatusChangedEvent : DYMOEvent<ECassetteDoorStatus>
    {
    }

    public class CassettePresenceStatusChangedEvent : DYMOEvent<ECassettePresence>
    {
    }

    public class PrintHeadTemperatureStatusChangedEvent : DYMOEvent<EPrintHeadTemperature>
    {
    }

    public class LabelStatusChangedEvent : DYMOEvent<ELabelStatus>
    {
    }

    public class CassetteMemoryStatusChangedEvent : DYMOEvent<ECassetteMemoryStatus>
    {
    }

    public class CutterStatusChangedEvent : DYMOEvent<ECutterStatus>
    {
    }

    public class PrintStatusChangedEvent : DYMOEvent<EPrintStatus>
    {
    }

    /// <summary>
    /// Carries a PrintInterruptEventArgs object rather than a plain value.
    /// </summary>
    public class PrintingInterruptEvent : DYMOEvent<PrintInterruptEventArgs>
    {
    }

    public class ExternalPowerSupplyStatusChangedEvent : DYMOEvent<EExternalPowerSupplyStatus>
    {
    }

    public class BatteryStatusChangedEvent : DYMOEvent<EBatteryStatus>
    {
    }

    public class PrePrinterConnectedEvent : DYMOEvent<IGenericPrinter<IConsumable>>
    {
    }

    public class PrinterConnectedEvent : DYMOEvent<IGenericPrinter<IConsumable>>
    {
    }

    public class PrinterDisconnectedEvent : DYMOEvent<IGenericPrinter<IConsumable>>
    {
    }
}
