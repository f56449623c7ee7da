/*
 * Runs a hidden form as a tray application that watches the print spooler and starts DYMOID.exe
 * when a printer that passes the category check is attached or reports a finished print. The
 * constructor first applies the UI language from that program's config file, then builds the tray
 * icon with its Launch and Exit menu. OnLoad hides the form and starts the spooler monitor, whose
 * events lead to a printer sync followed by a launch. The tray menu can also start the program on
 * demand.
 */
namespace RhinoLauncher
{
    using System.Windows.Forms;
    using DYMO.Rhino.Common.HelperClasses;
    using DYMO.DLS.Runtime;
    using DYMO.Managed;
    using DYMO.Common;
    using DYMO.Common.PrinterSupport;
    using System.Drawing;
    using System;
    using Resources;

    public class TrayApp : System.Windows.Forms.Form
    {
        private NotifyIcon _trayIcon;
        private ContextMenu _trayMenu;
        private SpoolerMonitorGateway _spoolerMonitor;
        private SyncWithPrinter _syncPrinter;

        [STAThread]
        public static void Main()
        {
            Application.Run(new TrayApp());
        }

        /// <summary>
        /// Creates the SyncWithPrinter on first use and reuses that instance for every later
        /// spooler event.
        /// </summary>
        private SyncWithPrinter syncPrinter
        {
            get
            {
                if (_syncPrinter == null)
                {
                    _syncPrinter = new SyncWithPrinter();
                }
                return _syncPrinter;
            }
        }

        public TrayApp()
        {
            // Runs before any LauncherLoc text is read, so the menu and tooltip use the culture it
            // sets.
            SetLanguage();

            _trayMenu = new ContextMenu();
            _trayMenu.MenuItems.Add(LauncherLoc.Launch, OnLaunch);
            _trayMenu.MenuItems.Add(LauncherLoc.Exit, OnExit);
            _trayIcon = new NotifyIcon();
            _trayIcon.Text = LauncherLoc.Name;
            // The icon comes from a resource embedded in this assembly, not from a file on disk.
            using (System.IO.Stream myStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RhinoLauncher.Resources.RobotoIcon.ico"))
            {
                _trayIcon.Icon = new Icon(myStream);
            }
            _trayIcon.ContextMenu = _trayMenu;
            _trayIcon.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Hiding the form and removing it from the taskbar leaves the tray icon as the only
            // visible UI.
            Visible = false;
            this.ShowInTaskbar = false;

            // The monitor must exist before Dispose runs, because Dispose calls it without a null
            // check.
            _spoolerMonitor = (SpoolerMonitorGateway)(new DZPrinters() as Printers).CreateSpoolerMonitor();
            _spoolerMonitor.OnSpoolerStatusChanged += new SpoolerStatusChangedHandler(HandleSpoolerStatusChanged);
            _spoolerMonitor.Start();

            base.OnLoad(e);
        }

        private bool ValidatePrinter(InstalledPrinter printer)
        {
            return (new DZPrinters() as Printers).DoesPrinterMatchCategories(printer);
        }

        private void HandleSpoolerStatusChanged(object sender, SpoolerStatusEventArgs args)
        {
            // All other statuses are ignored. Both kept statuses sync and launch, but only an
            // attach also registers a monitor for that printer.
            if (EPrinterStatusChanged.STATUS_PRINTED.Equals(args.Status) || EPrinterStatusChanged.STATUS_ATTACHED.Equals(args.Status))
            {
                if (ValidatePrinter(args.Printer))
                {
                    switch (args.Status)
                    {
                        case EPrinterStatusChanged.STATUS_ATTACHED:
                            _spoolerMonitor_PrinterHandler(args.Printer.Name);
                            _spoolerMonitor.AddPrinterMonitor(args.Printer);
                            break;
                        case EPrinterStatusChanged.STATUS_PRINTED:
                            _spoolerMonitor_PrinterHandler(args.Printer.Name);
                            break;
                    }
                }
            }
        }

        private void _spoolerMonitor_PrinterHandler(string printerName)
        {
            syncPrinter.SycToPrinter(printerName, false);
            LaunchRoboto();
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _trayIcon.Dispose();
                _spoolerMonitor.Dispose();
            }

            base.Dispose(isDisposing);
        }

        private void OnExit(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void OnLaunch(object sender, EventArgs e)
        {
            LaunchRoboto();
        }

        private string GetProgramFilesx86()
        {
            // A 64-bit process (IntPtr.Size 8), or a 32-bit process on 64-bit Windows
            // (PROCESSOR_ARCHITEW6432 set), reads the x86 folder. A 32-bit process on 32-bit
            // Windows reads ProgramFiles.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        private void LaunchRoboto()
        {
            // Disposing the Process object releases only its handle; the started program keeps
            // running.
            using (System.Diagnostics.Process myProcess = new System.Diagnostics.Process())
            {
            string dymoidFullName = GetProgramFilesx86();
            // The result is the program-files folder joined with DYMO\DYMO ID\DYMOID.exe.
            dymoidFullName = System.IO.Path.Combine(dymoidFullName, "DYMO\\DYMO ID\\DYMOID.exe");
            myProcess.StartInfo.FileName = dymoidFullName;
            myProcess.Start();
            }
        }

        private void SetLanguage()
        {
            try
            {
                string settingPath = GetProgramFilesx86();
                settingPath = System.IO.Path.Combine(settingPath, @"DYMO\DYMO ID\DYMOID.exe.config");

                if (System.IO.File.Exists(settingPath))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(settingPath);

                    System.Xml.XmlNode node = doc.SelectSingleNode("/configuration/userSettings/DYMO.Rhino.Main.Properties.Settings/setting[@name=\"Language\"]");
                    // The setting's text is parsed as a numeric culture identifier. A missing
                    // node, non-numeric text or unknown identifier throws into the empty catch,
                    // which leaves the default UI culture in place.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(int.Parse(node.InnerText));
                }
            }
            catch { }
        }
    }
}
