/*
 * Dialog content that asks how a job file should be transferred: copy and replace, don't copy,
 * copy keeping both under an alternate name, or cancel. Each choice is shown as an action item
 * that is built on first access and bound to a command that is also created on first access.
 * Running a command records the choice in TransferAction and executes CloseDialogCommand, passing
 * true for the three copy choices and false for cancel. CloseDialogCommand must therefore be
 * assigned by the hosting dialog before any command runs. ContentType and PluralContentType are
 * lowercased into localized format strings for the item descriptions and the prompt.
 */
using System.Windows.Input;
using System.Windows.Media;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Printer.Communication.Base.FileSystem;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
	public class JobFileTransferViewModel : BaseRhinoViewModel, IDialogContentEx
	{
		private ActionItemViewModel _copyReplaceActionItem = null;
		private ActionItemViewModel _dontCopyActionItem = null;
		private ActionItemViewModel _copyKeepActionItem = null;

		private DelegateCommand _copyAndReplaceCommand;
		private DelegateCommand _dontCopyCommand;
		private DelegateCommand _copyKeepBothCommand;
		private DelegateCommand _cancelCommand;

		public JobFileTransferViewModel(FileType jobFileType, string altFileName, string contentType, string pluralContentType)
		{
			JobFileType = jobFileType;
			AlternateJobFileName = altFileName;
			ContentType = contentType;
			PluralContentType = pluralContentType;
		}

		public Printer.Communication.Base.FileSystem.FileType JobFileType { get; private set; }

		public string ContentType { get; private set; }

		protected string PluralContentType { get; set; }

		public string AlternateJobFileName { get; private set; }

		/// <summary>
		/// Stays at the enum default, Cancel (the first member, value 0), until a command runs, so
		/// a dialog closed without any choice still reads as Cancel.
		/// </summary>
		public ETransferAction TransferAction { get; private set; }

		public ActionItemViewModel CopyAndReplaceActionItem
		{
			get
			{
				if (_copyReplaceActionItem == null)
				{
					// The image and item are created only on the first get; later gets return the
					// cached item, so changing ContentType afterwards does not update its text.
					ImageSource imageSource = ImageSourceHelper.FromResource("WELLADEX", "Resources/Images/FileManagementImages/CopyAndReplace.png");
					// The replace item shows the existing file name without extension, while the
					// keep-both item below shows AlternateJobFileName, the name the kept copy
					// would get.
					_copyReplaceActionItem = new ActionItemViewModel(imageSource, JobFileTransferViewLoc.CopyAndReplace, string.Format(JobFileTransferViewLoc.ReplaceLabel, ContentType.ToLower()), JobFileType.FileNameWithoutExtension, this.CopyAndReplaceCommand, JobFileTransferViewLoc.C);
				}

				return _copyReplaceActionItem;
			}
		}

		public ActionItemViewModel DontCopyActionItem
		{
			get
			{
				if (_dontCopyActionItem == null)
				{
					ImageSource imageSource = ImageSourceHelper.FromResource("WELLADEX", "Resources/Images/FileManagementImages/DontCopy.png");
					// This item shows an empty file name and uses the plural content type, since
					// not copying involves no target file name.
					_dontCopyActionItem = new ActionItemViewModel(imageSource, JobFileTransferViewLoc.DontCopy, string.Format(JobFileTransferViewLoc.NoLabels, PluralContentType.ToLower()), "", this.DontCopyCommand, JobFileTransferViewLoc.D);
				}

				return _dontCopyActionItem;
			}
		}

		public ActionItemViewModel CopyKeepActionItem
		{
			get
			{
				if (_copyKeepActionItem == null)
				{
					ImageSource imageSource = ImageSourceHelper.FromResource("WELLADEX", "Resources/Images/FileManagementImages/CopyKeepBoth.png");
					_copyKeepActionItem = new ActionItemViewModel(imageSource, JobFileTransferViewLoc.CopyKeepBoth, string.Format(JobFileTransferViewLoc.LabelsRenamed, ContentType.ToLower()), AlternateJobFileName, this.CopyKeepBothCommand, JobFileTransferViewLoc.K);
				}

				return _copyKeepActionItem;
			}
		}

		public ICommand CopyAndReplaceCommand
		{
			get
			{
				if (_copyAndReplaceCommand == null)
				{
					// Created once and cached, so the action item and any view binding share the
					// same command instance.
					_copyAndReplaceCommand = new DelegateCommand(CopyAndReplace);
				}

				return _copyAndReplaceCommand;
			}
		}

		private void CopyAndReplace()
		{
			TransferAction = ETransferAction.CopyAndReplace;
			// True marks the dialog as closed by an action choice, unlike Cancel, which passes
			// false.
			CloseDialogCommand.Execute(true);
		}

		public ICommand DontCopyCommand
		{
			get
			{
				if (_dontCopyCommand == null)
				{
					_dontCopyCommand = new DelegateCommand(DontCopy);
				}

				return _dontCopyCommand;
			}
		}

		private void DontCopy()
		{
			TransferAction = ETransferAction.DontCopy;
			CloseDialogCommand.Execute(true);
		}

		public ICommand CopyKeepBothCommand
		{
			get
			{
				if (_copyKeepBothCommand == null)
				{
					_copyKeepBothCommand = new DelegateCommand(CopyKeepBoth);
				}

				return _copyKeepBothCommand;
			}
		}

		private void CopyKeepBoth()
		{
			TransferAction = ETransferAction.CopyKeepBoth;
			CloseDialogCommand.Execute(true);
		}

		public ICommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new DelegateCommand(Cancel);
				}

				return _cancelCommand;
			}
		}

		private void Cancel()
		{
			TransferAction = ETransferAction.Cancel;
			// False closes the dialog as cancelled; TransferAction is set first so it is already
			// Cancel when the dialog closes.
			CloseDialogCommand.Execute(false);
		}

		#region IDialogContentEx Members

		public string ActionName
		{
			get
			{
				return "No Action, Please!";
			}
		}

		public string CancelName
		{
			get
			{
				return JobFileTransferViewLoc.Cancel;
			}
		}

		public string ChooseAction
		{
			get
			{
				// Lowercases ContentType for use inside the sentence, whereas Title below inserts
				// PluralContentType unchanged.
				return string.Format(JobFileTransferViewLoc.ChooseAction, ContentType.ToLower());
			}
		}

		/// <summary>
		/// Always true, so the dialog's action is never disabled by this content.
		/// </summary>
		public bool CanExecute()
		{
			return true;
		}

		public string Title
		{
			get
			{
				return string.Format(JobFileTransferViewLoc.Title, PluralContentType);
			}
		}

		public string LearnMoreLink
		{
			get
			{
				return null;
			}
		}

		#endregion

		public ICommand CloseDialogCommand { get; set; }
		public bool DoForAll { get; set; }

		public enum ETransferAction
		{
			Cancel,
			CopyAndReplace,
			DontCopy,
			CopyKeepBoth
		}
	}
}
