/*
 * Backs the dialog that reports a failed software or printer update, with text and title chosen
 * from the isSoftware flag. Both buttons close the open window whose title matches Title: close
 * sets its DialogResult to false and try again sets it to true, so the code that showed the dialog
 * can read which one was pressed. For a printer update, try again also starts a new printer update
 * check on the current printer. That check goes through update and printer services fetched lazily
 * from the service locator.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Prism.Common.DialogServices;
using DYMO.CrossPlatform.Services;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels
{
    public class UnsuccessfulUpdateViewModel : BaseViewModel, DYMO.Prism.Common.Interfaces.IDialogContent
    {
        private readonly bool _isSoftware;
        private string _text;

        #region Properties

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        #endregion


        #region Close / Try agian command

        private DelegateCommand _closeCommand;
        private DelegateCommand _tryAgainCommand;

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand(Close)); }
        }

        public ICommand TryAgainCommand
        {
            get { return _tryAgainCommand ?? (_tryAgainCommand = new DelegateCommand(TryAgain)); }
        }

        private void Close()
        {
            CloseWindow(false);
        }

        private void CloseWindow(bool result)
        {
            // First throws InvalidOperationException if no open window has this title.
            var win = Application.Current.Windows.Cast<Window>().Where(p => p.Title == Title).First();
            // WPF accepts a DialogResult only on a window shown with ShowDialog, throwing
            // InvalidOperationException otherwise.
            win.DialogResult = result;
            win.Close();
        }

        private void TryAgain()
        {
            CloseWindow(true);
            // For a software update nothing is started here; the true dialog result is the only
            // signal of the retry.
            if (!_isSoftware)
            {
                UpdateService.CheckForPrinterUpdate(PrinterService.CurrentPrinter);
            }
        }

        #endregion

        
        /// <summary>
        /// The service instance is created on first read of Value, so only a printer retry actually
        /// resolves these services.
        /// </summary>
        private readonly System.Lazy<IUpdateService> _updateService =
            DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IUpdateService>();

        private readonly System.Lazy<IPrinterService> _printerService =
            DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();

        public UnsuccessfulUpdateViewModel(bool isSoftware)
        {
            _isSoftware = isSoftware;
            Text = isSoftware ? UpdateLoc.UnsuccessfulSWUpdate : UpdateLoc.UnsuccessfulPrinterUpdate;
        }
        private IPrinterService PrinterService
        {
            get { return _printerService.Value; }
        }
        private IUpdateService UpdateService
        {
            get { return _updateService.Value; }
        }
        //######################### DIALOGCONTENT #########################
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
            get { return _isSoftware ? UpdateLoc.NoUpdatesTitle : UpdateLoc.PrinterUpdateTitle; }
        }

        public string LearnMoreLink
        {
            get { return null; }
        }
    }
}
