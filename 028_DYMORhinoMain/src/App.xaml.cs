/*
 * Starts the program. It hooks a handler for uncaught dispatcher exceptions, applies the installer
 * settings, runs the bootstrapper on the program folder and creates the printer and SKU services.
 * It then builds the main window, opens a job file named on the command line and shows the window,
 * reporting any job-file error after the window is up. Last, a saved flag decides whether to run a
 * software update check or to refresh the update state in the main view model.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.Services;

namespace DYMO.Rhino.Main
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            base.OnStartup(e);
            InstallerSettingsSync.Apply();
            Bootstrapper.Run(AppDomain.CurrentDomain.BaseDirectory);

            ServiceLocator.Instance.CreateTypeFromInterface<IPrinterService>();
            ServiceLocator.Instance.CreateTypeFromInterface<ISKUService>().Ininitialize();

            MainWindow = new MainApplicationWindow();
            // OpenJobFile returns a message only when a first argument exists, and the error
            // dialog below uses that argument's file name as its caption.
            string message = Bootstrapper.OpenJobFile(e.Args, ServiceLocator.Instance.CreateTypeFromInterface<IJobFileService>());
            MainWindow.Show();
            if (message != null)
            {
                ServiceLocator.Instance.CreateTypeFromInterface<IRhinoUserInteractionService>()
                    .ShowErrorMessage(message, Path.GetFileName(e.Args[0]), MessageBoxButton.OK);
            }

            IApplicationSettings settings = ServiceLocator.Instance.CreateTypeFromInterface<IApplicationSettings>();
            if (settings.GetValue<bool>(SettingsKeys.UPDATE_INITIATED))
            {
                ServiceLocator.Instance.CreateTypeFromInterface<IUpdateService>().CheckForSoftwareUpdates(true);
            }
            else
            {
                ((MainApplicationWindow)MainWindow).ViewModel.RefreshSoftwareUpdate();
            }
        }

        /// <summary>An exception nothing caught is shown to the user, and the program goes on.</summary>
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ServiceLocator.Instance.CreateTypeFromInterface<IRhinoUserInteractionService>().ShowExceptionMessage(e.Exception);
            e.Handled = true;
        }
    }
}
