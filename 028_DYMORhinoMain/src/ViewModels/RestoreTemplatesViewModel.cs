/*
 * Dialog content that copies the label templates embedded in this assembly onto the current
 * printer on a background task, reporting progress through bindable properties. TransferCommand
 * starts the task. TransferTemplates picks the resource names, sets TemplateCount and sends each
 * template through TransferToPrinter, stopping at the first failure or when cancellation is
 * requested. A continuation then clears IsTransferring and sets IsTransferComplete, and also sets
 * HasError if the task faulted. ActionCommand cancels and waits for a running transfer before
 * closing the active window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels
{
    public class RestoreTemplatesViewModel : BaseViewModel, IDialogContent
    {
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private IPrinterService PrinterService { get { return _printerService.Value; } }

        private CancellationTokenSource _cancellationToken;
        private Task _transferTask;
        /// <summary>
        /// Starts at int.MaxValue until TransferTemplates sets the real count.
        /// </summary>
        private int _templateCount = int.MaxValue;

        private int _numTemplatesTransferred;
        private bool _isTransferring;
        private bool _isTransferComplete;
        private bool _hasError;

        public RestoreTemplatesViewModel()
        {
        }

        public int TemplateCount
        {
            get { return _templateCount; }
            set { _templateCount = value; OnPropertyChanged(); OnPropertyChanged("TransferStatusText"); }
        }

        public int NumTemplatesTransferred
        {
            get { return _numTemplatesTransferred; }
            set { _numTemplatesTransferred = value; OnPropertyChanged(); OnPropertyChanged("TransferStatusText"); }
        }

        public bool IsTransferring
        {
            get { return _isTransferring; }
            set { _isTransferring = value; OnPropertyChanged(); }
        }

        public bool IsTransferComplete
        {
            get { return _isTransferComplete; }
            set { _isTransferComplete = value; OnPropertyChanged(); }
        }

        public bool HasError
        {
            get { return _hasError; }
            set { _hasError = value; OnPropertyChanged(); }
        }

        public string TransferStatusText
        {
            // Shows the one-based index of the template in progress: after 2 of 5 templates have
            // been sent, the format receives 3 and 5.
            get { return string.Format(MainWindowLoc.TransferStatus, NumTemplatesTransferred + 1, TemplateCount); }
        }

        private DelegateCommand _transferCommand;
        public ICommand TransferCommand => _transferCommand ?? (_transferCommand = new DelegateCommand(OnTransferTemplates));

        private DelegateCommand _actionCommand;
        public ICommand ActionCommand => _actionCommand ?? (_actionCommand = new DelegateCommand(OnAction));

        private async void OnAction()
        {
            if (IsTransferring)
            {
                // stop the transfer
                _cancellationToken.Cancel();
                // Waits for the worker to see the cancellation flag, which it checks before each
                // template, so the window closes only after the current template finishes.
                await _transferTask;
            }
            
            // Closes whichever window is active; First throws if no window is active.
            Application.Current.Windows.Cast<Window>().First(p => p.IsActive).Close();
        }

        private async void OnTransferTemplates()
        {
            _cancellationToken = new CancellationTokenSource();
            _transferTask = Task.Factory.StartNew(() => TransferTemplates(), _cancellationToken.Token);
            // ContinueWith with no options runs whether the task finished, faulted or was
            // cancelled, so the flags are reset in every case.
            await _transferTask.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    HasError = true;
                IsTransferring = false;
                IsTransferComplete = true;
            });
        }

        private void TransferTemplates()
        {
            IsTransferring = true;
            var printer = PrinterService.CurrentPrinter;

            var resourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(s => s.StartsWith("DYMO.Rhino.Main.Resources.PreloadedTemplates")).ToList();

            // When the driver name contains "300", only resources whose names contain one of the
            // three template markers are kept.
            if (printer.DriverName.Contains("300"))
            {
                resourceNames = resourceNames.Where(p => p.Contains("PPTemplate") || p.Contains("ATTemplate") || p.Contains("MMTemplate")).ToList();
            }

            TemplateCount = resourceNames.Count();

            using (new ScopeUSLocale())
            {
                // A failed transfer sets HasError and ends the loop early; NumTemplatesTransferred
                // counts only successful transfers.
                for (int i = 0; i < TemplateCount; ++i)
                {
                    if (_cancellationToken.IsCancellationRequested)
                        return;

                    if (!TransferToPrinter(resourceNames.ElementAt(i), printer))
                    {
                        HasError = true;
                        return;
                    }
                    else
                    {
                        NumTemplatesTransferred++;
                    }
                }
            }
        }

        private bool TransferToPrinter(string resourceName, IGenericPrinter<IConsumable> printer)
        {
            bool success = true;

            LabelTemplate template;
            using (var templateStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                // The embedded template is deserialised here and then rewritten below into a
                // temporary file.
                template = XMLSerializationHelpers.Deserialize<LabelTemplate>(templateStream);
            }

            var filename = GetFilenameFromResourceName(resourceName);

            var tempFilename = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());

            // The file holds a LabelTemplate root element with no XML declaration.
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (var writer = XmlWriter.Create(tempFilename, settings))
            {
                writer.WriteStartElement("LabelTemplate");
                template.WriteXml(writer);
                writer.WriteEndElement();
                writer.Flush();
            }

            var printerComm = printer as IXTLPrinterWithCommLib;
            try
            {
                // Printers without the communication library interface are skipped and count as
                // success. An empty or null PutFile result counts as failure, and the temporary
                // file is deleted even if PutFile throws.
                if (printerComm != null && string.IsNullOrEmpty(printerComm.CommunicationLibrary.PutFile(Printer.Communication.Base.Enums.EPrinterFileType.Template, tempFilename, filename)))
                    success = false;
            }
            finally
            {
                File.Delete(tempFilename);
            }

            return success;
        }

        private string GetFilenameFromResourceName(string resourceName)
        {
            // Keeps the last two dot-separated parts, so a name such as A.B.Label.xml becomes
            // Label.xml.
            var filename = resourceName.Split('.');
            return filename[filename.Length - 2] + '.' + filename.Last();
        }

        public string ActionName
        {
            get { return null; }
        }

        public bool CanExecute()
        {
            return true;
        }

        public string CancelName
        {
            get { return null; }
        }

        public string LearnMoreLink
        {
            get { return null; }
        }

        public string Title => MainWindowLoc.RestoreTemplates;
    }
}
