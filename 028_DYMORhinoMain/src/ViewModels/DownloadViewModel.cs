/*
 * Backs a download-progress dialog for one update. The caller writes DownloadProgress and
 * TimeRemaining, and each write raises a change notification so the bound view refreshes. Message
 * and title text are read from the Update passed in, and Title uses the printer wording when that
 * update is a PrinterUpdate. The cancel command closes the open window whose title equals Title.
 */
using System;
using System.Linq;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.UpdateService;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.DialogServices;
using DYMO.CrossPlatform.Services;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using System.Windows.Input;
using System.Windows;


namespace DYMO.Rhino.Main.ViewModels
{
    public class DownloadViewModel : BaseViewModel, DYMO.Prism.Common.Interfaces.IDialogContent
    {
        private Update _update;
        private double _downloadProgress;
        private string _timeRemaining = "--";                       // Determining time remaining by default when started


        /// <summary>
        /// Formats the localized DownloadMsg0 template with the update's product name; the
        /// constructor stores the update without a null check, so this getter needs a non-null
        /// update.
        /// </summary>
        public string DownloadMessage
        {
            get { return 
                    String.Format(
                            UpdateLoc.DownloadMsg0,
                            _update.ProductName);
            }
        }

        public double DownloadProgress
        {
            get { return _downloadProgress; }
            set
            {
                _downloadProgress = value;
                OnPropertyChanged("DownloadProgress");
            }
        }

        public string TimeRemaining
        {
            get { return _timeRemaining; }
            set
            {
                _timeRemaining = value;
                OnPropertyChanged("TimeRemaining");
            }
        }

        public DownloadViewModel(Update update)
        {
            _update = update;
        }

        #region CancelCommand

        private DelegateCommand _cancelCommand;

        public ICommand CancelCommand 
        {
            // The command is created on first read and reused afterwards, so every binding gets
            // the same instance.
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(Close)); } 
        }

        public void Close()
        {
            // Windows are matched by title, so this only works while Title resolves to the same
            // text as the window's caption.
            var windowsEnum = from Window p in Application.Current.Windows where p.Title == Title select p;
            // With no match, or several windows sharing the title, nothing is closed.
            if (windowsEnum.Count() == 1)
            {
                windowsEnum.First().Close();
            }
        }
        #endregion

        //@@DIALOGCONTENT
        public string ActionName
        {
            get { return string.Empty; }
        }

        public string CancelName
        {
            get { return UpdateLoc.Cancel; }
        }

        public bool CanExecute()
        {
            return true;
        }

        public string Title 
        { 
            get
            { 
                return (_update is PrinterUpdate)
                        ? UpdateLoc.DownloadPrinterTitle
                        : UpdateLoc.DownloadTitle; 
            } 
        }

        public string LearnMoreLink
        {
            get { return null; }
        }
    }
}
