using System.Collections.Generic;
using System.IO;
using DYMO.Printer.Communication.Base.Enums;

namespace DYMO.Printer.Communication.Base.FileSystem
{
    /// <summary>
    /// An entry of a file listing: a file or a directory
    /// </summary>
    public abstract class FileComponent
    {
        protected FileComponent(string fullPath)
        {
            FileName = fullPath;
        }

        /// <summary>
        /// Name of the entry: without path when a directory lists it, else the path it was made with
        /// </summary>
        public string FileName { get; protected set; }

        /// <summary>
        /// Device the entry was listed from
        /// </summary>
        public EDeviceType DeviceType { get; set; }
    }

    /// <summary>
    /// A file of a listing
    /// </summary>
    public class FileType : FileComponent
    {
        public FileType(string fullPath) : base(fullPath)
        {
            IsCompatible = true;
        }

        public string FileNameNoPath => Path.GetFileName(FileName);

        public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(FileName);

        public string FileExtension => Path.GetExtension(FileName);

        /// <summary>
        /// Whether the file suits the current printer; true until a check says otherwise
        /// </summary>
        public bool IsCompatible { get; set; }
    }

    /// <summary>
    /// A directory of a listing with the files it holds
    /// </summary>
    public class DirectoryType : FileComponent
    {
        /// <summary>
        /// Lists a directory
        /// </summary>
        /// <param name="fullPath">Directory to list</param>
        /// <param name="recursive">True to list the sub-directories as well</param>
        public DirectoryType(string fullPath, bool recursive) : base(fullPath)
        {
            TopLevelFiles = new List<FileType>();
            SubDirectories = new List<DirectoryType>();

            foreach (string file in Directory.GetFiles(fullPath))
            {
                TopLevelFiles.Add(new FileType(Path.GetFileName(file)));
            }

            if (recursive)
            {
                foreach (string directory in Directory.GetDirectories(fullPath))
                {
                    SubDirectories.Add(new DirectoryType(directory, true));
                }
            }
        }

        /// <summary>
        /// Files directly in this directory
        /// </summary>
        public List<FileType> TopLevelFiles { get; private set; }

        /// <summary>
        /// Sub-directories (listed only when asked for recursively)
        /// </summary>
        public List<DirectoryType> SubDirectories { get; private set; }
    }

    /// <summary>
    /// A file as a printer names it in its own file table
    /// </summary>
    public class DeviceFile
    {
        public DeviceFile(string fileTitle, EPrinterFileType fileType)
        {
            FileTitle = fileTitle;
            FileType = fileType;
        }

        /// <summary>
        /// Name of the file on the printer
        /// </summary>
        public string FileTitle { get; private set; }

        /// <summary>
        /// What the file holds
        /// </summary>
        public EPrinterFileType FileType { get; private set; }
    }
}
