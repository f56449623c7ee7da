/*
 * Reports screen DPI and scale from the application's main window. When an application dispatcher
 * exists, lookups run on its thread. The lookup first uses VisualTreeHelper.GetDpi on a loaded
 * main window, then the window's composition target transform, and finally assumes scale 1.
 * Failures fall back to 96 DPI or scale 1.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Rhino.Services
{
	/// <summary>
	/// Exported as IScreenDPIHelper; WpfTextMeasurer resolves it to scale font sizes.
	/// </summary>
	[DYMOExport(typeof(IScreenDPIHelper), true)]
	public class WpfScreenDpiHelper : IScreenDPIHelper
	{
		public float GetScreenDPI()
		{
            // Only the horizontal value is returned; for example, a scale of 1.5 gives 144.
            return (float)GetDpi().Item1;
		}

        public float GetScreenScale()
        {
            try
            {
                // Dispatcher.Invoke blocks until the lookup has run on the dispatcher's thread,
                // which is where the main window is read.
                var dispatcherDpiScale = 
                      Application.Current?.Dispatcher != null 
                    ? Application.Current.Dispatcher.Invoke(GetDpiScaleInternal) 
                    : GetDpiScaleInternal();
                return (float)dispatcherDpiScale.DpiScaleX;
            }
            catch (NullReferenceException)
            {
                // These three exception types yield scale 1; any other exception propagates.
                return 1f;
            }
            catch (InvalidOperationException)
            {
                return 1f;
            }
            catch (ArgumentNullException)
            {
                return 1f;
            }
        }

        private static (uint, uint) GetDpi()
        {
            try
            {
                var dispatcherDpiScale =                       
                      Application.Current?.Dispatcher != null 
                    ? Application.Current.Dispatcher.Invoke(GetDpiScaleInternal) 
                    : GetDpiScaleInternal();

                // PixelsPerInch is the scale times 96, truncated by the uint cast; for example,
                // 1.25 gives 120.
                return ((uint)dispatcherDpiScale.PixelsPerInchX, (uint)dispatcherDpiScale.PixelsPerInchY);
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
                return (96, 96);
            }
        }

        private static DpiScale GetDpiScaleInternal()
        {
            return GetDpiScale() ?? GetScaleFallback();
        }

        private static DpiScale? GetDpiScale()
        {
            var mainWindow = Application.Current?.MainWindow;
            // An unloaded or missing window returns null, which makes GetDpiScaleInternal use the
            // fallback.
            if (mainWindow == null || !mainWindow.IsLoaded)
            {
                //if main form not fully loaded then try internal implementation
                return null;
            }

            var dpi = VisualTreeHelper.GetDpi(mainWindow);

            return dpi;
        }

        private static DpiScale GetScaleFallback()
        {
            var mainWindow = Application.Current?.MainWindow;
            if (mainWindow == null)
            {
                //don't know who is calling us but scaling is not defined.
                // assume that everything is at the scale 1.
                return new DpiScale(1d, 1d);
            }

            // Handle Per Monitor v-1 DPI Awareness
            // https://msdn.microsoft.com/en-us/library/windows/desktop/mt761210(v=vs.85).aspx
            var source = PresentationSource.FromVisual(mainWindow);
            if (source?.CompositionTarget != null)
            {
                // https://blogs.msdn.microsoft.com/dwayneneed/2008/09/07/the-guaranteed-correct-way-to-get-the-dpi-of-the-monitor/
                var scaleX = source.CompositionTarget.TransformToDevice.M11;
                var scaleY= source.CompositionTarget.TransformToDevice.M22;
                return new DpiScale(scaleX, scaleY);
            }

            //if nothing else worked assume that label is on monitor with scaling 1.
            return new DpiScale(1d, 1d);
        }
    }
}
