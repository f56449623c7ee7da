using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using DYMO.Prism.Common.Interfaces;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using Microsoft.Windows.Themes;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DYMO.Prism.Common.Services
{
	[Export(typeof(IUserInteractionService))]
	public class UserInteractionService : IUserInteractionService
	{
		// Lightbox Opacity Constants
		private const long ANIMATION_TICKS = 1500000;	//150 milleseconds
		private const string MAIN_WINDOW_NAME = "MainApplicationWindow";
		protected const double DEFAULT_LIGHTBOX_OPACITY = 0.5;
		private double _lightboxOpacity = DEFAULT_LIGHTBOX_OPACITY;

		#region Properties

		[Import]
		private IEventAggregator EventAggregator { get; set; }

		// Private Variables
		private bool _lightboxEffectApplied = false;
		private void opacityAnimation_Completed(object sender, EventArgs e)
		{
			Window MainWindow = (from Window x in Application.Current.Windows where x.Name.Equals(MAIN_WINDOW_NAME) select x).SingleOrDefault();

			_lightboxEffectApplied = false;
		}

		// Show mouse shield?
		public virtual bool UseLightboxEffect
		{
			get
			{
				return false;
			}
		}

		#endregion Properties

		#region Methods

		// Message Box Functions
		public virtual MessageBoxResult ShowErrorMessage(string msg, string caption, MessageBoxButton button)
		{
			// Show lightbox
			ApplyLightboxEffect();
			// Show the Message Box with focus on the active window.
			MessageBoxResult response = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive), msg, caption, button, MessageBoxImage.Hand);

			// Hide lightbox
			RemoveLightboxEffect();

			return response;
		}

		public virtual MessageBoxResult ShowInfoMessage(string msg, string caption, MessageBoxButton button)
		{
			// Show lightbox
			ApplyLightboxEffect();
			// Show the Message Box with focus on the active window.
			MessageBoxResult response = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive), msg, caption, button, MessageBoxImage.Asterisk);

			// Hide lightbox
			RemoveLightboxEffect();

			return response;
		}

		public virtual MessageBoxResult ShowWarnMessage(string msg, string caption, MessageBoxButton button)
		{
			// Show lightbox
			ApplyLightboxEffect();
			// Show the Message Box with focus on the active window.
			MessageBoxResult response = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive), msg, caption, button, MessageBoxImage.Exclamation);

			// Hide lightbox
			RemoveLightboxEffect();

			return response;
		}


		public virtual MessageBoxResult ShowQuestionMessage(string msg, string caption, MessageBoxButton button)
		{
			// Show lightbox
			ApplyLightboxEffect();
			// Show the Message Box with focus on the active window.
			MessageBoxResult response = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive), msg, caption, button, MessageBoxImage.Question);

			// Hide lightbox
			RemoveLightboxEffect();

			return response;
		}

		public virtual MessageBoxResult ShowMessage(string msg, string caption, MessageBoxButton button)
		{
			// Show lightbox
			ApplyLightboxEffect();
			// Show the Message Box owned by the app window.
			MessageBoxResult response = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, msg, caption, button);

			// Hide lightbox
			RemoveLightboxEffect();

			return response;
		}

		public virtual MessageBoxResult ShowErrorInfoMessage(string msg, string caption, MessageBoxButton button)
		{
			// Show lightbox
			ApplyLightboxEffect();
			// Show the Message Box with focus on the active window.
			MessageBoxResult response = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive), msg, caption, button, MessageBoxImage.Hand);

			RemoveLightboxEffect();
			return response;
		}

		#region Open & Save File Dialogs

		// Open File
		public bool OpenFileDialog(string initialFileName, string ext, string filter, string initialDir, out string fileFullPath)
		{
			bool okPressed = false;
			fileFullPath = "";
			OpenFileDialog fd = new OpenFileDialog();
			fd.FileName = (string)initialFileName.Clone();
			fd.DefaultExt = ext;
			fd.Filter = filter;
			fd.InitialDirectory = initialDir;

			// Show lightbox
			ApplyLightboxEffect();
			// Show the Open File Dialog with focus on the active window.
			okPressed = (bool)fd.ShowDialog(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive));

			// Hide lightbox
			RemoveLightboxEffect();

			if (okPressed)
			{
				fileFullPath = fd.FileName;
			}

			return okPressed;
		}

		// Open File with Multi Selection
		public bool OpenFileDialog(string initialFileName, string ext, string filter, string initialDir, out string[] fileFullPaths, bool IsMultiSelect)
		{
			bool okPressed = false;
			OpenFileDialog fd = new OpenFileDialog();
			fd.FileName = (string)initialFileName.Clone();
			fd.DefaultExt = ext;
			fd.Filter = filter;
			fd.InitialDirectory = initialDir;
			fd.Multiselect = IsMultiSelect;

			// Show lightbox
			ApplyLightboxEffect();
			// Show the Open File Dialog with focus on the active window.
			okPressed = (bool)fd.ShowDialog(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive));

			// Hide lightbox
			RemoveLightboxEffect();

			fileFullPaths = new string[fd.FileNames.Count()];
			if (okPressed)
			{
				fileFullPaths = fd.FileNames;
			}

			return okPressed;
		}

		// Save File
		public bool SaveFileDialog(string fileName, string ext, string filter, string initialDir, string title, out string fileFullPath)
		{
			bool okPressed = false;
			fileFullPath = "";

			SaveFileDialog fd = new SaveFileDialog();
			fd.AddExtension = true;
			fd.FileName = (string)fileName.Clone();
			fd.DefaultExt = ext;
			fd.Filter = filter;
			fd.InitialDirectory = initialDir;
			fd.Title = title;

			// Show lightbox
			ApplyLightboxEffect();
			// Show the Save File Dialog with focus on the active window.
			okPressed = (bool)fd.ShowDialog(Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive));

			// Hide lightbox
			RemoveLightboxEffect();

			if (okPressed)
			{
				fileFullPath = fd.FileName;
			}

			return okPressed;
		}

		//opens up a directory dialog so you can save and/or create a new folder quickly.
		public bool OpenDirectoryDialog(string initialDir, out string dirFullPath)
		{
			bool okPressed = false;
			dirFullPath = initialDir;

			System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();
			fd.SelectedPath = initialDir;

			if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				okPressed = true;
				dirFullPath = fd.SelectedPath;
			}

			return okPressed;
		}
		#endregion Open & Save File Dialog

		#region Open Dialog Panel

		public virtual bool? ShowDialogWindow(Window window, double lightboxOpacity)
		{
			// Show lightbox
			ApplyLightboxEffect(lightboxOpacity);

			// Show Window
			bool? result = window.ShowDialog();

			// Hide lightbox
			RemoveLightboxEffect();

			return result;
		}

		public virtual bool? ShowDialogWindow(Window window)
		{
			return ShowDialogWindow(window, DEFAULT_LIGHTBOX_OPACITY);
		}

		public virtual bool? ShowDialogWindow(IDialogContent content)
		{
			return ShowDialogWindow(content, DEFAULT_LIGHTBOX_OPACITY);
		}

		public virtual bool? ShowDialogWindow(IDialogContent content, double top, double left)
		{
			return ShowDialogWindow(content, DEFAULT_LIGHTBOX_OPACITY, top, left);
		}

		public virtual bool? ShowDialogWindow(IDialogContent content, double lightboxOpacity)
		{
			return ShowDialogWindow(content, lightboxOpacity, Double.NaN, Double.NaN);
		}

		public bool? ShowDialogWindow(IDialogContent content, double lightboxOpacity, double top, double left)
		{
			return ShowContentWindow(content, lightboxOpacity, top, left);
		}

		public virtual bool? ShowWindow(IWindowContent content)
		{
			return ShowWindow(content, DEFAULT_LIGHTBOX_OPACITY);
		}

		public virtual bool? ShowWindow(IWindowContent content, double top, double left)
		{
			return ShowContentWindow(content, DEFAULT_LIGHTBOX_OPACITY, top, left);
		}

		public virtual bool? ShowWindow(IWindowContent content, double lightboxOpacity)
		{
			return ShowContentWindow(content, lightboxOpacity, Double.NaN, Double.NaN);
		}

		// Shows the content (a dialog or window content) in a window titled by its Title property.
		private bool? ShowContentWindow(object content, double lightboxOpacity, double top, double left)
		{
			//// Show lightbox
			ApplyLightboxEffect(lightboxOpacity);

			// Set up window
			Window window = new Window();
			window.SizeToContent = SizeToContent.WidthAndHeight;
			// Set owner to the top level active window which is adding the dialog.
			window.Owner = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive);
			// Bind Title Property to the content's Title property
			System.Windows.Data.Binding titleBinding = new System.Windows.Data.Binding("Title");
			titleBinding.Mode = System.Windows.Data.BindingMode.OneWay;
			titleBinding.Source = content;
			window.SetBinding(Window.TitleProperty, titleBinding);
			// Add usercontrol into the window for the content
			window.Content = content;

			if (!top.Equals(Double.NaN) && !left.Equals(Double.NaN))
			{
				// Set window startup position to affect the position of window based on screen resolution (dpi affects window size/position in WPF).
				window.WindowStartupLocation = WindowStartupLocation.Manual;
				// Set window's position dynamically based on the top and left to account for screen resolution differences
				Point dpiSafeLocation = GetDpiSafeLocation(left, top);
				window.Top = dpiSafeLocation.Y;
				window.Left = dpiSafeLocation.X;
			}
			else
			{
				window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}

			// Show the Dialog Window
			bool? result = window.ShowDialog();

			// Hide lightbox
			RemoveLightboxEffect();

			return result;
		}
		#endregion Open Dialog Panel

		#region Popup Menus

		//Show Popup
		public Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content)
		{
			return ShowPopup(placementTarget, placement, content, false);
		}

		public Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content, bool useShadow)
		{
			Popup popUp = new Popup();

			UIElement popupContent = null;
			if (useShadow)
			{
				SystemDropShadowChrome drop = new SystemDropShadowChrome
				{
					Margin = new Thickness(6),
					CornerRadius = new CornerRadius(5)
				};
				drop.Child = new ContentControl { Content = content };
				popupContent = drop;
			}
			else
			{
				popupContent = new ContentControl { Content = content };
			}

			popUp.AllowsTransparency = true;
			popUp.PlacementTarget = placementTarget;
			popUp.Placement = placement;
			popUp.Child = popupContent;
			popUp.StaysOpen = false;
			popUp.IsOpen = true;

			return popUp;
		}

		//Show Popup
		public Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content, int width, int height)
		{
			return ShowPopup(placementTarget, placement, content, width, height, false);
		}

		public Popup ShowPopup(UIElement placementTarget, PlacementMode placement, object content, int width, int height, bool useShadow)
		{
			Popup popUp = new Popup();

			UIElement popupContent = null;
			if (useShadow)
			{
				SystemDropShadowChrome drop = new SystemDropShadowChrome
				{
					Margin = new Thickness(6),
					CornerRadius = new CornerRadius(5)
				};
				drop.Child = new ContentControl { Content = content };
				popupContent = drop;
			}
			else
			{
				popupContent = new ContentControl { Content = content };
			}

			popUp.AllowsTransparency = true;
			popUp.Width = width;
			popUp.Height = height;
			popUp.PlacementTarget = placementTarget;
			popUp.Placement = placement;
			popUp.Child = popupContent;
			popUp.StaysOpen = false;
			popUp.IsOpen = true;

			return popUp;
		}

		#endregion Popup Dialogs

		/// <summary>
		/// Gets a Point instance containing the coordinates for the specified left and top locations based on
		/// what the Device-Independent values of the current device is.
		/// 
		/// WPF uses Device-Independent resolution for the actual application size, and scales based on the actual screen DPI
		/// and Device-Independent values, when rendering the final appearance.  This method performs the same scale calculations
		/// used in rendering the application.
		/// </summary>
		/// <param name="left">X coordinate of desired location</param>
		/// <param name="top">Y coordinate of desired location</param>
		/// <returns>Point containing the x/y location</returns>
		protected Point GetDpiSafeLocation(double left, double top)
		{
			// Get source to main window (can be any window, really)
			// to generate transform matrix that contains Device-Independent scale multipliers
			PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);

			// If source is not null (which means we got the transform matrix successfully) then
			// use the M11 and M22 members (X and Y-scale factors), multiply by 96 (WPF fixed DPI resolution)
			// to get the scaled resolution of the Device-Independent (actual) resolution of the screen
			if (source != null)
			{
				double ScreenXResolution = 96 * source.CompositionTarget.TransformToDevice.M11;
				double ScreenYResolution = 96 * source.CompositionTarget.TransformToDevice.M22;

				// Calculate the X/Y ratio by dividing by Device-Independent resolution, and multiply
				// by the passed in X/Y values.  The resulting Point instance will be locations based on
				// 96dpi resolution, but will be scaled based on the actual current display's DPI, so that
				// location will be consistent on all machines
				return new Point(left * 96 / ScreenXResolution, top * 96 / ScreenYResolution);
			}
			else
			//if we couldn't get the source, return the default point (just send back whatever came in on the left and top args
			{
				return new Point(left, top);
			}
		}

		// Applies the translucent lightbox effect
		public void ApplyLightboxEffect()
		{
			ApplyLightboxEffect(DEFAULT_LIGHTBOX_OPACITY);
		}

		protected void ApplyLightboxEffect(double lightboxOpacity)
		{
			// Check the parameter value if value is not between 0.0 - 1.0, then throws an exception.
			if (lightboxOpacity < 0.0 || lightboxOpacity > 1.0)
			{
				throw new ArgumentOutOfRangeException("lightboxOpacity", "Lightbox opacity must be a double from 0.0 - 1.0");
			}
			_lightboxOpacity = lightboxOpacity;

			if (UseLightboxEffect && !_lightboxEffectApplied)
			{
				// Show Window transparency
				Window MainWindow = (from Window x in Application.Current.Windows
									 where x.IsActive
									 select x).SingleOrDefault();
				if (MainWindow is ILightboxable)
				{
					ILightboxable lightbox = MainWindow as ILightboxable;

					DoubleAnimation opacityAnimation = new DoubleAnimation(_lightboxOpacity, new Duration(new TimeSpan(ANIMATION_TICKS)));
					lightbox.LightboxElement.BeginAnimation(UIElement.OpacityProperty, opacityAnimation);

					lightbox.LightboxElement.IsHitTestVisible = true;

					_lightboxEffectApplied = true;
				}
			}
		}

		// Remove the translucent lightbox effect
		public void RemoveLightboxEffect()
		{
			if (UseLightboxEffect && _lightboxEffectApplied)
			{
				// Fix Window transparency
				if (Application.Current != null)
				{
					Window MainWindow = (from Window x in Application.Current.Windows where x.IsActive select x).SingleOrDefault();
					if (MainWindow is ILightboxable)
					{
						ILightboxable lightbox = MainWindow as ILightboxable;
						DoubleAnimation opacityAnimation = new DoubleAnimation(0.0, new Duration(new TimeSpan(ANIMATION_TICKS)));
						opacityAnimation.Completed += new EventHandler(opacityAnimation_Completed);
						lightbox.LightboxElement.BeginAnimation(UIElement.OpacityProperty, opacityAnimation);

						lightbox.LightboxElement.IsHitTestVisible = false;
					}
				}
			}
		}

		public void RemoveLightboxEffect( Window winObj )
		{
			if ( UseLightboxEffect && _lightboxEffectApplied )
			{
				// Fix Window transparency
				Window MainWindow = winObj;
				if ( MainWindow is ILightboxable )
				{
					ILightboxable lightbox = MainWindow as ILightboxable;
					DoubleAnimation opacityAnimation = new DoubleAnimation( 0.0, new Duration( new TimeSpan( ANIMATION_TICKS ) ) );
					opacityAnimation.Completed += new EventHandler( opacityAnimation_Completed );
					lightbox.LightboxElement.BeginAnimation( UIElement.OpacityProperty, opacityAnimation );

					lightbox.LightboxElement.IsHitTestVisible = false;
				}
			}
		}


		#endregion Methods

	}
}
