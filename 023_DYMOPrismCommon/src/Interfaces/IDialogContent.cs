/*
 * Declares what dialog content supplies: action, cancel and title texts, a link, an execute check
 * and, optionally, a close command.
 */
using System.Windows.Input;

namespace DYMO.Prism.Common.Interfaces
{
	public interface IDialogContent
	{
        string ActionName { get; }
        string CancelName { get; }
		string Title { get; }
		string LearnMoreLink { get; }
		bool CanExecute();
	}
	   public interface IDialogContentEx : IDialogContent
	    {
			ICommand CloseDialogCommand { get; set; }
	    }  
}
