/*
 * Holds the text and title of a message dialog that reports a finished software or printer update,
 * or, from the parameterless constructor, that no update was found. Both values are fixed by the
 * constructor, and the close command shuts the open window whose title matches Title.
 */
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Prism.Common.DialogServices;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using System.Windows.Input;
using System.Windows;
using System.Linq;
namespace DYMO.Rhino.Main.ViewModels
{
    public class SuccessfulUpdateViewModel : BaseViewModel, DYMO.Prism.Common.Interfaces.IDialogContent
    {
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

        #region CloseCommand
        private DelegateCommand _closeCommand;

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand(Close)); }
        }

        private void Close()
        {
            // First throws InvalidOperationException when no open window has this title; with
            // several matches only the first in the application's window list is closed.
            Application.Current.Windows.Cast<Window>().Where(p => p.Title == Title).First().Close();
        }
        #endregion

        public SuccessfulUpdateViewModel(bool isSoftware)
        {

            // true gives the software success text under the no-updates title; false gives the
            // printer success text and the printer update title.
            if (isSoftware)
            {
                Text = UpdateLoc.SuccessfulSWUpdate;
                Title = UpdateLoc.NoUpdatesTitle;
            }
            else
            {
                Text = UpdateLoc.SuccessfulPrinterUpdate;
                Title = UpdateLoc.PrinterUpdateTitle;
            }
        }

        public SuccessfulUpdateViewModel()
        {
            Text = UpdateLoc.NoUpdatesMsg;
            Title = UpdateLoc.NoUpdatesTitle;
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

        public string Title { get; set; }

        public string LearnMoreLink
        {
            get { return null; }
        }
    }
}
