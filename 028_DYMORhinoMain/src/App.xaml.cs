/*
 * The program's start: applies the installer's settings, wires the services and plug-ins (Bootstrapper),
 * starts the printer and consumable services, opens the main window and, after a software update,
 * checks how the update went. Each editor merges its own views when it is initialized.
 */
using System;
using System.Windows;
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
            base.OnStartup(e);
            InstallerSettingsSync.Apply();
            Bootstrapper.Run(AppDomain.CurrentDomain.BaseDirectory);

            ServiceLocator.Instance.CreateTypeFromInterface<IPrinterService>();
            ServiceLocator.Instance.CreateTypeFromInterface<ISKUService>().Ininitialize();

            MainWindow = new MainApplicationWindow();
            MainWindow.Show();

            IApplicationSettings settings = ServiceLocator.Instance.CreateTypeFromInterface<IApplicationSettings>();
            if (settings.GetValue<bool>(SettingsKeys.UPDATE_INITIATED))
            {
                ServiceLocator.Instance.CreateTypeFromInterface<IUpdateService>().CheckForSoftwareUpdates(true);
            }
        }
    }
}
