using System;
using System.Collections.Generic;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;

namespace DYMO.Printer.Communication.Base.Interfaces
{
    /// <summary>
    /// Serves a collection of printer-status information we can retrieve at any point in time 
    /// </summary>
    public interface IPrinterStatus
    {
        /// <summary>
        /// Returns a list of all printer status items
        /// </summary>
        /// <returns>Returns a list including all printer-status items</returns>
        List<PrinterStatusItem> GetPrinterStatus();

        /// <summary>
        /// Returns all present (printer-)errors, the list gets filtered by the system so only errors that represent 
        /// real errors will be considered (example: if a user paused the print after errors for whatever reason, in 
        /// this case power and other statuses still indicate an error, we might not want to show this besides the 
        /// pause to the user so we filter this list and only return actually present errors, we might do this then in a separate services)
        /// </summary>
        List<PrinterStatusItem>  GetFilteredPrinterErrorStatus();

        /// <summary>
        /// Retrieves the current percentage of the battery charge level. If no battery or unsupported printer, returns -1
        /// </summary>
        /// <returns>Battery charge level.</returns>
        int  GetBatteryChargedPercentage();

        /// <summary>
        /// Returns the battery status
        /// </summary>
        EBatteryStatus GetBatteryStatus();

        /// <summary>
        /// Returns the battery charging status
        /// </summary>
        EChargingStatus GetChargingStatus();

        /// <summary>
        /// Returns the external power status
        /// </summary>
        EExternalPowerSupplyStatus GetExternalPowerStatus();

        /// <summary>
        /// Resumes printing
        /// </summary>
        void ResumePrinting();

        /// <summary>
        /// Clears all occured errors
        /// </summary>
        void ClearErrors();

        /// <summary>
        /// Reads the cassette identifier
        /// </summary>
        string GetCassetteIdentifier();


        event EventHandler OnCassetteIdentifierChanged;
        event EventHandler OnPrinterException;
		event EventHandler OnBatteryStatusChanged;
        event EventHandler OnBatteryChargedPercentageChanged;
		event PrinterStatusChangedHandler OnPrinterStatusChanged;
        event PrintInterruptHandler OnPrintInterrupt;
    }
}
