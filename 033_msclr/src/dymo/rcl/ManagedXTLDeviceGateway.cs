/*
 * Translates printer status reports and print interrupts that arrive from native code into managed
 * events. The native side calls OnNativePrinterStatusChangedEvent with a PrinterStatus pointer.
 * Each field that is not at its UNKNOWN value goes through a Get…Status helper, which casts the
 * int to the native enum, switches it onto a managed enum and wraps the result in a
 * PrinterStatusItem keyed by category; the gathered list is then raised through
 * OnPrinterStatusChanged. Interrupts take a shorter path: OnNativePrinterInterruptEvent maps the
 * native code to an EPrintInterruptIssue and raises OnPrintInterrupt with the page number
 * unchanged. Both disposal and finalization end in Close.
 */
using System;
using System.Collections.Generic;
using DYMO.Printer.Communication.Base;
using DYMO.Printer.Communication.Base.Events;

using DYMO.Printer.Communication.Base.Interfaces;
using DYMO.Printer.Communication.Base.Enums;

namespace dymo.rcl
{
	public partial class ManagedXTLDeviceGateway : IRhinoCommunication, IDisposable
	{
		/// <summary>
		/// Only nulls the native device pointer; no native object is created here.
		/// </summary>
		public unsafe ManagedXTLDeviceGateway()
		{
			m_pNativeXTLDevice = null;
		}

		/// <summary>
		/// Runs only if Dispose was never called, because Dispose suppresses finalization; it takes
		/// the same Close path with disposing set to false.
		/// </summary>
		~ManagedXTLDeviceGateway()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// Keeps the finalizer from running Close a second time after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Calls Close whether disposing is true or false, so the finalizer path runs it too; an
		/// override must call this base version or Close is skipped.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			Close();
		}

		public virtual event EventHandler						OnUsbPrinterDisconnect;

		public virtual void									SetCutterMode( TapeCutMode? cutterMode )
		{
		}

		//delegate for string passing
		public delegate void									StringPassDelegate(IntPtr pData);

		//delegate for unsigned int passing
		public delegate void									UnsignedIntPassDelegate(uint uiData);

		// IRhinoCommunicationEvents
		public virtual event EventHandler				OnCassetteIdentifierChanged;
		public virtual event EventHandler				OnPrinterException;
		public virtual event EventHandler				OnBatteryStatusChanged;
		public virtual event EventHandler				OnBatteryChargedPercentageChanged;
		/// <summary>
		/// Raised from OnNativePrinterStatusChangedEvent with one PrinterStatusItem for each status
		/// field that the native report did not mark as unknown.
		/// </summary>
		public virtual event PrinterStatusChangedHandler OnPrinterStatusChanged;
		/// <summary>
		/// Raised from OnNativePrinterInterruptEvent, carrying the mapped issue and the page number
		/// taken from the native call.
		/// </summary>
		public virtual event PrintInterruptHandler	OnPrintInterrupt;

		/// <summary>
		/// Raw native pointer; the garbage collector neither tracks nor frees what it points to.
		/// </summary>
		private unsafe NativeXTLDevice*								m_pNativeXTLDevice;
		private unsafe INativeXTLListener*								m_pNativeListener;

		/// <summary>
		/// Casts the raw int to the native battery enum and picks the matching EBatteryStatus. The
		/// cast never fails, so a value outside the listed cases falls to default and reports
		/// Unknown. The result is held as Enum so that every helper can hand a different enum type
		/// to the same PrinterStatusItem constructor.
		/// </summary>
		private PrinterStatusItem GetBatteryStatus(int batteryStatus)
		{
			Enum mappedBatteryStatus;

			switch ((PrinterStatus.battery_status_t)batteryStatus) {
			case PrinterStatus.battery_status_t.BATTERY_NORMAL:
				mappedBatteryStatus = EBatteryStatus.Normal;
				break;
			case PrinterStatus.battery_status_t.BATTERY_LOW:
				mappedBatteryStatus = EBatteryStatus.Low;
				break;
			case PrinterStatus.battery_status_t.BATTERY_CRITICALLY_LOW:
				mappedBatteryStatus = EBatteryStatus.CriticallyLow;
				break;
			case PrinterStatus.battery_status_t.BATTERY_FULL:
				mappedBatteryStatus = EBatteryStatus.Full;
				break;
			case PrinterStatus.battery_status_t.BATTERY_NOT_INSTALLED:
				mappedBatteryStatus = EBatteryStatus.NotInstalled;
				break;
			case PrinterStatus.battery_status_t.BATTERY_FAULT:
				mappedBatteryStatus = EBatteryStatus.Fault;
				break;
			// BATTERY_REPLACE is reported as Unknown, the same as any unlisted value.
			case PrinterStatus.battery_status_t.BATTERY_REPLACE:
				mappedBatteryStatus = EBatteryStatus.Unknown;
				break;
			case PrinterStatus.battery_status_t.BATTERY_ADAPTER:
				mappedBatteryStatus = EBatteryStatus.Adapter;
				break;
			default:
				mappedBatteryStatus = EBatteryStatus.Unknown;
				break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusBattery, mappedBatteryStatus));
		}

		/// <summary>
		/// Same scheme for the charging field, producing an item keyed StatusCharging; unlisted
		/// values give EChargingStatus.Unknown.
		/// </summary>
		private PrinterStatusItem GetChargingStatus(int chargingStatus)
		{
			Enum mappedChargingStatus;

			switch ((PrinterStatus.charging_status_t)chargingStatus) {
			case PrinterStatus.charging_status_t.CHARGING_NORMAL:
				mappedChargingStatus = EChargingStatus.Normal;
				break;
			case PrinterStatus.charging_status_t.CHARGING_CHARGING:
				mappedChargingStatus = EChargingStatus.Charging;
				break;
			// CHARGING_FULLY_CHARGED is reported as Unknown, the same as any unlisted value.
			case PrinterStatus.charging_status_t.CHARGING_FULLY_CHARGED:
				mappedChargingStatus = EChargingStatus.Unknown;
				break;
			case PrinterStatus.charging_status_t.CHARGING_FAULT:
				mappedChargingStatus = EChargingStatus.Fault;
				break;
			default:
				mappedChargingStatus = EChargingStatus.Unknown;
				break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusCharging, mappedChargingStatus));
		}

		/// <summary>
		/// Maps the external power field the same way, producing an item keyed
		/// StatusExternalPowerSupply.
		/// </summary>
		private PrinterStatusItem GetExternalPowerStatus(int externalPowerStatus)
		{
			Enum mappedExternalPowerStatus;

			switch ((PrinterStatus.external_power_status_t)externalPowerStatus) {
			case PrinterStatus.external_power_status_t.EPOWER_NOT_CONNECTED:
				mappedExternalPowerStatus = EExternalPowerSupplyStatus.NotConnected;
				break;
			case PrinterStatus.external_power_status_t.EPOWER_NORMAL:
				mappedExternalPowerStatus = EExternalPowerSupplyStatus.Normal;
				break;
			// EPOWER_CHARGE_LIMIT_VOLTAGE is reported as Unknown.
			case PrinterStatus.external_power_status_t.EPOWER_CHARGE_LIMIT_VOLTAGE:
				mappedExternalPowerStatus = EExternalPowerSupplyStatus.Unknown;
				break;
			case PrinterStatus.external_power_status_t.EPOWER_LOW_VOLTAGE:
				mappedExternalPowerStatus = EExternalPowerSupplyStatus.LowVoltage;
				break;
			default:
				mappedExternalPowerStatus = EExternalPowerSupplyStatus.Unknown;
				break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusExternalPowerSupply, mappedExternalPowerStatus));
		}

		/// <summary>
		/// Wraps the list in PrinterStatusEventArgs and raises OnPrinterStatusChanged; the
		/// null-conditional call makes this a no-op when no handler is attached.
		/// </summary>
		private void ThrowPrinterStatusChangedEvent(List<PrinterStatusItem> listPrinterStates)
		{
			PrinterStatusEventArgs printerStatusEvent = new PrinterStatusEventArgs(listPrinterStates);
			this.OnPrinterStatusChanged?.Invoke(this, printerStatusEvent);
		}

		/// <summary>
		/// Same pattern for print interrupts, passing the page number through unchanged.
		/// </summary>
		private void ThrowPrintInterruptEvent(EPrintInterruptIssue issue, int pageNumber)
		{
			PrintInterruptEventArgs printIssueEvent = new PrintInterruptEventArgs(issue, pageNumber);
			this.OnPrintInterrupt?.Invoke(this, printIssueEvent);
		}

		private PrinterStatusItem CreatePrinterStatusItem(EPrintStatusItem key, Enum status)
		{
			return new PrinterStatusItem(key, status);
		}

		/// <summary>
		/// POWER_UNKNOWN shares the default branch, so it and any unlisted value both give
		/// EPowerStatus.Unknown.
		/// </summary>
		private PrinterStatusItem GetPowerStatus(int powerStatus)
		{
			Enum mappedPowerStatus;
			switch ((PrinterStatus.power_status_t)powerStatus)
			{
				case PrinterStatus.power_status_t.POWER_ON:
					mappedPowerStatus = EPowerStatus.On;
					break;
				case PrinterStatus.power_status_t.POWER_OFF:
					mappedPowerStatus = EPowerStatus.Off;
					break;
				case PrinterStatus.power_status_t.POWER_STANDBY:
					mappedPowerStatus = EPowerStatus.Standby;
					break;
				case PrinterStatus.power_status_t.POWER_UNKNOWN:
				default:
					mappedPowerStatus = EPowerStatus.Unknown;
					break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusPower, mappedPowerStatus));
		}

		/// <summary>
		/// Door mapping with the same shape: CASSETTE_DOOR_UNKNOWN and unlisted values share the
		/// Unknown branch, while CASSETTE_DOOR_INVALID keeps its own Invalid result.
		/// </summary>
		private PrinterStatusItem GetCassetteDoorStatus(int cassetteDoorStatus)
		{
			Enum mappedCassetteDoorStatus;
			switch ((PrinterStatus.cassette_door_status_t)cassetteDoorStatus)
			{
				case PrinterStatus.cassette_door_status_t.CASSETTE_DOOR_ON:
					mappedCassetteDoorStatus = ECassetteDoorStatus.On;
					break;
				case PrinterStatus.cassette_door_status_t.CASSETTE_DOOR_OFF:
					mappedCassetteDoorStatus = ECassetteDoorStatus.Off;
					break;
				case PrinterStatus.cassette_door_status_t.CASSETTE_DOOR_INVALID:
					mappedCassetteDoorStatus = ECassetteDoorStatus.Invalid;
					break;
				case PrinterStatus.cassette_door_status_t.CASSETTE_DOOR_UNKNOWN:
				default:	
					mappedCassetteDoorStatus = ECassetteDoorStatus.Unknown;
					break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusCassetteDoor, mappedCassetteDoorStatus));
		}

		/// <summary>
		/// Presence mapping: physical and logical presence stay distinct, and
		/// CASSETTE_PRESENCE_UNKNOWN falls through to the default branch together with unlisted
		/// values.
		/// </summary>
		private PrinterStatusItem GetCassettePresence(int cassettePresence)
		{
			Enum mappedCassettePresence;
			switch ((PrinterStatus.cassette_presence_t)cassettePresence)
			{
				case PrinterStatus.cassette_presence_t.CASSETTE_PRESENCE_ABSENT:
					mappedCassettePresence = ECassettePresence.Absent;
					break;
				case PrinterStatus.cassette_presence_t.CASSETTE_PRESENCE_PHYSICALLY_PRESENT:
					mappedCassettePresence = ECassettePresence.PhysicallyPresent;
					break;
				case PrinterStatus.cassette_presence_t.CASSETTE_PRESENCE_LOGICALLY_PRESENT:
					mappedCassettePresence = ECassettePresence.LogicallyPresent;
					break;
				case PrinterStatus.cassette_presence_t.CASSETTE_PRESENCE_FAILURE:
					mappedCassettePresence = ECassettePresence.Failure;
					break;					
				case PrinterStatus.cassette_presence_t.CASSETTE_PRESENCE_UNKNOWN:
				default:
					mappedCassettePresence = ECassettePresence.Unknown;
					break;
			}
			
			return (new PrinterStatusItem(EPrintStatusItem.StatusCassettePresence, mappedCassettePresence));
		}

		/// <summary>
		/// Maps the TPH field onto EPrintHeadTemperature, producing an item keyed StatusTPH;
		/// TPH_UNKNOWN and unlisted values give Unknown.
		/// </summary>
		private PrinterStatusItem GetTphStatus(int tphStatus)
		{
			Enum mappedTphStatus;
			switch ((PrinterStatus.TPH_status_t)tphStatus)
			{
				case PrinterStatus.TPH_status_t.TPH_NORMAL:
					mappedTphStatus = EPrintHeadTemperature.Normal;
					break;
				case PrinterStatus.TPH_status_t.TPH_HIGH_TEMP:
					mappedTphStatus = EPrintHeadTemperature.High;
					break;
				case PrinterStatus.TPH_status_t.TPH_LOW_TEMP:
					mappedTphStatus = EPrintHeadTemperature.Low;
					break;
				case PrinterStatus.TPH_status_t.TPH_FAULT:
					mappedTphStatus = EPrintHeadTemperature.Fault;
					break;
				case PrinterStatus.TPH_status_t.TPH_UNKNOWN:
				default:
					mappedTphStatus = EPrintHeadTemperature.Unknown;
					break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusTPH, mappedTphStatus));
		}

		/// <summary>
		/// Plain CUTTER_FEEDOUT maps to Feedout, but the three CUTTER_FEEDOUT_* values share one
		/// branch and all report Unknown.
		/// </summary>
		private PrinterStatusItem GetCutterStatus(int cutterStatus)
		{
			Enum mappedCutterStatus;
			switch ((PrinterStatus.cutter_status_t)cutterStatus)
			{
				case PrinterStatus.cutter_status_t.CUTTER_READY:
					mappedCutterStatus = ECutterStatus.Ready;
					break;
				case PrinterStatus.cutter_status_t.CUTTER_FORWARDING:
					mappedCutterStatus = ECutterStatus.Forwarding;
					break;
				case PrinterStatus.cutter_status_t.CUTTER_FAULT:
					mappedCutterStatus = ECutterStatus.Fault;
					break;
				case PrinterStatus.cutter_status_t.CUTTER_FEEDOUT:
					mappedCutterStatus = ECutterStatus.Feedout;
					break;
				case PrinterStatus.cutter_status_t.CUTTER_FEEDOUT_READY:
				case PrinterStatus.cutter_status_t.CUTTER_FEEDOUT_FORWARDING:
				case PrinterStatus.cutter_status_t.CUTTER_FEEDOUT_FAULT:
					mappedCutterStatus = ECutterStatus.Unknown;
					break;
				case PrinterStatus.cutter_status_t.CUTTER_NOT_INSTALLED:
					mappedCutterStatus = ECutterStatus.NotInstalled;
					break;
				case PrinterStatus.cutter_status_t.CUTTER_UNKNOWN:
				default:
					mappedCutterStatus = ECutterStatus.Unknown;
					break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusCutter, mappedCutterStatus));	}

		/// <summary>
		/// LABEL_UNKNOWN has its own case, yet it yields the same Unknown as the default branch.
		/// </summary>
		private PrinterStatusItem GetLabelStatus(int labelStatus)
		{
			Enum mappedLabelStatus;
			switch ((PrinterStatus.label_status_t)labelStatus)
			{
				case PrinterStatus.label_status_t.LABEL_ON:
					mappedLabelStatus = ELabelStatus.On;
					break;
				case PrinterStatus.label_status_t.LABEL_OFF:
					mappedLabelStatus = ELabelStatus.Off;
					break;
				case PrinterStatus.label_status_t.LABEL_FORWARDING:
					mappedLabelStatus = ELabelStatus.Forwarding;
					break;
				case PrinterStatus.label_status_t.LABEL_END:
					mappedLabelStatus = ELabelStatus.End;
					break;
				case PrinterStatus.label_status_t.LABEL_JAM:
					mappedLabelStatus = ELabelStatus.Jam;
					break;
				case PrinterStatus.label_status_t.LABEL_BACKFEED:
					mappedLabelStatus = ELabelStatus.BackFeed;
					break;
				case PrinterStatus.label_status_t.LABEL_UNKNOWN:
					mappedLabelStatus = ELabelStatus.Unknown;
					break;
				default:
					mappedLabelStatus = ELabelStatus.Unknown;
					break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusLabel, mappedLabelStatus));
		}

		/// <summary>
		/// Cassette memory mapping; CASSETTE_MEMORY_UNKNOWN shares the default branch with unlisted
		/// values.
		/// </summary>
		private PrinterStatusItem GetCassetteMemoryStatus(int cassetteMemoryStatus)
		{
			Enum mappedCassetteMemoryStatus;
			switch ((PrinterStatus.cassette_memory_status_t)cassetteMemoryStatus)
			{
				case PrinterStatus.cassette_memory_status_t.CASSETTE_MEMORY_NORMAL:
					mappedCassetteMemoryStatus = ECassetteMemoryStatus.Normal;
					break;
				case PrinterStatus.cassette_memory_status_t.CASSETTE_MEMORY_IN_FAULT:
					mappedCassetteMemoryStatus = ECassetteMemoryStatus.InFault;
					break;
				case PrinterStatus.cassette_memory_status_t.CASSETTE_MEMORY_OUT_OF_RANGE:
					mappedCassetteMemoryStatus = ECassetteMemoryStatus.OutOfRange;
					break;
				case PrinterStatus.cassette_memory_status_t.CASSETTE_MEMORY_UNKNOWN:
				default:
					mappedCassetteMemoryStatus = ECassetteMemoryStatus.Unknown;
					break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusCassetteMemory, mappedCassetteMemoryStatus));
		}

		/// <summary>
		/// PRINT_PRINTING and PRINT_FEEDOUT share one branch and both report Unknown; every other
		/// listed print state keeps a distinct value.
		/// </summary>
		private PrinterStatusItem GetPrintStatus(int printStatus)
		{
			Enum mappedPrintStatus;
			switch ((PrinterStatus.print_status_t)printStatus)
			{
				case PrinterStatus.print_status_t.PRINT_WAIT:
					mappedPrintStatus = EPrintStatus.Wait;
					break;
				case PrinterStatus.print_status_t.PRINT_START:
					mappedPrintStatus = EPrintStatus.Start;
					break;
				case PrinterStatus.print_status_t.PRINT_WARMINGUP:
					mappedPrintStatus = EPrintStatus.Warmingup;
					break;
				case PrinterStatus.print_status_t.PRINT_SENDING:
					mappedPrintStatus = EPrintStatus.Sending;
					break;
				case PrinterStatus.print_status_t.PRINT_RECEIVING:
					mappedPrintStatus = EPrintStatus.Receiving;
					break;
				case PrinterStatus.print_status_t.PRINT_PRINTING:
				case PrinterStatus.print_status_t.PRINT_FEEDOUT:
					mappedPrintStatus = EPrintStatus.Unknown;
					break;
				case PrinterStatus.print_status_t.PRINT_COMPLETED:
					mappedPrintStatus = EPrintStatus.Completed;
					break;
				case PrinterStatus.print_status_t.PRINT_UNKNOWN:
				default:
					mappedPrintStatus = EPrintStatus.Unknown;
					break;
			}

			return (new PrinterStatusItem(EPrintStatusItem.StatusPrint, mappedPrintStatus));
		}

		/// <summary>
		/// Returns the issue itself rather than a PrinterStatusItem; any code outside the ten
		/// listed cases becomes EPrintInterruptIssue.UnKnown.
		/// </summary>
		private EPrintInterruptIssue GetPrintInterruptIssue(int printInterrupt)
		{
			EPrintInterruptIssue mappedInterrupt;
			switch ((PrinterStatus.PrinterInterruptEvent)printInterrupt)
			{
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_OUT_OF_LABELS:
				mappedInterrupt = EPrintInterruptIssue.OutOfLabels;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_BACKFEED:
				mappedInterrupt = EPrintInterruptIssue.BackFeed;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_UNABLE_TO_READ_TOP_OF_FORM:
				mappedInterrupt = EPrintInterruptIssue.UnableReadTopOfFrom;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_OPEN_DOOR:
				mappedInterrupt = EPrintInterruptIssue.OpenDoor;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_OVERHEATING:
				mappedInterrupt = EPrintInterruptIssue.Overheating;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_USB_DISCONNECED:
				mappedInterrupt = EPrintInterruptIssue.USBDisconnected;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_TEMP_LOW:
				mappedInterrupt = EPrintInterruptIssue.TempLow;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_FATAL_BUG:
				mappedInterrupt = EPrintInterruptIssue.FatalBug;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_PRINT_HEAD_UP:
				mappedInterrupt = EPrintInterruptIssue.PrintHeadUp;
				break;
			case PrinterStatus.PrinterInterruptEvent.PRINTER_INTERRUPT_SUPPLY_VOLTAGE_DROPPED:
				mappedInterrupt = EPrintInterruptIssue.SupplyVoltageDropped;
				break;
			default:
				mappedInterrupt = EPrintInterruptIssue.UnKnown;
				break;
			}

			return mappedInterrupt;
		}

		#region Internal Methods

		// NOTE: Be sure to return as quickly as possible to the printer.  You do not
		//		 want to hold onto the thread native end.
		internal unsafe void OnNativePrinterStatusChangedEvent( PrinterStatus* nativePrinterStatus )
		{
			// Start: Status updates
			List<PrinterStatusItem> listPrinterStates = new List<PrinterStatusItem>();

			// The pointer is dereferenced without a null check, so the caller must pass a valid
			// PrinterStatus for the length of the call. Each field is compared with its own
			// UNKNOWN member and skipped on a match, so the list holds only reported fields. They
			// come in a fixed order: power, door, presence, TPH, cutter, label, memory, print,
			// external power, battery, charging. Example: POWER_ON with every other field unknown
			// yields one item, (StatusPower, On). A known value that maps to Unknown, such as
			// BATTERY_REPLACE, still adds an item.
			if (nativePrinterStatus->power_status != PrinterStatus.power_status_t.POWER_UNKNOWN)
			{
				listPrinterStates.Add(this.GetPowerStatus((int)nativePrinterStatus->power_status));
			}

			if (nativePrinterStatus->cassette_door_status != PrinterStatus.cassette_door_status_t.CASSETTE_DOOR_UNKNOWN)
			{
				listPrinterStates.Add(this.GetCassetteDoorStatus((int)nativePrinterStatus->cassette_door_status));
			}

			if (nativePrinterStatus->cassette_presence_status != PrinterStatus.cassette_presence_t.CASSETTE_PRESENCE_UNKNOWN)
			{
				listPrinterStates.Add(this.GetCassettePresence((int)nativePrinterStatus->cassette_presence_status));
			}

			if (nativePrinterStatus->TPH_status != PrinterStatus.TPH_status_t.TPH_UNKNOWN)
			{
				listPrinterStates.Add(this.GetTphStatus((int)nativePrinterStatus->TPH_status));
			}

			if (nativePrinterStatus->cutter_status != PrinterStatus.cutter_status_t.CUTTER_UNKNOWN)
			{
				listPrinterStates.Add(this.GetCutterStatus((int)nativePrinterStatus->cutter_status));
			}

			if (nativePrinterStatus->label_status != PrinterStatus.label_status_t.LABEL_UNKNOWN)
			{
				listPrinterStates.Add(this.GetLabelStatus((int)nativePrinterStatus->label_status));
			}

			if (nativePrinterStatus->cassette_memory_status != PrinterStatus.cassette_memory_status_t.CASSETTE_MEMORY_UNKNOWN)
			{
				listPrinterStates.Add(this.GetCassetteMemoryStatus((int)nativePrinterStatus->cassette_memory_status));
			}

			if (nativePrinterStatus->print_status != PrinterStatus.print_status_t.PRINT_UNKNOWN)
			{
				listPrinterStates.Add(this.GetPrintStatus((int)nativePrinterStatus->print_status));
			}

			if (nativePrinterStatus->external_power_status != PrinterStatus.external_power_status_t.EPOWER_UNKNOWN)
			{
				listPrinterStates.Add(this.GetExternalPowerStatus((int)nativePrinterStatus->external_power_status));
			}

			if (nativePrinterStatus->battery_status != PrinterStatus.battery_status_t.BATTERY_UNKNOWN)
			{
				listPrinterStates.Add(this.GetBatteryStatus((int)nativePrinterStatus->battery_status));
			}

			if (nativePrinterStatus->charging_status != PrinterStatus.charging_status_t.CHARGING_UNKNOWN)
			{
				listPrinterStates.Add(this.GetChargingStatus((int)nativePrinterStatus->charging_status));
			}

			// End: Status updates
			PrinterStatusEventArgs newStatusEvent = new PrinterStatusEventArgs(listPrinterStates);
			// Raised even when every field was unknown, in which case handlers receive an empty
			// list. Handlers run synchronously on the thread that called this method, before
			// control returns to the native side.
			this.OnPrinterStatusChanged?.Invoke(this, newStatusEvent);
		}

		/// <summary>
		/// Maps the native interrupt code through GetPrintInterruptIssue and raises
		/// OnPrintInterrupt; pageNumber is forwarded exactly as received.
		/// </summary>
		internal void OnNativePrinterInterruptEvent(PrinterStatus.PrinterInterruptEvent nativePrinterInterrupt, int pageNumber)
		{
			PrintInterruptEventArgs printIssueEvent = new PrintInterruptEventArgs(this.GetPrintInterruptIssue((int)nativePrinterInterrupt), pageNumber);
			this.OnPrintInterrupt?.Invoke(this, printIssueEvent);
		}

		#endregion

	} // class ManagedXTLDeviceGateway
} // namespace dymo.rcl
