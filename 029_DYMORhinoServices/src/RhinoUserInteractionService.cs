/*
 * Shows content, message boxes and exception details in modal WPF dialog windows and returns the
 * user's answer. The ShowWindow and ShowDialogWindow overloads only fill in defaults and pass the
 * call on to one full overload each: 0.5 for lightboxOpacity, NaN for top and left, and true for
 * the button flag. Each full overload builds a DYMODialogWindow owned by the main window, binds
 * its title to the content and positions it. Every modal path brackets ShowDialog with
 * _isDialogOpen. All paths except ShowExceptionMessage also call ApplyLightboxEffect before
 * showing and RemoveLightboxEffect in a finally block, so the effect is removed even when showing
 * throws.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Prism.Common.Services;
using DYMO.WPFCommon.Windows;
using DYMO.Rhino.Common.Interfaces.Services;
using LocalizationResources = DYMO.Rhino.Services.Resources.LocalizationResources;

using System.Windows.Controls;
using DYMO.WPFCommon;

namespace DYMO.Rhino.Services
{
	/// <summary>
	/// Exported as IRhinoUserInteractionService. It extends the base UserInteractionService with
	/// dialog windows whose close button, action buttons and close command can be chosen per call.
	/// </summary>
	[DYMOServiceExport(typeof(IRhinoUserInteractionService))]
	public class RhinoUserInteractionService : UserInteractionService, IRhinoUserInteractionService
	{
        /// <summary>
        /// True only while a ShowDialog call made by this class is blocking; each finally block
        /// clears it.
        /// </summary>
        private bool _isDialogOpen;

        /// <summary>
        /// Reads false while a dialog from this service is open. ApplyLightboxEffect runs before
        /// the flag is set and RemoveLightboxEffect runs after it is cleared, so both calls for a
        /// dialog see the flag as false.
        /// </summary>
        public override bool UseLightboxEffect
        {
            get { return !_isDialogOpen; }
        }

		#region IUserInteractionService Members

		/// <summary>
		/// The chain is (content) to (content, true) to (content, 0.5, true) to (content, 0.5, NaN,
		/// NaN, true), which gives a window centred on its owner with a close button.
		/// </summary>
		public override bool? ShowWindow(IWindowContent content)
		{
		    return ShowWindow(content, true);
		}

        public bool? ShowWindow(IWindowContent content, bool showCloseButton)
		{
		    return ShowWindow(content, 0.5, showCloseButton);
		}

		/// <summary>
		/// Explicit position with a close button; the call becomes (content, 0.5, top, left, true).
		/// </summary>
		public override bool? ShowWindow(IWindowContent content, double top, double left)
		{
		    return ShowWindow(content, top, left, true);
		}

        public bool? ShowWindow(IWindowContent content, double top, double left, bool showCloseButton)
		{
		    return ShowWindow(content, 0.5, top, left, showCloseButton);
		}

		public override bool? ShowWindow(IWindowContent content, double lightboxOpacity)
		{
		    return ShowWindow(content, lightboxOpacity, true);
		}

        /// <summary>
        /// Passing NaN for both top and left makes the full overload centre the window on its
        /// owner.
        /// </summary>
        public bool? ShowWindow(IWindowContent content, double lightboxOpacity, bool showCloseButton)
        {
            return ShowWindow(content, lightboxOpacity, Double.NaN, Double.NaN, showCloseButton);
        }

        /// <summary>
        /// Builds an auto-sized, non-resizable window with no taskbar entry, owned by
        /// Application.Current.MainWindow. It shows the content with the action buttons hidden and
        /// returns the value of ShowDialog.
        /// </summary>
        public bool? ShowWindow(
			IWindowContent content, double lightboxOpacity, double top, double left, bool showCloseButton)
		{
			bool? result = null;

		    try
		    {
		        ApplyLightboxEffect();

		        var dialog = new DYMODialogWindow
		                         {
		                             SizeToContent = SizeToContent.WidthAndHeight,
		                             ShowInTaskbar = false,
		                             ResizeMode = ResizeMode.NoResize,
		                             Owner = Application.Current.MainWindow
		                         };
		        // A OneWay binding by path with the content as source, so the title follows later
		        // Title changes that the content notifies.
		        dialog.SetBinding(Window.TitleProperty, new Binding("Title")
		                                                    {
		                                                        Mode = BindingMode.OneWay,
		                                                        Source = content
		                                                    });

		        // CancelName is set only when showCloseButton is true; the text is fixed here and
		        // is not bound to the content.
		        if (showCloseButton)
		        {
		            dialog.CancelName = "Dummy text to show close button";
		        }
		        dialog.Content = content;
                // Shares the owner's resource dictionary so the content resolves the same
                // resources as the main window. This needs Owner, so a null MainWindow throws
                // here, and the finally block still runs.
                dialog.Resources = dialog.Owner.Resources;

		        dialog.ShowActionButtons = false;
                dialog.LearnMoreLink = content.LearnMoreLink;

		        // Manual placement needs both coordinates to be non-NaN, because Double.Equals
		        // treats NaN as equal to NaN. For example, top 100 with left NaN still centres the
		        // window on its owner.
		        if (!top.Equals(Double.NaN) && !left.Equals(Double.NaN))
		        {
		            dialog.WindowStartupLocation = WindowStartupLocation.Manual;
		            // GetDpiSafeLocation takes left first; the Y of the returned point becomes Top
		            // and the X becomes Left.
		            Point p = GetDpiSafeLocation(left, top);
		            dialog.Top = p.Y;
		            dialog.Left = p.X;
		        }
		        else
		        {
		            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
		        }

                // Set just before the blocking call, so UseLightboxEffect reads false only while
                // the window is up.
                _isDialogOpen = true;
		        result = dialog.ShowDialog();
		    }
		    finally
		    {
                _isDialogOpen = false;
		        RemoveLightboxEffect();
		    }

			return result;
		}

		/// <summary>
		/// Defaults to (content, 0.5, NaN, NaN, true): centred on the owner, with action buttons
		/// shown.
		/// </summary>
		public override bool? ShowDialogWindow(IDialogContent content)
		{
			return ShowDialogWindow(content, 0.5);
		}

		public override bool? ShowDialogWindow(IDialogContent content, double top, double left)
		{
			return ShowDialogWindow(content, 0.5, top, left, true);
		}

		public override bool? ShowDialogWindow(IDialogContent content, double lightboxOpacity)
		{
            return ShowDialogWindow(content, lightboxOpacity, Double.NaN, Double.NaN, true);
		}

		/// <summary>
		/// Same placement rules as the full overload, with lightboxOpacity fixed at 0.5.
		/// </summary>
		public bool? ShowDialogWindow(IDialogContent content, double top, double left, bool showDialogButtons)
		{
		    return ShowDialogWindow(content, 0.5, top, left, showDialogButtons);
		}

        public bool? ShowDialogWindow(IDialogContent content, double top, double left, bool showDialogButtons, ICommand closeCommand)
        {
            return ShowDialogWindow(content, 0.5, top, left, showDialogButtons, closeCommand);
        }

		public bool? ShowDialogWindow(IDialogContent content, bool showDialogButtons)
        {
            return ShowDialogWindow(content, 0.5, Double.NaN, Double.NaN, showDialogButtons);
        }

		public bool? ShowDialogWindow(IDialogContent content, bool showDialogButtons, ICommand closeCommand)
        {
            return ShowDialogWindow(content, 0.5, Double.NaN, Double.NaN, showDialogButtons, closeCommand);
        }

	    /// <summary>
	    /// Works like the full ShowWindow overload, with three differences: the window also binds
	    /// ActionName and CancelName from the content, it uses content.CanExecute, and
	    /// showDialogButtons decides whether action buttons appear. closeCommand defaults to null.
	    /// </summary>
	    public bool? ShowDialogWindow(
			IDialogContent content, double lightboxOpacity, double top, double left, bool showDialogButtons, ICommand closeCommand = null)
		{
			bool? result;

	        try
	        {
	            ApplyLightboxEffect();

	            var dialog = new DYMODialogWindow
	                             {
	                                 SizeToContent = SizeToContent.WidthAndHeight,
	                                 ShowInTaskbar = false,
	                                 ResizeMode = ResizeMode.NoResize,
                                     Owner = Application.Current.MainWindow
	                             };

	            // A null closeCommand leaves the window's own CloseCommand in place.
	            if (closeCommand != null)
	            {
	                dialog.CloseCommand = closeCommand;
	            }

	            dialog.SetBinding(Window.TitleProperty, new Binding("Title")
	                                                        {
	                                                            Mode = BindingMode.OneWay,
	                                                            Source = content
	                                                        });
	            dialog.SetBinding(DYMODialogWindow.ActionNameProperty, new Binding("ActionName")
	                                                                       {
	                                                                           Mode = BindingMode.OneWay,
	                                                                           Source = content
	                                                                       });
	            dialog.SetBinding(DYMODialogWindow.CancelNameProperty, new Binding("CancelName")
	                                                                       {
	                                                                           Mode = BindingMode.OneWay,
	                                                                           Source = content
	                                                                       });

	            dialog.Content = content;
	            // Gives the window the content's CanExecute method as a delegate.
	            dialog.CanExecuteFunc = content.CanExecute;
                dialog.Resources = dialog.Owner.Resources;

	            dialog.ShowActionButtons = showDialogButtons;
                dialog.LearnMoreLink = content.LearnMoreLink;

	            // Content that implements IDialogContentEx receives the window's
	            // ExternalCloseCommand, so it can close the dialog from inside.
	            var exContent = content as IDialogContentEx;
	            if (exContent != null)
	                exContent.CloseDialogCommand = dialog.ExternalCloseCommand;

	            if (!top.Equals(Double.NaN) && !left.Equals(Double.NaN))
	            {
	                dialog.WindowStartupLocation = WindowStartupLocation.Manual;
	                Point p = GetDpiSafeLocation(left, top);
	                dialog.Top = p.Y;
	                dialog.Left = p.X;
	            }
	            else
	            {
	                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
	            }

                _isDialogOpen = true;
	            result = dialog.ShowDialog();
	        }
	        finally
	        {
                _isDialogOpen = false;
	            RemoveLightboxEffect();
	        }

			return result;
		}

		/// <summary>
		/// Shows a window the caller built, modally and with the lightbox. The window's own owner,
		/// size and position are used unchanged.
		/// </summary>
		public bool? ShowWindow(Window window)
		{
		    try
		    {
		        ApplyLightboxEffect();

                _isDialogOpen = true;
		        return window.ShowDialog();
		    }
		    finally
		    {
                _isDialogOpen = false;
		        RemoveLightboxEffect();
		    }
		}

		/// <summary>
		/// Shows an exception window 750 wide and at least 400 high. Unlike the other paths it
		/// applies no lightbox and only toggles _isDialogOpen.
		/// </summary>
		public void ShowExceptionMessage(Exception ex)
		{
		    var exWindow = new DYMOExceptionWindow {Width = 750, MinHeight = 400};

		    try
		   {
		        // The owner is the first application window that is active at this moment, or null
		        // when none is active.
		        exWindow.Owner = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive);
		        exWindow.Title = LocalizationResources.MiscLoc.ErrorMessage;
		        // ExceptionTitle gets the short message, and ExceptionMessage gets the full
		        // ToString text, which includes the exception type, inner exceptions and stack
		        // trace.
		        exWindow.ExceptionTitle = ex.Message;
		        exWindow.ExceptionMessage = ex.ToString();

                _isDialogOpen = true;
		       exWindow.ShowDialog();
		   }
           finally
           {

               _isDialogOpen = false;
           }
		}

		/// <summary>
		/// Each Show*Message override maps to one DYMODialogType and shares ShowDialogMessage.
		/// </summary>
		public override MessageBoxResult ShowErrorMessage(string msg, string caption, MessageBoxButton button)
		{
			return ShowDialogMessage(DYMODialogType.Error, button, msg, caption);
		}
		public override MessageBoxResult ShowErrorInfoMessage(string msg, string caption, MessageBoxButton button)
		{
			return ShowDialogMessage(DYMODialogType.ErrorInfo, button, msg, caption);
		}

		public override MessageBoxResult ShowInfoMessage(string msg, string caption, MessageBoxButton button)
		{
			return ShowDialogMessage(DYMODialogType.Info, button, msg, caption);
		}

		public override MessageBoxResult ShowQuestionMessage(string msg, string caption, MessageBoxButton button)
		{
			return ShowDialogMessage(DYMODialogType.Question, button, msg, caption);
		}

		public override MessageBoxResult ShowWarnMessage(string msg, string caption, MessageBoxButton button)
		{
			return ShowDialogMessage(DYMODialogType.Warn, button, msg, caption);
		}

		/// <summary>
		/// Hosts a DYMODialogControl built from the type, buttons and message in a dialog titled
		/// with caption. It returns msgControl.Result rather than the window's ShowDialog value, so
		/// the chosen button is read from the control after the window closes.
		/// </summary>
		private MessageBoxResult ShowDialogMessage(
			DYMODialogType type, MessageBoxButton button, string message, string caption)
		{
			var msgControl = new DYMODialogControl(type, button, message);

			try
            {
                ApplyLightboxEffect();

                var dialog = new DYMODialogWindow
                                 {
                                     SizeToContent = SizeToContent.WidthAndHeight,
                                     Content = msgControl,
                                     Title = caption
                                 };

                _isDialogOpen = true;
                // The owner is the window that is active when the dialog opens, not the main
                // window used by ShowWindow.
                dialog.Owner = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive);
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ShowActionButtons = false;
                dialog.ShowInTaskbar = false;
                dialog.ShowDialog();
            }
            finally
            {
                _isDialogOpen = false;
                RemoveLightboxEffect();
            }

			return msgControl.Result;
		}

		#endregion
	}
}
