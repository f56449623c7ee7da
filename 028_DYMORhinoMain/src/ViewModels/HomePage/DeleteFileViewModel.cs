/*
 * Supplies the text for a delete-confirmation dialog covering one or more job files, stored either
 * on the printer or on the PC. The file count decides between the singular and plural header and
 * title. FileOnPC is the inverse of the onPrinter flag, and ShowBackground stays true unless the
 * four-argument constructor passes false.
 */
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.Prism.Common.DialogServices;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public class DeleteFileViewModel : BaseViewModel, DYMO.Prism.Common.Interfaces.IDialogContent
    {
        public DeleteFileViewModel(int numberOfFiles, FileType file, bool onPrinter)
        {
            // Any count of 1 or less, including 0 or a negative number, is treated as a single
            // file.
            MultipleJobFiles = numberOfFiles > 1;
            NumberOfFiles = numberOfFiles;
            JobImgFile = file;
            FileOnPC = !onPrinter;
        }

        public DeleteFileViewModel(int numberOfFiles, FileType file, bool onPrinter, bool showBackground)
        {
            MultipleJobFiles = numberOfFiles > 1;
            NumberOfFiles = numberOfFiles;
            JobImgFile = file;
            FileOnPC = !onPrinter;
            // Overrides the field initializer, which runs before this body; the three-argument
            // constructor keeps the initializer's true.
            _showBackground = showBackground;
        }

        private int NumberOfFiles { get; set; }

        private bool _multipleJobFiles;
        public bool MultipleJobFiles
        {
            get { return _multipleJobFiles; }
            private set
            {
                _multipleJobFiles = value;
                OnPropertyChanged("MultipleJobFiles");
            }
        }

        public FileType JobImgFile {
            get;
            private set;
        }

        public string Header 
        {
            // With 3 files the plural template is formatted with 3; the single-file text takes no
            // count.
            get { return MultipleJobFiles
                        ? string.Format(ManageFilesViewLoc.DeleteMultipleJobFiles, NumberOfFiles)
                        : ManageFilesViewLoc.DeleteJobFile; }
        }

        //@@ DIALOGCONTENT
        public string ActionName
        {
            get { return ManageFilesViewLoc.Delete; }
        }

        private bool _showBackground = true;
        public bool ShowBackground
        {
            get { return _showBackground; }
        }

        public string CancelName
        {
            get { return ManageFilesViewLoc.DontDelete; }
        }

        public bool CanExecute()
        {
            return true;
        }

        public string Title
        {
            get { return MultipleJobFiles
                            ? ManageFilesViewLoc.DeleteMultipleFiles
                            : ManageFilesViewLoc.DeleteFile; }
        }

        public string LearnMoreLink
        {
            get { return null; }
        }

        public bool FileOnPC { get; private set; }

    }
}
