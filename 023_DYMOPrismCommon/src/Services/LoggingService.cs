using System;
using System.Diagnostics;
using System.IO;
using DYMO.Prism.Common.Interfaces;
using Microsoft.Practices.Prism.Logging;

namespace DYMO.Prism.Common.Services
{
    /// <summary>
    /// Class for logging of exceptions, warnings and general messages.
    /// </summary>
    public class LoggingService : ILoggerFacade, IDYMOLogging
    {
        private string ProductName { set; get; }
        private string CompanyName { set; get; }
        private Guid ActivityId { set; get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="companyName">Company Name</param>
        /// <param name="productName">Product Name</param>
        public LoggingService(string companyName, string productName)
        {
            this.ProductName = productName;
            this.CompanyName = companyName;
            this.Initialize();
        }

        /// <summary>
        /// Initializes values.
        /// </summary>
        private void Initialize()
        {
            this.OpenLogs();
        }

        /// <summary>
        /// Logs to a trace source.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        /// <param name="category">Category of the information to be logged.</param>
        /// <param name="priority"> Log priority.</param>
        public void Log(string message, Category category, Priority priority)
        {
            try
            {
                switch (category)
                {
                    case Category.Exception: Trace.TraceError(message);
                        break;
                    case Category.Warn:
                        Trace.TraceWarning(message);
                        break;
                    case Category.Debug:

                    case Category.Info:
                        Trace.TraceInformation(message);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Logs an informational message to the trace source.
        /// </summary>
        /// <param name="message">Informational message to log.</param>
        public void Info(string message)
        {
            this.Log(message, Category.Info, Priority.None);
        }

        /// <summary>
        /// Logs a warning message to the trace source.
        /// </summary>
        /// <param name="message">Warning message to log.</param>
        public void Warning(string message)
        {
            this.Log(message, Category.Warn, Priority.None);
        }

        /// <summary>
        /// Logs an exception to the trace source.
        /// </summary>
        /// <param name="ex">Exception to log.</param>
        public void Exception(Exception ex)
        {
            this.Log(ex.ToString(), Category.Exception, Priority.None);
        }

        public void Debug(string message)
        {
            this.Log(message, Category.Debug, Priority.None);
        }
        /// <summary>
        /// Gets the name of the log file.
        /// </summary>
        public string LogFileName
        {
            get
            {
                string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string fullPath = string.Format(@"{0}\{1}\", this.CompanyName, this.ProductName);
                string fileName = string.Format("{0}.Log.xml", this.ProductName);

                string filePath = Path.Combine(appDataPath, fullPath);
                Directory.CreateDirectory(filePath);

                return Path.Combine(filePath, fileName);
            }
        }

        /// <summary>
        /// Closes all log files.
        /// </summary>
        public void CloseLogs()
        {
            Trace.Close();
        }

        /// <summary>
        /// Opens the log file.
        /// </summary>
        public void OpenLogs()
        {
            this.ActivityId = Guid.NewGuid();

            Trace.AutoFlush = true;

            string listenerName = string.Format("{0}.log", ProductName);
            TraceListener existingListener = Trace.Listeners[listenerName];
            if (existingListener != null)
            {
                existingListener.Close();
                Trace.Listeners.Remove(existingListener);
            }

            Trace.Listeners.Add(new XmlWriterTraceListener(this.LogFileName)
            {
                Name = listenerName,
                TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ProcessId | TraceOptions.ThreadId
            });

            Trace.CorrelationManager.ActivityId = this.ActivityId;

            Log("Log Module initialized", Category.Info, Priority.None);
        }
    }
}
