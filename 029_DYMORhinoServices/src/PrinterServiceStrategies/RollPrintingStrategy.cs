/*
 * Prints the current label, expanded through the data mapping, as a single LabelWriter print job.
 * It builds roll parameters from the options and adds each label to the job. Normally each label
 * is added once, with the copy count carried in the parameters. When collating more than one
 * label, each label is added once per copy at one copy each. The job is then sent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Services.Resources.LocalizationResources;

namespace DYMO.Rhino.Services.PrinterServiceStrategies
{
    [DYMOExport(typeof(IPrintingStrategy))]
    public class RollPrintingStrategy : BaseDymoPrintingStrategy
    {
        #region Public methods

        public override EPrintingStrategyMethod StrategyType => EPrintingStrategyMethod.Roll;

        public override void PrintLabels(IPrintingOptions printOptionsModel)
        {
            var currentLabel = LabelService.CurrentLabel.Clone();
            var printOptions = printOptionsModel;
            IDYMOPrinter idzPrinter = null;
            switch (PrinterService.CurrentPrinter)
            {
                // Any other printer type leaves idzPrinter null, and the job is still built with
                // it.
                case IRuntimePrinter<IConsumable, IDYMOLabelWriterPrinter> printer:
                    idzPrinter = printer.Printer;
                    break;
            }

            var currentDataMapping = DataMappingService.CurrentDataMapping;
            var idzEditor = EditorStateService.CurrentEditorState.EditorName;
            var printParams = CreatePrintParams(printOptions, idzEditor, currentLabel);
            var labels = GetLabelsToPrint(currentLabel, currentDataMapping, printOptions);
            var printJob = new PrintJob(idzPrinter);
            // Example with labels A and B and CopyCount 3. Collated, the job holds A, B, A, B, A,
            // B at one copy each; otherwise it holds A, B with 3 copies in the parameters. A
            // single label never takes the collated path.
            if (printOptions.IsLabelCollate && labels.Count > 1)
                PrepareCollatedLabels(labels, printOptions, printParams, printJob);
            else
                foreach (var label in labels)
                    printJob.Add(label, printParams);
            printJob.Print();
        }

        #endregion

        #region Helper methods

        private LabelWriterPrintParams CreatePrintParams(IPrintingOptions printOptions, string editorName,
            Label currentLabel)
        {
            var numCopies = printOptions.CopyCount;
            var printJobName = string.Format(MiscLoc.LabelWriterPrintJobName, editorName);
            var fileName = "";
            var flowDir = FlowDirection.LeftToRight;
            var rollSelection = RollSelection.LargestLabelWriter30252;
            PrintQuality printQuality;
            // In automatic mode, Graphics is chosen when the current label (not the merged labels)
            // has an image or barcode object; otherwise Text is used.
            if (printOptions.Print_Quality == EPrintQualityOption.HighQuality)
                printQuality = PrintQuality.Graphics;
            else if (printOptions.Print_Quality == EPrintQualityOption.HighSpeed)
                printQuality = PrintQuality.Text;
            else
                printQuality = currentLabel.LabelObjects.FirstOrDefault(o => o is ImageObject or BarcodeObject) != null
                    ? PrintQuality.Graphics
                    : PrintQuality.Text;

            const MediaType deltaMedia = MediaType.UseDefault;
            // Roll selection is fixed and the text set is null, whatever the options say.
            return new LabelWriterPrintParams(fileName, numCopies, null, printJobName, flowDir, rollSelection,
                printQuality, deltaMedia);
        }

        private static void PrepareCollatedLabels(List<Label> labels, IPrintingOptions pOption,
            LabelWriterPrintParams lwParams, PrintJob printJob)
        {
            var params2 = GetOneCopyPrintParam(lwParams);
            for (var index = 0; index < pOption.CopyCount; index++)
            {
                foreach (var label in labels)
                {
                    printJob.Add(label, params2);
                }
            }
        }

        /// <summary>
        /// Copies every field except two: it forces one copy and the default media type.
        /// </summary>
        private static LabelWriterPrintParams GetOneCopyPrintParam(LabelWriterPrintParams lwParams)
        {
            return new LabelWriterPrintParams(lwParams.FileName, 1, lwParams.TextSet, lwParams.JobDescription,
                lwParams.FlowDirection, lwParams.RollSelection, lwParams.PrintQuality, MediaType.UseDefault);
        }

        #endregion
    }
}
