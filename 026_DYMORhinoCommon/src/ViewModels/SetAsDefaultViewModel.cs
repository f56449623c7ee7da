/*
 * Supplies the texts for a dialog that asks to make a label editor the default, filling
 * LabelEditorName into a localized confirmation message.
 */
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Resources.Localization;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Common.ViewModels
{
    public class SetAsDefaultViewModel : BaseViewModel, IDialogContent, IWindowContent
    {
        private string _labelEditorName;

        public string LabelEditorName
        {
            get { return _labelEditorName; }
            set
            {
                _labelEditorName = value;
                // Message is computed from this value, so raising its change notification is what
                // updates a bound message text.
                OnPropertyChanged("Message");
            }
        }

        public string Message { get { return string.Format(Loc.SetAsDefaultConfirmMsg, LabelEditorName); } }
        public string ActionName { get { return Loc.SetAsDefaultActionName; } }
        public string CancelName { get { return Loc.Cancel; } }

        public string Title
        {
            get { return Loc.SetAsDefaultTitle; }
        }

        public string LearnMoreLink { get { return null; } }

        /// <summary>
        /// Always returns true, so nothing in this model disables the action.
        /// </summary>
        public bool CanExecute()
        {
            return true;
        }
    }
}
