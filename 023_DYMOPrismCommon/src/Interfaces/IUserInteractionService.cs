/*
 * Declares the service that shows message boxes, file and folder pickers, modal windows and
 * popups, and dims the active window with a lightbox. Overloads differ only in their defaults for
 * opacity, position, size and shadow.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
namespace DYMO.Prism.Common.Interfaces
{
	public interface IUserInteractionService
	{
		/// <summary>
		/// When false, UserInteractionService's lightbox apply and remove calls change nothing, and
		/// that class returns false.
		/// </summary>
		bool UseLightboxEffect { get; }
		MessageBoxResult ShowErrorMessage(string msg, string caption, MessageBoxButton button);
		MessageBoxResult ShowInfoMessage(string msg, string caption, MessageBoxButton button);
		MessageBoxResult ShowWarnMessage(string msg, string caption, MessageBoxButton button);
		MessageBoxResult ShowQuestionMessage(string msg, string caption, MessageBoxButton button);
		MessageBoxResult ShowErrorInfoMessage(string msg, string caption, MessageBoxButton button); 
		MessageBoxResult ShowMessage(string msg, string caption, MessageBoxButton button);
		/// <summary>
		/// Returns whether the user confirmed, and the out value holds the chosen paths only in
		/// that case.
		/// </summary>
		bool OpenFileDialog(string defaultName, string defaultExt, string filter, string initialDir, out string[] fileFullPath, bool IsMultiSelect);
		bool OpenFileDialog(string defaultName, string defaultExt, string filter, string initialDir, out string fileFullPath);
		bool SaveFileDialog(string defaultName, string defaultExt, string filter, string initialDir, string title, out string fileFullPath);
		bool OpenDirectoryDialog(string initialDir, out string dirFullPath);
		bool? ShowDialogWindow(IDialogContent content);
		/// <summary>
		/// The opacity must lie from 0.0 to 1.0, or UserInteractionService throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		bool? ShowDialogWindow(IDialogContent content, double lightboxOpacity);
		bool? ShowDialogWindow(Window window);
		bool? ShowDialogWindow(Window window, double lightboxOpacity);
		/// <summary>
		/// The top and left values are scaled for screen DPI before the window is placed.
		/// </summary>
		bool? ShowDialogWindow(IDialogContent content, double top, double left);
		Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content );
		Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content, bool useShadow);
		Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content, int width, int height);
		Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content, int width, int height, bool useShadow);
		void ApplyLightboxEffect();
		void RemoveLightboxEffect();
		void RemoveLightboxEffect( Window WinObj );
	}
}
