/*
 * Models of the manage-files screens for job files and images: where the files lie on the PC,
 * the PC files listed, and putting a file onto the printer. The screens' view-model helpers move
 * files with these between a PC folder and the printer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;

namespace DYMO.Rhino.Main.Models.HomePage
{
    public abstract class ManageJobFilesModelBase : ManageFilesBaseModel
    {
        private readonly Lazy<IApplicationSettings> _settings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private string _pcJobFilesLocation;

        /// <summary>
        /// The PC folder of job files: the last folder a job was saved in, else My Documents.
        /// </summary>
        public string PCJobFilesLocation
        {
            get
            {
                if (_pcJobFilesLocation == null)
                {
                    string saved = _settings.Value.GetStringValue(SettingsKeys.LAST_SAVED_JOBFILE_FOLDER);
                    _pcJobFilesLocation = string.IsNullOrEmpty(saved) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : saved;
                }

                return _pcJobFilesLocation;
            }
            set
            {
                _pcJobFilesLocation = value;
                OnPropertyChanged(nameof(PCJobFilesLocation));
            }
        }

        public ObservableCollection<FileType> PCJobFiles { get; } = new ObservableCollection<FileType>();

        public void AddPCJobFile(string fileName)
        {
            AddFile(PCJobFiles, fileName);
        }

        /// <summary>
        /// Copies a job file from the PC onto the printer under printerFileName. With
        /// replaceRowFiles the row files the printer keeps for that job (name_rowN) go first.
        /// </summary>
        public void PutFile(string localFileName, string printerFileName, bool replaceRowFiles)
        {
            if (!PrinterHasCommLib || CommEnabledPrinter.CommunicationLibrary == null)
            {
                return;
            }

            var library = CommEnabledPrinter.CommunicationLibrary;
            if (replaceRowFiles)
            {
                string rowPrefix = Path.GetFileNameWithoutExtension(printerFileName) + ROW_SEPERATER;
                foreach (var rowFile in library.JobFiles.Where(f => f.FileNameWithoutExtension.StartsWith(rowPrefix, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    library.DeleteFile(EPrinterFileType.LAB, rowFile.FileNameNoPath);
                }
            }

            library.PutFile(EPrinterFileType.LAB, localFileName, printerFileName);
        }

        internal static void AddFile(ObservableCollection<FileType> files, string fileName)
        {
            if (!files.Any(f => string.Equals(f.FileName, fileName, StringComparison.OrdinalIgnoreCase)))
            {
                files.Add(new FileType(fileName) { IsCompatible = true });
            }
        }
    }

    public abstract class ManageImageFilesModelBase : ManageFilesBaseModel
    {
        private readonly Lazy<ILibraryService> _libraryService = ServiceLocator.Instance.CreateServiceFromInterface<ILibraryService>();
        private string _pcImageFilesLocation;

        /// <summary>The image file extensions the printer takes, lower case.</summary>
        public List<string> ImageFileExtension { get; } = new List<string> { ".bmp", ".png", ".jpg", ".jpeg", ".gif", ".tif", ".tiff" };

        /// <summary>The PC folder of images: the image library's folder unless set.</summary>
        public string PCImageFilesLocation
        {
            get => _pcImageFilesLocation ?? (_pcImageFilesLocation = _libraryService.Value.ImageFileLibraryPath);
            set
            {
                _pcImageFilesLocation = value;
                OnPropertyChanged(nameof(PCImageFilesLocation));
            }
        }

        /// <summary>The PC folder that holds copies of the printer's images, one folder a printer.</summary>
        public string TempPrinterImageLocation =>
            Path.Combine(Path.GetTempPath(), "DYMO", string.IsNullOrEmpty(deviceID) ? "Printer" : deviceID, "Images");

        public ObservableCollection<FileType> PCImageFiles { get; } = new ObservableCollection<FileType>();

        public bool PCImageFileExists(string fileName)
        {
            return File.Exists(Path.Combine(PCImageFilesLocation, Path.GetFileName(fileName)));
        }

        public void AddPCImageFile(string fileName)
        {
            ManageJobFilesModelBase.AddFile(PCImageFiles, fileName);
        }
    }
}
