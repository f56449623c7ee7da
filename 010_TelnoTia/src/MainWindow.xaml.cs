using System;
using System.Windows;
using System.ComponentModel;
using Ionic.Zip;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.Collections.Generic;
using System.Management;
using System.Linq;
using dymo.rcl;

namespace TelnoTia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string INSTALL_LOG_NAME = "DYMOIDInstall.log";
        private const string APPLICATION_LOG_NAME = "DYMO ID.Log.xml";

        private string _appData;
        private string _zipLocation;
        private string _printerLogDir;

        public MainWindow()
        {
            InitializeComponent();
            OutputWriter outputWriter = new OutputWriter(txtOutput);
            Console.SetOut(outputWriter);
        }

        /// <summary>
        /// Gather Logs button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            GatherLogs();
        }

        /// <summary>
        /// Called by the background worker to handle zipping log files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            Console.WriteLine("Creating zip file");

            ZipFile zipFile = new ZipFile();

            Console.WriteLine("Zip file ready");

            _appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _appData = Path.Combine(_appData, "DYMO\\DYMO ID");
            _zipLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "TelnoTia.zip");
            
            AddInstallLog(zipFile);
            AddApplicationLog(zipFile);
            AddEventLogs(zipFile);
            AddPrinterLogs(zipFile);
            AddConfigFiles(zipFile);

            Console.WriteLine("Saving zip file");

            try
            {
                zipFile.Save(_zipLocation);
            }
            finally
            {
                if (!string.IsNullOrEmpty(_printerLogDir))
                {
                    Directory.Delete(_printerLogDir, true);
                    _printerLogDir = null;
                }
            }

            Console.WriteLine("Zip file saved");
        }

        /// <summary>
        /// Called by the background worker when it has completed processing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar.IsIndeterminate = false;
            if (e.Error != null)
            {
                Console.WriteLine("Log gathering failed: " + e.Error.Message);
                return;
            }
            txtComplete.Visibility = Visibility.Visible;
            txtSaveLoc.Visibility = Visibility.Visible;
            tBoxSaveLoc.Visibility = Visibility.Visible;
            tBoxSaveLoc.Text = _zipLocation;

            Console.WriteLine("Log gathering complete");
        }

        /// <summary>
        /// Starts the process of gathering the logs
        /// </summary>
        private void GatherLogs()
        {
            Console.WriteLine("Starting log gathering...");

            progressBar.IsIndeterminate = true;

            btnGo.IsEnabled = false;

            var bw = new BackgroundWorker();

            // what to do in the background thread
            bw.DoWork+= new DoWorkEventHandler(bw_DoWork);

            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Adds the install log to the zip file
        /// </summary>
        /// <param name="zipFile"></param>
        private void AddInstallLog(ZipFile zipFile)
        {
            Console.WriteLine("Adding install log to zip file");

            string installLogPath = Path.Combine(_appData, INSTALL_LOG_NAME);
            if (File.Exists(installLogPath))
            {
                Console.WriteLine("Install log found in app data:");
                Console.WriteLine(installLogPath);
                zipFile.AddFile(installLogPath, string.Empty);
                Console.WriteLine("Install log added to zip file");
            }
            else 
            {
                string installLogTempPath = Path.Combine(Path.GetTempPath(), INSTALL_LOG_NAME);
                if (File.Exists(installLogTempPath))
                {
                    Console.WriteLine("Install log found in temp folder:");
                    Console.WriteLine(installLogTempPath);
                    zipFile.AddFile(installLogTempPath, string.Empty);
                    Console.WriteLine("Install log added to zip file");
                }
            }
        }
        
        /// <summary>
        /// Adds the application log to the zip file
        /// </summary>
        /// <param name="zipFile"></param>
        private void AddApplicationLog(ZipFile zipFile)
        {
            Console.WriteLine("Adding application log to zip file");

            string applicationLogPath = Path.Combine(_appData, APPLICATION_LOG_NAME);
            if (File.Exists(applicationLogPath))
            {
                Console.WriteLine("Application log found:");
                Console.WriteLine(applicationLogPath);
                zipFile.AddFile(applicationLogPath, string.Empty);
                Console.WriteLine("Application log added");
            }
        }

        /// <summary>
        /// Gets the Event Viewer Logs
        /// </summary>
        /// <param name="zipFile"></param>
        private void AddEventLogs(ZipFile zipFile)
        {
            Console.WriteLine("Adding event logs to zip file");

            try
            {
                EventLog eventLog = new EventLog("Application", System.Environment.MachineName);

                EventLogSession eventLogSession = new EventLogSession();
                File.Delete("Application.evtx");
                File.Delete("System.evtx");
                eventLogSession.ExportLogAndMessages("Application", PathType.LogName, "*", "Application.evtx", false, CultureInfo.CurrentCulture);
                eventLogSession.ExportLogAndMessages("System", PathType.LogName, "*", "System.evtx", false, CultureInfo.CurrentCulture);

                zipFile.AddFile("Application.evtx", string.Empty);
                zipFile.AddFile("System.evtx", string.Empty);
            }
            catch
            {
                Console.WriteLine("Exception getting event logs");
            }

            Console.WriteLine("Event logs complete");
        }

        /// <summary>
        /// Gets a temp directory
        /// </summary>
        /// <returns>The temporary directory path</returns>
        private string GetTemporaryDirectory()
        {
            string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDir);
            return tempDir;
        }

        /// <summary>
        /// Adds the printer log files to the zip file
        /// </summary>
        /// <param name="zipFile"></param>
        private void AddPrinterLogs(ZipFile zipFile)
        {
            Console.WriteLine("Adding printer log files to zip file");

            ManagedXTLDeviceGateway gateway = new ManagedXTLDeviceGateway();

            try
            {
                // First find a printer
                string printerName = "DYMO XTL";
                string query = string.Format("SELECT * from Win32_Printer WHERE DriverName LIKE '%{0}%' AND WorkOffline = FALSE", printerName);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection moc = searcher.Get();
                string tempDir = string.Empty;
                if (moc.Count > 0) 
                {
                    // A printer has been found, create a temp directory to hold the logs
                    tempDir = GetTemporaryDirectory();
                    _printerLogDir = tempDir;
                }
                
                foreach (ManagementObject mo in moc)
                {
                    printerName = mo.GetPropertyValue("Name").ToString();
                    bool opened = false;
                    try
                    {
                        // connect to the printer
                        gateway.Open(printerName);
                        opened = true;
                        Console.WriteLine("Retrieving version information from " + printerName);
                        GetPrinterVersions(gateway, tempDir, printerName);

                        Console.WriteLine("Retrieving log files from " + printerName);
                        List<string> logFilePaths = gateway.GetLogFiles();
                        foreach (string logFilePath in logFilePaths) 
                        {
                            // Get the file name part of the path
                            string logFileName = logFilePath.Split('/').Last();
                            
                            // Create a full path in the temp directory that will include the printer name
                            string fullLogFilePath = Path.Combine(tempDir, printerName + "-" + logFileName);

                            // Get the file and save it with the path
                            gateway.GetFile(logFilePath, fullLogFilePath);
                        }
                    }
                    catch 
                    {
                        // failed to read from the printer
                        Console.WriteLine("Could not retreive information from the printer: " + printerName);
                    }
                    finally
                    {
                        if (opened)
                        {
                            gateway.Close();
                        }
                    }
                }

                if (!string.IsNullOrEmpty(tempDir))
                {
                    zipFile.AddDirectory(tempDir);
                }
            }
            catch 
            {
                Console.WriteLine("An error occured trying to retrieve the list of printers");
            }
            
            Console.WriteLine("Printer logs complete");
        }
        
        /// <summary>
        /// Writes the printer versions to a file in the temp directory
        /// </summary>
        /// <param name="gateway">The printer gateway</param>
        /// <param name="tempDir">The temporary directory</param>
        /// <param name="printerName">The name of the printer</param>
        private void GetPrinterVersions(ManagedXTLDeviceGateway gateway, string tempDir, string printerName)
        {
            string os, fw, apps, mw, overall;
            gateway.GetVersions(out os, out fw, out apps, out mw, out overall);

            string outputPath = Path.Combine(tempDir, printerName + "-versions.txt");
            using (StreamWriter outputFile = new StreamWriter(outputPath))
            {
                outputFile.WriteLine("Versions for " + printerName);
                outputFile.WriteLine("Overall: " + overall);
                outputFile.WriteLine("OS     : " + os);
                outputFile.WriteLine("FW     : " + fw);
                outputFile.WriteLine("APPS   : " + apps);
                outputFile.WriteLine("MW     : " + mw);
            }
        }
        
        /// <summary>
        /// Adds the user.config files to the zip file
        /// </summary>
        /// <param name="zipFile"></param>
        private void AddConfigFiles(ZipFile zipFile)
        {
            Console.WriteLine("Adding config files to zip file");

            // Get the Local app data folder one level up, so all versions are included
            DirectoryInfo appDataDir = new DirectoryInfo(Path.Combine(_appData, @"..\"));

            // Search for the user.config files in all subfolders
            FileInfo[] userConfigFilesinfo = appDataDir.Exists ? appDataDir.GetFiles("user.config", SearchOption.AllDirectories) : new FileInfo[0];

            foreach (FileInfo fileInfo in userConfigFilesinfo)
            {
                zipFile.AddFile(fileInfo.FullName);
            }

            Console.WriteLine("Config files added");
        }
    }
}
