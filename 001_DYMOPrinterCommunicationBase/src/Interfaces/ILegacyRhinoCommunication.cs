using System.Collections.Generic;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.FileSystem;

namespace DYMO.Printer.Communication.Base.Interfaces
{
    /// <summary>
    /// Serves the older Rhino printers, which keep their labels and templates in a file table that is
    /// uploaded to the PC as a whole and downloaded back to the printer after changes
    /// </summary>
    public interface ILegacyRhinoCommunication : ICommonCommunication
    {
        /// <summary>
        /// Reports the progress of uploads and downloads
        /// </summary>
        event RhinoComLibraryProgressChangedHandler ProgressChanged;

        /// <summary>
        /// Reads the printer's file table and files into the library
        /// </summary>
        void Upload();

        /// <summary>
        /// Writes the library's files back to the printer
        /// </summary>
        void Download();

        /// <summary>
        /// Lists the files held in the library
        /// </summary>
        IEnumerable<DeviceFile> GetFilenamesOnDevice();

        /// <summary>
        /// Copies a library file to a local file
        /// </summary>
        void ReadFile(string fileTitle, string destinationFullPath);

        /// <summary>
        /// Copies a local file into the library under the given name
        /// </summary>
        void WriteFile(EPrinterFileType eType, string sourceFullPath, string fileTitle);

        /// <summary>
        /// Removes a file from the library
        /// </summary>
        void DeleteFile(string fileTitle);

        /// <summary>
        /// Number of files the printer can still take
        /// </summary>
        int GetRemainingFileCount();

        /// <summary>
        /// Free memory of the printer in bytes
        /// </summary>
        ulong GetFreeDiskSpace();

        void SetCutterMode(TapeCutMode? mode);

        EBatteryStatus GetBatteryStatus();

        EChargingStatus GetChargingStatus();

        EExternalPowerSupplyStatus GetExternalPowerStatus();
    }
}
