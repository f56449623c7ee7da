/*
 * Prints tape labels on a Rhino printer. PrintLabels clones the current label, expands it through
 * the data mapping, reports analytics, and turns the cut and collate options into a list of
 * PrintJob objects. Before printing, it sets the printer's cutter to the requested mode: it waits
 * for earlier queue jobs, then retries while the printer reports busy. The applied mode is kept in
 * _lastIsCutRequired, so a repeat print with the same option skips that step. The waits run under
 * a 10-minute overall limit and a 2-minute retry limit, and a cancellation reaches callers as
 * TimeoutException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printers.SupportedPrinters;
using DYMO.Rhino.Services.HelpService;
using DYMO.Rhino.Services.Resources.LocalizationResources;
using CommunicationTapeCutMode = DYMO.Printer.Communication.Base.Enums.TapeCutMode;

namespace DYMO.Rhino.Services.PrinterServiceStrategies
{
    [DYMOExport(typeof(IPrintingStrategy))]
    public class RhinoPrintingStrategy : BaseDymoPrintingStrategy
    {
        #region Local variables

        /// <summary>
        /// Null until a SetCutterMode call succeeds, so the first print always sends the cutter
        /// command; it is written only after the library call returns without error.
        /// </summary>
        private bool? _lastIsCutRequired;

        #endregion

        #region Public methods

        public override EPrintingStrategyMethod StrategyType => EPrintingStrategyMethod.Rhino;

        public override void PrintLabels(IPrintingOptions printOptionsModel)
        {
            var currentLabel = LabelService.CurrentLabel.Clone();
            var printOptions = printOptionsModel;
            var currentDataMapping = DataMappingService.CurrentDataMapping;
            var idzEditor = EditorStateService.CurrentEditorState.EditorName;
            var labels = GetLabelsToPrint(currentLabel, currentDataMapping, printOptions);
            SendAnalytics(labels, printOptions);
            // The cast throws InvalidCastException when the current printer is not a tape printer
            // runtime.
            var printer = ((IRuntimePrinter<IConsumable, IDYMOTapePrinter>)PrinterService.CurrentPrinter)
                .Printer;
            // ToList runs the lazy job enumerators now, so every job and its parameters, including
            // the cassette color read from the current consumable, exist before the cutter mode is
            // changed.
            var printJobs = EnumeratePrintJobs(printer, labels, printOptions, idzEditor).ToList();

            try
            {
                // If SetCutterMode returns false because the printer disconnected or reported a
                // non-busy error, nothing is printed and no exception is raised.
                if (_lastIsCutRequired == printOptions.IsLabelCutRequired ||
                    SetCutterMode(printOptions.IsLabelCutRequired, printer, CancellationToken.None))
                    PrintMultiPrintJobs(printJobs);
            }
            catch (OperationCanceledException ex)
            {
                // No user token is passed, so cancellation can only come from the 10-minute or
                // 2-minute limits in SetCutterMode; it is reported as a timeout.
                throw new TimeoutException(ex.Message, ex);
            }
        }

        private bool SetCutterMode(bool isLabelCutRequired, IDYMOPrinter printer, CancellationToken userCancellationToken)
        {
            // Printers that are not a BaseRhinoPrinter, or that have no communication library,
            // skip the cutter command and count as success. _lastIsCutRequired stays unchanged, so
            // the check runs again on the next print.
            if (PrinterService.CurrentPrinter is not BaseRhinoPrinter { CommunicationLibrary: { } library }) return true;

            // Total timeout: 10 minutes
            using var totalCts = new CancellationTokenSource(TimeSpan.FromMinutes(10));
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(userCancellationToken, totalCts.Token);
            var cancellationToken = linkedCts.Token;
            
            // Blocks the calling thread until earlier jobs for this printer leave the queue and
            // the extra pause ends, or until the 10-minute limit cancels the wait.
            Task.Run(() => WaitForPreviousJobs(printer.Name, cancellationToken), cancellationToken).Wait(cancellationToken);

            // Timeout for busy retries: 2 minutes
            using var retryCts = new CancellationTokenSource(TimeSpan.FromMinutes(2));
            // The 2-minute retry limit starts only after the queue wait, and the 10-minute token
            // is not linked into it.
            using var retryLinkedCts = CancellationTokenSource.CreateLinkedTokenSource(userCancellationToken, retryCts.Token);
            var retryToken = retryLinkedCts.Token;

            bool shouldRetry;
            do
            {
                // Retries follow each other with no delay. The loop ends on success, on
                // disconnect, on a non-busy printer error, or on this throw. Exceptions other than
                // PrinterExceptionWithErrorCode propagate.
                retryToken.ThrowIfCancellationRequested();

                // Return false if the printer is disconnected (normal disconnect flow).
                if (!printer.IsConnected) return false;

                try
                {
                    // True selects TapeCut and false selects LabelBlackMark.
                    library.SetCutterMode(isLabelCutRequired ? CommunicationTapeCutMode.TapeCut : CommunicationTapeCutMode.LabelBlackMark);
                    _lastIsCutRequired = isLabelCutRequired;
                    shouldRetry = false;
                }
                catch (PrinterExceptionWithErrorCode ex) when (ex.ErrorCode == 1460)
                {
                    // Printer is busy, retry.
                    shouldRetry = true;
                }
                catch (PrinterExceptionWithErrorCode)
                {
                    // Any other printer error - return false without retry
                    return false;
                }
                
            } while (shouldRetry);

            return true;
        }

        private static async Task WaitForPreviousJobs(string printerName, CancellationToken cancellationToken)
        {
            await PrintQueueMonitor.WaitTillPreviousJobsFinished(printerName, cancellationToken);
            // A fixed 2-second pause after the queue drains, cancellable by the same token.
            await Task.Delay(TimeSpan.FromSeconds(2), cancellationToken);
        }
        
        private static void PrintMultiPrintJobs(IEnumerable<PrintJob> printJobs)
        {
            // Jobs print one after another in list order, so an exception from one job stops the
            // rest.
            foreach (var job in printJobs) job.Print();
        }

        #endregion

        #region Non public methods

        /// <summary>
        /// The parameters always carry LabelBlackMark, top alignment, an empty file name and no
        /// text set; the requested cut behavior reaches the printer only through SetCutterMode.
        /// </summary>
        private TapePrintParams CreatePrintParams(string editorName, int copyCount)
        {
            var printJobName = string.Format(MiscLoc.LabelWriterPrintJobName, editorName);
            var fileName = "";
            const FlowDirection flowDir = FlowDirection.LeftToRight;
            const TapeCutMode cutterMode = TapeCutMode.LabelBlackMark;
            const TapeAlignment tapeAlignment = TapeAlignment.Top;
            // Throws InvalidCastException if the current SKU is not an IDZConsumable.
            var cassetteColor = ToCassetteColor(((IDZConsumable)ConsumableService.CurrentSKU).LabelColors);
            return new TapePrintParams(fileName, copyCount, null, printJobName, flowDir, tapeAlignment, cutterMode,
                cassetteColor);
        }

        /// <summary>
        /// Example with labels A and B and CopyCount 2. No cut and no collate gives one job holding
        /// A, B, with 2 copies set in its parameters. No cut with collate gives one job A, B, A, B.
        /// Cut without collate gives separate jobs A, A, B, B. Cut with collate gives separate jobs
        /// A, B, A, B.
        /// </summary>
        private IEnumerable<PrintJob> EnumeratePrintJobs(IDYMOPrinter printer, List<Label> labels,
            IPrintingOptions pOption, string editorName)
        {
            if (!pOption.IsLabelCutRequired && !pOption.IsLabelCollate)
                return EnumerateCutOnce(printer, labels, pOption, editorName);
            if (!pOption.IsLabelCutRequired && pOption.IsLabelCollate)
                return EnumerateCollateCutOnce(printer, labels, pOption, editorName);
            return pOption.IsLabelCutRequired && !pOption.IsLabelCollate
                ? EnumerateCutEach(printer, labels, pOption, editorName)
                : EnumerateCollateCutEach(printer, labels, pOption, editorName);
        }

        private IEnumerable<PrintJob> EnumerateCollateCutEach(IDYMOPrinter printer, IList<Label> labels,
            IPrintingOptions pOption, string editorName)
        {
            var tempPrintParams = CreatePrintParams(editorName, 1);
            var params2 = GetOneCopyPrintParam(tempPrintParams);
            // CopyCount 0 yields no jobs, and a negative count throws ArgumentOutOfRangeException.
            return Enumerable.Range(1, pOption.CopyCount)
                .SelectMany(index => labels.Select(label => GetPrintJobFromLabel(label, printer, params2)));
        }

        private IEnumerable<PrintJob> EnumerateCutEach(IDYMOPrinter printer, IEnumerable<Label> labels,
            IPrintingOptions pOption, string editorName)
        {
            var tempPrintParams = CreatePrintParams(editorName, 1);
            var params2 = GetOneCopyPrintParam(tempPrintParams);
            return labels.SelectMany(label =>
                Enumerable.Range(1, pOption.CopyCount)
                    .Select(index => GetPrintJobFromLabel(label, printer, params2)));
        }

        /// <summary>
        /// An iterator method, so its body runs only when the result is enumerated; it always
        /// yields exactly one job.
        /// </summary>
        private IEnumerable<PrintJob> EnumerateCollateCutOnce(IDYMOPrinter printer, IEnumerable<Label> labels,
            IPrintingOptions pOption, string editorName)
        {
            var tempPrintParams = CreatePrintParams(editorName, 1);
            var params2 = GetOneCopyPrintParam(tempPrintParams);
            var printJob = new PrintJob(printer);
            foreach (var label in Enumerable.Range(1, pOption.CopyCount).SelectMany(x => labels))
                printJob.Add(label, params2);

            yield return printJob;
        }

        private IEnumerable<PrintJob> EnumerateCutOnce(IDYMOPrinter printer, IEnumerable<Label> labels,
            IPrintingOptions pOption, string editorName)
        {
            // Here the copy count goes into the parameters instead of labels being added more than
            // once.
            var tapePrintParams = CreatePrintParams(editorName, pOption.CopyCount);
            var printParams = GetOneCopyPrintParam(tapePrintParams);
            var printJob = new PrintJob(printer);
            foreach (var label in labels)
                printJob.Add(label, printParams);

            yield return printJob;
        }

        private static PrintJob GetPrintJobFromLabel(Label label, IDYMOPrinter printer, LabelPrintParams tapePrintParams)
        {
            var printJob = new PrintJob(printer);
            printJob.Add(label, tapePrintParams);
            return printJob;
        }

        /// <summary>
        /// Every field, Copies included, is taken from the input, so the copy count given to
        /// CreatePrintParams passes through unchanged.
        /// </summary>
        private static TapePrintParams GetOneCopyPrintParam(TapePrintParams tapeParams)
        {
            return new TapePrintParams(tapeParams.FileName, tapeParams.Copies,
                tapeParams.TextSet, tapeParams.JobDescription, tapeParams.FlowDirection,
                tapeParams.TapeAlignment, tapeParams.TapeCutMode, tapeParams.TapeCasetteColor);
        }

        /// <summary>
        /// BlackOnYellow, BlackOnWhite and any value not listed map to White.
        /// </summary>
        private static TapeCasetteColor ToCassetteColor(ELabelColors color)
        {
            return color switch
            {
                ELabelColors.AutoMaticID => TapeCasetteColor.Blue,
                ELabelColors.BlueOnWhite or ELabelColors.BlueOnYellow => TapeCasetteColor.WasabiGreen,
                ELabelColors.BlackOnBlue or ELabelColors.BlueOnClear
                    or ELabelColors.BlackOnRed or ELabelColors.RedOnWhite => TapeCasetteColor
                        .Red,
                ELabelColors.BlackOnYellow or ELabelColors.BlackOnWhite => TapeCasetteColor.White,
                _ => TapeCasetteColor.White
            };
        }

        #endregion
    }
}
