using System;
using System.Collections.Generic;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.FileSystem;

namespace DYMO.Printer.Communication.Base.Interfaces
{
    /// <summary>
    /// Encapsulates available file-system methods we need to do on both a native printer and an LPM
    /// </summary>
    public interface IPrinterFileSystem
    {
        /// <summary>
        /// Obtains a file from the printer ... Copies "remote" file from printer to local machine
        /// </summary>
        /// <param name="printerFullPath">Printer-path we want to copy from printer</param>
        /// <param name="destinationFullPath">Destination we want to put the file</param>
        /// <returns>Returns local destination path (same as passed destinationFullPath)</returns>
        /// <exception cref="InvalidFileNameException">Filename is not valid</exception>
        /// <exception cref="PrinterAccessViolationException">File could not be copied due to printer file-lock</exception>
        /// <exception cref="PrinterCommunicationException">The printer is not responding</exception>
        string GetFile(string printerFullPath, string destinationFullPath);

        /// <summary>
        /// Puts a file to the printer ... Copies "local" file to the printer
        /// </summary>
        /// <param name="sourceFullPath">File we want to put to the printer</param>
        /// <param name="printerFullPath">Printer-path where we want to put the file</param>
        /// <returns>Returns printer destination path (including the new file name on printer)</returns>
        /// <exception cref="InvalidFileNameException">Filename is not valid</exception>
        /// <exception cref="InvalidDirectoryNameException">The passed printer-path is invalid</exception>
        /// <exception cref="PrinterAccessViolationException">File could not be copied due to printer file-lock</exception>
        /// <exception cref="OutOfDiskspaceException">Printer is full, no more files can be stored on the printer</exception>
        /// <exception cref="PrinterCommunicationException">The printer is not responding</exception>
        string PutFile(string sourceFullPath, string printerFullPath);

        /// <summary>
        /// Renames a file on the printer
        /// </summary>
        /// <param name="oldFileName">Old filename on printer (full-path included)</param>
        /// <param name="newFileName">New filename on printer (full-path included)</param>
        /// <exception cref="InvalidFileNameException">Filenames are invalid</exception>
        /// <exception cref="PrinterAccessViolationException">File could not be copied due to printer file-lock</exception>
        /// <exception cref="PrinterCommunicationException">The printer is not responding</exception>
        void RenameFile(string oldFileName, string newFileName);

        /// <summary>
        /// Delete a specifed file from the printer
        /// </summary>
        /// <param name="printerFullPath">Path and fullname of the file to delete</param>
        /// <exception cref="InvalidFileNameException">Filename is invalid</exception>
        /// <exception cref="PrinterAccessViolationException">File could not be copied due to printer file-lock</exception>
        /// <exception cref="PrinterCommunicationException">The printer is not responding</exception>
        void DeleteFile(string printerFullPath);

        /// <summary>
        /// Returns all files residing on the printer in a DirectoryType-structure
        /// </summary>
        /// <param name="rootFullPath">Root-directory we want start from</param>
        /// <returns>Directorystructure on printer</returns>
        /// <exception cref="PrinterCommunicationException">The printer is not responding</exception>
        DirectoryType GetFiles(string rootFullPath);

        /// <summary>
        /// Used to get the log files that are stored in the log directory on the printer.
        /// </summary>
        /// <returns>List of filenames (paths not included)</returns>
        /// <exception cref="PrinterCommunicationException">The printer is not responding</exception>
        List<string> GetLogFiles();

        /// <summary>
        /// Retrieves the current free diskspace available on the printer
        /// </summary>
        /// <param name="freeSpace">Free diskspace in KB</param>
        /// <param name="usedSpace">Used diskspace in KB</param>
        void GetDiskSpaceKb(out UInt64 freeSpace, out UInt64 usedSpace);

    }
}
