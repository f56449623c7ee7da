using System;

namespace DYMO.Printer.Communication.Base.Interfaces
{
    /// <summary>
    /// Encapsulates common methods we need to execute regardless if we're in LPM or native printer-mode
    /// </summary>
    public interface ICommonCommunication
    {
        /// <summary>
        /// Gets the different printer library versions
        /// </summary>
        /// <param name="OSVersion">Version of the printer's Linux OS</param>
        /// <param name="FWVersion">Version of the printers firmware</param>
        /// <param name="AppVersion">Version of the printer app (std. versions Rhino and LPM)</param>
        /// <param name="MWVersion">Version of the printer-firmware side</param>
        /// <param name="OverallVersion">Version that shows all versions</param>
        void GetVersions(out string OSVersion, out string FWVersion, out string AppVersion, out string MWVersion, out string OverallVersion);

        /// <summary>
        /// Gets the path to the printer's update-library (libary path includes DYMO.LabelWriter.UpdateLibrary.dll)
        /// </summary>
        /// <returns>Path to the update-libary including DYMO.LabelWriter.UpdateLibrary.dll</returns>
        String GetUpdateLibraryPath();

        /// <summary>
        /// Executes an update - this supposes that we have a valid update-file within the printer's update library otherwise this fails
        /// </summary>
        /// <param name="UpdateSourcePath">Path of the update file</param>
        void ApplyUpdate(String UpdateSourcePath);

        /// <summary>
        /// Executes the reboot command
        /// </summary>
        void Reboot();

        /// <summary>
        /// Gets the printer's unique device ID, this ID is constructed of the serialnumber, manufacturer and device id in one string
        /// </summary>
        /// <returns>Returns printer's device id</returns>
        string GetDeviceId();

        /// <summary>
        /// Gets the printer's type
        /// </summary>
        /// <returns>Actual printer-type (for example LabelWriter 450)</returns>
        string GetPrinterType();

        event EventHandler OnUsbPrinterDisconnect; //fired when a printer is disconnected

        /// <summary>
        /// Opens a connection to printer
        /// </summary>
        /// <param name="PrinterName">Name of the printer to open</param>
        /// <param name="lockDevice">True to hold the printer for this connection alone</param>
        void Open(string PrinterName, bool lockDevice);

        /// <summary>
        /// Closes connection to the printer
        /// </summary>
        void Close();
    }
}
