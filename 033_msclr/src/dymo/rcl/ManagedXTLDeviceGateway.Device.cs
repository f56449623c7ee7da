/*
 * Implements communication, file system and status members over a native device pointer. Open
 * creates a native listener with this gateway, then a device with that listener, and opens the
 * named printer; Close tears both down. Every other member reaches the device through the Device
 * property, which throws when nothing is open. Native calls return error codes that ThrowOnError
 * maps to printer exceptions. Values are read by key and library paths by name. The OnNative
 * methods raise the matching managed events with empty arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.FileSystem;

namespace dymo.rcl
{
	// The IRhinoCommunication members, each over the native XTL device.
	public partial class ManagedXTLDeviceGateway
	{
		/// <summary>
		/// Name from the last successful Open, and null once closed. GetDeviceId and GetPrinterType
		/// fall back to it.
		/// </summary>
		private string m_printerName;

		#region ICommonCommunication

		public virtual unsafe void Open(string printerName, bool lockDevice = false)
		{
			// Close first, so reopening releases the previous device and listener. The listener is
			// created before the device because the device is created with it.
			Close();
			m_pNativeListener = INativeXTLListener.Create(this);
			m_pNativeXTLDevice = NativeXTLDevice.Create(m_pNativeListener);
			int error = NativeXTLDevice.Open(m_pNativeXTLDevice, printerName);
			if (error != NativeXTLDevice.ERROR_SUCCESS)
			{
				// Closing on failure frees both native objects, so a failed Open leaves the
				// gateway closed before the exception is thrown.
				Close();
				throw new PrinterNotFoundException("Printer not found: " + printerName);
			}

			m_printerName = printerName;
		}

		public virtual unsafe void Close()
		{
			// The device is closed, then destroyed, before the listener it was created with.
			// Pointers are nulled so a second Close does nothing.
			if (m_pNativeXTLDevice != null)
			{
				NativeXTLDevice.Close(m_pNativeXTLDevice);
				NativeXTLDevice.Destroy(m_pNativeXTLDevice);
				m_pNativeXTLDevice = null;
			}

			if (m_pNativeListener != null)
			{
				INativeXTLListener.Destroy(m_pNativeListener);
				m_pNativeListener = null;
			}

			m_printerName = null;
		}

		private unsafe NativeXTLDevice* Device
		{
			get
			{
				// Before Open or after Close, every device call throws
				// PrinterCommunicationException here.
				if (m_pNativeXTLDevice == null)
				{
					throw new PrinterCommunicationException("The printer is not open");
				}

				return m_pNativeXTLDevice;
			}
		}

		private unsafe string Value(string key)
		{
			// A missing key becomes an empty string, so callers test Length, not null.
			return NativeXTLDevice.GetValue(Device, key) ?? string.Empty;
		}

		// A version the printer doesn't report is null, which the callers check before they parse it.
		public virtual unsafe void GetVersions(out string OSVersion, out string FWVersion, out string AppVersion, out string MWVersion, out string OverallVersion)
		{
			OSVersion = NativeXTLDevice.GetValue(Device, "os_version");
			FWVersion = NativeXTLDevice.GetValue(Device, "fw_version");
			AppVersion = NativeXTLDevice.GetValue(Device, "app_version");
			MWVersion = NativeXTLDevice.GetValue(Device, "mw_version");
			OverallVersion = NativeXTLDevice.GetValue(Device, "overall_version");
		}

		public virtual unsafe string GetUpdateLibraryPath()
		{
			return NativeXTLDevice.GetLibraryPath(Device, "updates");
		}

		public virtual unsafe void ApplyUpdate(string UpdateSourcePath)
		{
			ThrowOnError(NativeXTLDevice.Command(Device, "update", UpdateSourcePath), UpdateSourcePath);
		}

		public virtual unsafe void Reboot()
		{
			ThrowOnError(NativeXTLDevice.Command(Device, "reboot", null), null);
		}

		public virtual string GetDeviceId()
		{
			string deviceId = Value("device_id");
			// When the device reports no id, the name given to Open is returned instead.
			return deviceId.Length != 0 ? deviceId : m_printerName;
		}

		public virtual string GetPrinterType()
		{
			string printerType = Value("printer_type");
			return printerType.Length != 0 ? printerType : m_printerName;
		}

		#endregion

		#region IRhinoCommunication

		public virtual unsafe string GetJobFileLibraryPath()
		{
			return NativeXTLDevice.GetLibraryPath(Device, "jobs");
		}

		public virtual unsafe string GetImageLibraryPath()
		{
			return NativeXTLDevice.GetLibraryPath(Device, "images");
		}

		public virtual unsafe string GetTemplateLibraryPath()
		{
			return NativeXTLDevice.GetLibraryPath(Device, "templates");
		}

		public virtual unsafe void FeedForward()
		{
			ThrowOnError(NativeXTLDevice.Command(Device, "feed", null), null);
		}

		public virtual unsafe void CutLabel()
		{
			ThrowOnError(NativeXTLDevice.Command(Device, "cut", null), null);
		}

		#endregion

		#region IPrinterFileSystem

		/// <summary>
		/// Turns an error code of the native device into the matching printer exception
		/// </summary>
		private static void ThrowOnError(int error, string path)
		{
			// Each known code becomes its own exception carrying the path. Any other nonzero code
			// becomes PrinterExceptionWithErrorCode with the raw code kept.
			switch (error)
			{
				case NativeXTLDevice.ERROR_SUCCESS:
					return;
				case NativeXTLDevice.ERROR_FILE_NOT_FOUND:
					throw new DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException("File not found on the printer: " + path);
				case NativeXTLDevice.ERROR_PATH_NOT_FOUND:
					throw new InvalidDirectoryNameException("Invalid printer directory: " + path);
				case NativeXTLDevice.ERROR_INVALID_NAME:
					throw new InvalidFileNameException("Invalid file name: " + path);
				case NativeXTLDevice.ERROR_ACCESS_DENIED:
					throw new PrinterAccessViolationException("The printer holds the file: " + path);
				case NativeXTLDevice.ERROR_DISK_FULL:
					throw new OutOfDiskspaceException("The printer is full");
				default:
					throw new PrinterExceptionWithErrorCode("The printer is not responding", error);
			}
		}

		public virtual unsafe string GetFile(string printerFullPath, string destinationFullPath)
		{
			ThrowOnError(NativeXTLDevice.CopyFrom(Device, printerFullPath, destinationFullPath), printerFullPath);
			return destinationFullPath;
		}

		public virtual unsafe string PutFile(string sourceFullPath, string printerFullPath)
		{
			// A missing local source is reported by its local path before any device call is made.
			if (!File.Exists(sourceFullPath))
			{
				throw new DYMO.Printer.Communication.Base.Exceptions.FileNotFoundException("File not found: " + sourceFullPath);
			}

			ThrowOnError(NativeXTLDevice.CopyTo(Device, sourceFullPath, printerFullPath), printerFullPath);
			return printerFullPath;
		}

		public virtual unsafe void RenameFile(string oldFileName, string newFileName)
		{
			ThrowOnError(NativeXTLDevice.Move(Device, oldFileName, newFileName), oldFileName);
		}

		public virtual unsafe void DeleteFile(string printerFullPath)
		{
			ThrowOnError(NativeXTLDevice.Delete(Device, printerFullPath), printerFullPath);
		}

		public virtual unsafe DirectoryType GetFiles(string rootFullPath)
		{
			NativeXTLDevice* device = Device;
			// Reading Device above makes this throw when the printer is not open. An IOException
			// while listing becomes InvalidDirectoryNameException with the original as inner
			// exception.
			try
			{
				return new DirectoryType(rootFullPath, true);
			}
			catch (IOException ex)
			{
				throw new InvalidDirectoryNameException("Invalid printer directory: " + rootFullPath, ex);
			}
		}

		/// <summary>
		/// The printer's log files as GetFile takes them: full paths, with '/' as the device writes them
		/// </summary>
		public virtual unsafe List<string> GetLogFiles()
		{
			// The logs library is listed on the local file system, then backslashes are turned
			// into slashes, e.g. C:\a\log.txt becomes C:/a/log.txt.
			return Directory.GetFiles(NativeXTLDevice.GetLibraryPath(Device, "logs")).Select(path => path.Replace('\\', '/')).ToList();
		}

		public virtual unsafe void GetDiskSpaceKb(out ulong freeSpace, out ulong usedSpace)
		{
			ulong freeBytes;
			ulong usedBytes;
			ThrowOnError(NativeXTLDevice.GetDiskSpace(Device, &freeBytes, &usedBytes), null);
			// Native sizes are bytes. Integer division truncates to whole KB, so 1536 bytes gives
			// 1 and 1023 gives 0.
			freeSpace = freeBytes / 1024;
			usedSpace = usedBytes / 1024;
		}

		#endregion

		#region IPrinterStatus

		private unsafe PrinterStatus ReadNativeStatus()
		{
			PrinterStatus status;
			// One native status snapshot per call. Each public status getter takes its own
			// snapshot.
			ThrowOnError(NativeXTLDevice.GetStatus(Device, &status), null);
			return status;
		}

		public virtual List<PrinterStatusItem> GetPrinterStatus()
		{
			// Every item comes from the same snapshot, in a fixed order of eleven entries.
			PrinterStatus status = ReadNativeStatus();
			return new List<PrinterStatusItem>
			{
				GetPowerStatus((int)status.power_status),
				GetCassetteDoorStatus((int)status.cassette_door_status),
				GetCassettePresence((int)status.cassette_presence_status),
				GetTphStatus((int)status.TPH_status),
				GetCutterStatus((int)status.cutter_status),
				GetLabelStatus((int)status.label_status),
				GetCassetteMemoryStatus((int)status.cassette_memory_status),
				GetPrintStatus((int)status.print_status),
				GetExternalPowerStatus((int)status.external_power_status),
				GetBatteryStatus((int)status.battery_status),
				GetChargingStatus((int)status.charging_status)
			};
		}

		/// <summary>
		/// The states that keep the printer from printing
		/// </summary>
		private static readonly Enum[] ErrorStates =
		{
			EPowerStatus.Off,
			ECassetteDoorStatus.Open, ECassetteDoorStatus.Invalid,
			ECassettePresence.Absent, ECassettePresence.Failure,
			EPrintHeadTemperature.Overheated, EPrintHeadTemperature.Fault,
			ECutterStatus.Fault,
			ELabelStatus.End, ELabelStatus.Jam,
			ECassetteMemoryStatus.InFault, ECassetteMemoryStatus.OutOfRange,
			EExternalPowerSupplyStatus.LowVoltage,
			EBatteryStatus.CriticallyLow, EBatteryStatus.Fault,
			EChargingStatus.Fault
		};

		public virtual List<PrinterStatusItem> GetFilteredPrinterErrorStatus()
		{
			// An item is kept when its Equals returns true for any of the ErrorStates values.
			return GetPrinterStatus().Where(item => ErrorStates.Any(item.Equals)).ToList();
		}

		public virtual int GetBatteryChargedPercentage()
		{
			// No battery gives -1. A missing or non-numeric battery_percent also gives -1, because
			// the empty string fails TryParse.
			if (ReadNativeStatus().battery_status == PrinterStatus.battery_status_t.BATTERY_NOT_INSTALLED)
			{
				return -1;
			}

			int percent;
			return int.TryParse(Value("battery_percent"), out percent) ? percent : -1;
		}

		public virtual EBatteryStatus GetBatteryStatus()
		{
			// The raw native value goes through the int overload, and its EnumValue is cast back
			// to the enum.
			return (EBatteryStatus)GetBatteryStatus((int)ReadNativeStatus().battery_status).EnumValue;
		}

		public virtual EChargingStatus GetChargingStatus()
		{
			return (EChargingStatus)GetChargingStatus((int)ReadNativeStatus().charging_status).EnumValue;
		}

		public virtual EExternalPowerSupplyStatus GetExternalPowerStatus()
		{
			return (EExternalPowerSupplyStatus)GetExternalPowerStatus((int)ReadNativeStatus().external_power_status).EnumValue;
		}

		public virtual unsafe void ResumePrinting()
		{
			ThrowOnError(NativeXTLDevice.Command(Device, "resume", null), null);
		}

		public virtual unsafe void ClearErrors()
		{
			ThrowOnError(NativeXTLDevice.Command(Device, "clear", null), null);
		}

		public virtual string GetCassetteIdentifier()
		{
			return Value("cassette");
		}

		#endregion

		internal void OnNativeCassetteIdentifierChanged(string cassetteIdentifier)
		{
			// The identifier passed in is not forwarded. Subscribers get EventArgs.Empty, as with
			// every OnNative method here.
			this.OnCassetteIdentifierChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnNativeBatteryChargedPercentageChanged(uint percent)
		{
			this.OnBatteryChargedPercentageChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnNativeBatteryStatusChanged()
		{
			this.OnBatteryStatusChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnNativePrinterException()
		{
			this.OnPrinterException?.Invoke(this, EventArgs.Empty);
		}

		internal void OnNativeUsbPrinterDisconnect()
		{
			this.OnUsbPrinterDisconnect?.Invoke(this, EventArgs.Empty);
		}
	}
}
