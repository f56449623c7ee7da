using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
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

        /// <summary>Deletes job files from the printer, or from the PC folder and its list.</summary>
        public void DeleteFiles(IEnumerable<FileType> files, bool onPrinter)
        {
            foreach (var file in files)
            {
                if (onPrinter)
                {
                    CommEnabledPrinter.CommunicationLibrary.DeleteFile(EPrinterFileType.LAB, file.FileNameNoPath);
                }
                else
                {
                    File.Delete(file.FileName);
                    PCJobFiles.Remove(file);
                }
            }
        }

        /// <summary>A PC file, marked as bound for the printer (DeviceType Printer): what the transfer helpers copy onto it.</summary>
        internal static void AddFile(ObservableCollection<FileType> files, string fileName)
        {
            if (!files.Any(f => string.Equals(f.FileName, fileName, StringComparison.OrdinalIgnoreCase)))
            {
                files.Add(new FileType(fileName) { IsCompatible = true, DeviceType = EDeviceType.Printer });
            }
        }

        /// <summary>The files of a folder with one of the extensions, for a background worker's result.</summary>
        internal static List<string> ListFiles(string folder, ICollection<string> extensions)
        {
            return Directory.GetFiles(folder).Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).ToList();
        }

        /// <summary>Fills a list with what a background worker listed.</summary>
        internal static void ShowListed(ObservableCollection<FileType> files, RunWorkerCompletedEventArgs e, ManageFilesBaseModel model)
        {
            files.Clear();
            if (e.Error != null)
            {
                model.Logger.Exception(e.Error);
                return;
            }

            foreach (string file in (List<string>)e.Result)
            {
                AddFile(files, file);
            }
        }
    }

    public class ManageJobFilesModel : ManageJobFilesModelBase
    {
        /// <summary>Lists the job files of the PC folder (in the background).</summary>
        public void LoadPCJobFiles()
        {
            if (!bgWorker.IsBusy)
            {
                bgWorker.RunWorkerAsync(PCJobFilesLocation);
            }
        }

        public override void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = ListFiles((string)e.Argument, LabelTypeService.JobFileExtensions.Select(x => x.ToLowerInvariant()).ToList());
        }

        public override void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ShowListed(PCJobFiles, e, this);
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

        /// <summary>The PC folder that holds copies of the printer's images, one folder a printer: where the sync with the printer puts them.</summary>
        public string TempPrinterImageLocation =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DYMO", string.IsNullOrEmpty(deviceID) ? "Printer" : deviceID, "Images");

        public ObservableCollection<FileType> PCImageFiles { get; } = new ObservableCollection<FileType>();

        public bool PCImageFileExists(string fileName)
        {
            return File.Exists(Path.Combine(PCImageFilesLocation, Path.GetFileName(fileName)));
        }

        public void AddPCImageFile(string fileName)
        {
            ManageJobFilesModelBase.AddFile(PCImageFiles, fileName);
        }

        /// <summary>Deletes images from the printer (with their copies on the PC), or from the PC folder and its list.</summary>
        public void DeleteFiles(IEnumerable<FileType> files, bool onPrinter)
        {
            foreach (var file in files)
            {
                if (onPrinter)
                {
                    CommEnabledPrinter.CommunicationLibrary.DeleteFile(EPrinterFileType.bitmap, file.FileNameNoPath);
                }
                else
                {
                    PCImageFiles.Remove(file);
                }

                File.Delete(file.FileName);
            }
        }
    }

    public class ManageImageFilesModel : ManageImageFilesModelBase
    {
        /// <summary>Lists the images of the PC folder (in the background).</summary>
        public void LoadPCImageFiles()
        {
            if (!bgWorker.IsBusy)
            {
                bgWorker.RunWorkerAsync(PCImageFilesLocation);
            }
        }

        public override void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = ManageJobFilesModelBase.ListFiles((string)e.Argument, ImageFileExtension);
        }

        public override void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ManageJobFilesModelBase.ShowListed(PCImageFiles, e, this);
        }
    }
}
