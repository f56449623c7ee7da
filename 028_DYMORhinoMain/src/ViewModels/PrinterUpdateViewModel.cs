/*
 * Drives the dialog shown while a printer update runs. The updater sets DetailedProgressMessage to
 * refresh the progress text. Cancelling stops the PrinterUpdate and then closes the dialog through
 * CloseDialogCommand, which has to be assigned from outside.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.UpdateService;
using DYMO.Prism.Common.DialogServices;
using DYMO.CrossPlatform.Services;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using System.Windows.Input;

namespace DYMO.Rhino.Main.ViewModels
{
    public class PrinterUpdateViewModel : BaseViewModel, DYMO.Prism.Common.Interfaces.IDialogContentEx
    {
        private PrinterUpdate _printerUpdate;
        private string detailedProgressMessage;

        public string DetailedProgressMessage
        {
            get { return detailedProgressMessage; }
            set
            {
                detailedProgressMessage = value;
                OnPropertyChanged("DetailedProgressMessage");
            }
        }

        public PrinterUpdateViewModel(PrinterUpdate update)
        {
            _printerUpdate = update;
        }

        #region CancelCommand
        private DelegateCommand _cancelCommand;

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(Close)); }
        }

        public void Close()
        {
            // Cancellation comes first and does not depend on the command, so when
            // CloseDialogCommand is unset the update stops but the dialog stays open.
            _printerUpdate.Cancel();
            if (CloseDialogCommand != null)
            {
                // Passes true as the command parameter.
                CloseDialogCommand.Execute(true);
            }
        }
        #endregion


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
            get { return UpdateLoc.PrinterUpdateTitle; }
        }

        public string LearnMoreLink
        {
            get { return null; }
        }

        /// <summary>
        /// Settable so the dialog host can supply its own close action; it starts as null.
        /// </summary>
        public ICommand CloseDialogCommand { get; set; }
    }
}
