/*
 * Copies each label template embedded as a resource under the preloaded-templates prefix onto the
 * currently selected printer. Clicking start checks the printer, disables the button and passes
 * the printer to a background worker. The worker deserializes each resource, writes it to a temp
 * file and uploads it when the printer exposes a communication library, queuing progress updates
 * to the UI thread. When the worker finishes, it either shows the error and re-enables the button
 * or reveals the completion text.
 */
using System;
using System.Windows;
using System.Xml;
using System.IO;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using DYMO.Rhino.Common.Templates;
using System.Reflection;

using DYMO.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Printer.Communication.Base.Enums;

using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using System.ComponentModel;
using DYMO.Rhino.Common.Interfaces.Services;

namespace DYMO.Rhino.Main.Misc
{
    /// <summary>
    /// Interaction logic for TransferTemplatesWindow.xaml
    /// </summary>
    public partial class TransferTemplatesWindow : Window
    {
        public TransferTemplatesWindow()
        {
            InitializeComponent();
            btnStart.Click += new RoutedEventHandler(btnStart_Click);
        }

        void btnStart_Click(object sender, RoutedEventArgs e)
        {
            IGenericPrinter<IConsumable> currentPrinter = ServiceLocator.Current.GetInstance<IPrinterService>().CurrentPrinter;
            // A dummy or disconnected printer stops here before any work starts, so the button
            // stays enabled.
            if (currentPrinter.IsDummy || !currentPrinter.IsConnected)
            {
                MessageBox.Show("Please select a printer before tranferring templates");
                return;
            }
            // Keeps a second click from starting another worker; it is re-enabled only when the
            // worker fails.
            btnStart.IsEnabled = false;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            // The printer goes in as the worker argument, and bw_DoWork reads it back from
            // e.Argument.
            bw.RunWorkerAsync(currentPrinter);
        }

        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            IGenericPrinter<IConsumable> printer = e.Argument as IGenericPrinter<IConsumable>;

            var names = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            var preloadedTemplates = names.Cast<string>()
                .Where(s => s.StartsWith("DYMO.Rhino.Main.Resources.PreloadedTemplates"));
            // Count() and ElementAt(i) re-run the deferred Where query on each pass, so resources
            // are visited in manifest order.
            for (int i = 0; i < preloadedTemplates.Count(); i++)
            {
                using (Stream templateFile = Assembly.GetExecutingAssembly().
                     GetManifestResourceStream(preloadedTemplates.ElementAt(i)))
                {
                    // An exception here ends the loop and reaches bw_RunWorkerCompleted as
                    // e.Error.
                    TransferToPrinter(templateFile, printer);
                }

                // Progress bar properties can only be set on the UI thread, so the update is
                // queued through the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    progressBar.Maximum = preloadedTemplates.Count();
                    progressBar.Value = i + 1;
                }));
            }
        }

        void TransferToPrinter(Stream templateStream, IGenericPrinter<IConsumable> printer)
        {
            LabelTemplate template = XMLSerializationHelpers.Deserialize<LabelTemplate>(templateStream);

            ILabelType printerLabelType = ServiceLocator.Current.GetInstance<ILabelTypeService>().GetLabelTypeFromDisplayName(template.LabelType);
           
            // The name stored on the printer is the template GUID followed by the label type's
            // template extension.
            string outputFile = template.GUID.ToString() + printerLabelType.TemplateExtension;

            // GetTempFileName already creates an empty file and returns a full path, so Combine
            // yields that path unchanged.
            string tempFile = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());

            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                using (XmlWriter writer = XmlWriter.Create(tempFile, settings))
                {
                    // this is done to dump an XML fragment (e.g. without a single "root" element)
                    writer.WriteStartElement("LabelTemplate");
                    template.WriteXml(writer);
                    writer.WriteEndElement();
                    writer.Flush();
                }

                // Printers without a communication library receive nothing, but the temp file is
                // still deleted.
                if (printer is IXTLPrinterWithCommLib)
                {
                    (printer as IXTLPrinterWithCommLib).CommunicationLibrary.PutFile(EPrinterFileType.LabelTemplate, tempFile, outputFile);
                }
            }
            finally
            {
                // Runs even when serialization or upload throws, so no temp file is left behind.
                File.Delete(tempFile);
            }

        }

        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the completion text stays hidden and the button is re-enabled so the
            // transfer can be retried.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                btnStart.IsEnabled = true;
                return;
            }
            txtComplete.Visibility = Visibility.Visible;
        }
    }
}
