/*
 * The program's start: applies the installer's settings, wires the services and plug-ins (Bootstrapper),
 * merges the editors' views, starts the printer and consumable services, opens the main window and,
 * after a software update, checks how the update went.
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
            foreach (Uri views in Bootstrapper.PlugInViews())
            {
                if (LoadComponent(views) is ResourceDictionary dictionary)
                {
                    Resources.MergedDictionaries.Add(dictionary);
                }
            }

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
