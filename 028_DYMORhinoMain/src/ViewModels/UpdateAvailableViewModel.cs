/*
 * Backs the dialog that announces an available update, showing the update's product name and info.
 * ShowPrinterMessage swaps the message lines and window title to their printer wording. Download
 * and remind-me both close the window whose title matches Title, returning DialogResult true for
 * download and false for remind me, and that result is the only output of the choice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.UpdateService;
using DYMO.Prism.Common.DialogServices;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
namespace DYMO.Rhino.Main.ViewModels
{
    public class UpdateAvailableViewModel : BaseViewModel, DYMO.Prism.Common.Interfaces.IDialogContent
    {
        private Update _update;
        private bool _showPrinterMessage;

        public string UpdateIDMessage
        {
            get {
                    // With ShowPrinterMessage false, the UpdateMsg0 template is filled with the
                    // product name; true selects UpdateMsg0Printer instead.
                    return String.Format(
                            (ShowPrinterMessage)
                                ? UpdateLoc.UpdateMsg0Printer
                                : UpdateLoc.UpdateMsg0
                        , _update.ProductName);
            }
        }

        public string UpdateID2Message
        {
            get { return (ShowPrinterMessage) ? UpdateLoc.UpdateMsg1Printer : UpdateLoc.UpdateMsg1; }
        }

        public string UpdateInfo
        {
            get { return _update.Info; }
        }

        public bool ShowPrinterMessage
        {
            get { return _showPrinterMessage; }
            set
            {
                _showPrinterMessage = value;
                // Only ShowPrinterMessage itself is announced; the message and title getters are
                // recomputed whenever they are read.
                OnPropertyChanged("ShowPrinterMessage");
            }
        }

        public UpdateAvailableViewModel(Update update)
        {
            _update = update;
        }


        #region RemindMeCommand

        private DelegateCommand _remindMeCommand;

        public ICommand RemindMeCommand
        {
            get { return _remindMeCommand ?? (_remindMeCommand = new DelegateCommand(RemindMe)); }
        }

        #endregion

        #region DownloadCommand

        private DelegateCommand _downloadCommand;

        public ICommand DownloadCommand
        {
            get { return _downloadCommand ?? (_downloadCommand = new DelegateCommand(Download)); }
        }

        #endregion

        private void Download()
        {
            Close(true);
        }

        private void RemindMe()
        {
            Close(false);
        }

        private void Close(bool param)
        {
            // The lookup uses the current Title, which follows ShowPrinterMessage, so the flag
            // must hold the same value it had when the window opened; First throws if no window
            // matches.
            var win = (from Window p in Application.Current.Windows where p.Title == Title select p).First();
            // WPF accepts a DialogResult only on a window opened with ShowDialog.
            win.DialogResult = param;
            win.Close();
        }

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
                return (ShowPrinterMessage) ? UpdateLoc.LabelMakerAvail : UpdateLoc.UpdateAvailableTitle;
            }
        }

        public string LearnMoreLink
        {
            get { return null; }
        }
    }
}
