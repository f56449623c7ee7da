/*
 * Prints the current label to XTL-class label makers through a queue of PrintJobCache entries, and
 * resumes printing after interrupts. PrintLabels clones the label, builds print params, enqueues a
 * cache entry and calls StartPrinting. StartPrinting attaches the interrupt handler and runs
 * PrintPages on a BackgroundWorker, which hands the real work to the UI dispatcher. Print-status
 * events remove finished, canceled or failed jobs from the queue head. Interrupt events open a
 * dialog whose answer may call ResumePrinting, which rebuilds the head job and starts it again.
 * The queue, InPrintErrorState and the interrupt subscription ticket are shared by all of these
 * paths, so their order matters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Xps;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printing;
using LocalizationResources = DYMO.Rhino.Services.Resources.LocalizationResources;
using DYMO.Common;
using TapeCutMode = DYMO.DLS.Runtime.TapeCutMode;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Services.PrinterServiceStrategies
{
    /// <summary>
    /// Exported under IPrintingStrategy. The queue head is treated as the job that is printing or
    /// paused, and every removal below takes from that head.
    /// </summary>
    [DYMOExport(typeof(IPrintingStrategy))]
    public class XTLPrintingStrategy : BaseDymoPrintingStrategy, ISupportsPrintJobCache
    {
        #region Variables
        /// <summary>
        /// Ticket for the current interrupt subscription. Null means no listener is attached, which
        /// HandlePrintStatusChangedEvent uses to decide how to treat a print error.
        /// </summary>
        private object _printingInterruptEventTicket;
        /// <summary>
        /// Subscribed once, in the constructor, so status changes drive queue cleanup for the
        /// lifetime of this strategy.
        /// </summary>
        private object _printStatusChangedEventTicket;

        /// <summary>
        /// Created lazily by PrintInterruptVM and reused across interrupts, so later interrupts can
        /// update LabelToResumeFrom while the dialog from an earlier one is open.
        /// </summary>
        private PrintInterruptViewModel _printInterruptVm;
        #endregion Variables

        #region Constructor

        /// <summary>
        /// The constructor reads EventAggregator at once, so this Lazy is resolved when the object
        /// is constructed.
        /// </summary>
        private readonly System.Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        public XTLPrintingStrategy()
            : base()
        {
            // The 5 is only an initial capacity; the queue grows if more jobs are enqueued.
            PrintJobCacheQueue = new Queue<PrintJobCache>(5);

            // Both events are fetched once and kept, so later subscribe, unsubscribe and publish
            // calls all use the same event instances.
            PrintingInterruptEvent = EventAggregator.GetEvent<PrintingInterruptEvent>();
            PrintStatusChangedEvent = EventAggregator.GetEvent<PrintStatusChangedEvent>();

            _printStatusChangedEventTicket = PrintStatusChangedEvent.Subscribe(this.HandlePrintStatusChangedEvent);
        }
        #endregion Constructor

        #region Properties

        public override EPrintingStrategyMethod StrategyType
        {
            get { return EPrintingStrategyMethod.XTL; }
        }

        /// <summary>
        /// The shared instance of the event service that is used to
        /// interact with the different events
        /// </summary>
        private IDYMOEventService EventAggregator
        { get { return _eventAggregator.Value; } }

        #region Event Based Members
        /// <summary>
        /// Storing of event from the event service
        /// </summary>
        private PrintingInterruptEvent PrintingInterruptEvent { get; }

        /// <summary>
        /// Access to the print status changed event
        /// </summary>
        private PrintStatusChangedEvent PrintStatusChangedEvent { get; }
        #endregion Event Based Members

        /// <summary>
        /// Returns the cached view model, creating it on the first read.
        /// </summary>
        protected PrintInterruptViewModel PrintInterruptVM
        {
            get { return _printInterruptVm ?? (_printInterruptVm = new PrintInterruptViewModel()); }
        }

        /// <summary>
        /// True while an interrupt dialog is pending. It makes only the first interrupt open a
        /// dialog and stops the status handler from dequeuing on Error or Finished while the user
        /// decides.
        /// </summary>
        public bool InPrintErrorState { get; set; }

        /// <summary>
        /// These properties cast the current printer with "as", so each yields null (or false) when
        /// the printer does not implement the interface.
        /// </summary>
        private IXTLPrinter XTLPrinter
        {
            get { return PrinterService.CurrentPrinter as IXTLPrinter; }
        }

        private ISheetPrinter SheetPrinter
        {
            get
            {
                return PrinterService.CurrentPrinter as ISheetPrinter;
            }
        }

        private IPrinterCommunication CommEnabledPrinter
        {
            get
            {
                return PrinterService.CurrentPrinter as IPrinterCommunication;
            }
        }

        private bool IsCommEnabledPrinter
        {
            get
            {
                return (PrinterService.CurrentPrinter as IPrinterCommunication) != null;
            }
        }

        /// <summary>
        /// The head entry is the job in progress; a failed or finished job is removed with Dequeue.
        /// </summary>
        public Queue<PrintJobCache> PrintJobCacheQueue { get; private set; }
        #endregion Properties

        /// <summary>
        /// Returns true only when the printer is comm-enabled, a cassette is inserted, the queue is
        /// non-empty and the head job's label type and printer accept that cassette; otherwise it
        /// returns false.
        /// </summary>
        public bool CheckPrintJobCassetteCompatibility()
        {
            var compatibleCassette = false;
            if (IsCommEnabledPrinter)
            {
                var currentCartridge = CommEnabledPrinter.CommunicationLibrary.InsertedCassette;

                // FirstOrDefault guards the empty queue; with no queued job the result stays
                // false.
                if (PrintJobCacheQueue.FirstOrDefault() != null && currentCartridge != null)
                {
                    var labelType = PrintJobCacheQueue.First().LabelType;

                    IGenericPrinter<IConsumable> printer = null;
                    var driverName = "";
                    var isSkuCompatible = false;
                    // Signals when the dispatcher work is done, so the values it writes are ready
                    // before they are read below.
                    AutoResetEvent reset = new AutoResetEvent(false);

                    // The printer lookup is queued on the UI dispatcher, and the calling thread
                    // blocks on reset until it has run.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        try
                        {
                            var printerName = PrintJobCacheQueue.First().Printer.Name;
                            printer = PrinterService.GetPrinterByName(printerName);

                            if (printer != null) {
                                driverName = printer.DriverName;
                                isSkuCompatible = printer.CompatibleConsumables.IsSKUCompatible(currentCartridge.SKU);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // A failed lookup is logged and leaves printer null, which makes the
                            // final check return false.
                            Logger.Warning("Exception Compatibility Check: " + ex.Message);
                        }
                        finally
                        {
                            // Set in finally so WaitOne returns even when the lookup throws.
                            reset.Set();
                        }
                    }), null);

                    reset.WaitOne();
                    reset.Dispose();

                    // All must hold: a shared layout value, a SKU the printer accepts, a cassette
                    // label ID that is not excluded and a driver name that is not excluded. If any
                    // one fails, for example an excluded label ID, the cassette is reported
                    // incompatible.
                    if (printer != null && labelType != null && labelType.LabelLayout.ValueInCommon(currentCartridge.LabelLayoutType) && 
                            isSkuCompatible && !labelType.ExcludedSKUs.Contains(currentCartridge.LabelID) && !labelType.ExcludedPrinters.Contains(driverName))
                    {
                        compatibleCassette = true;
                    }
                }
            }

            return compatibleCassette;
        }

        #region DoPrint()
        /// <summary>
        /// Builds a job from the current editor, label, mapping and consumable state, queues it and
        /// starts it. It then publishes LabelPrintedEvent for the current printer.
        /// </summary>
        public override void PrintLabels(IPrintingOptions printOptionsModel)
        {
            // Stale entries are dropped from the head only; the loop stops at the first entry that
            // is not stale.
            while (PrintJobCacheQueue.Count > 0 && PrintJobCacheQueue.First().IsStale)
            {
                // Get Rid of Stale Print Jobs
                Logger.Info("Printing: Removing Stale Print Job, DEQUEUE");
                PrintJobCacheQueue.Dequeue();
            }

            // CLONE LABEL !!!
            Label currentLabel = LabelService.CurrentLabel.Clone();

            // Print to XTL Printer
            IPrintingOptions printOptions = printOptionsModel;

            IDYMOPrinter printer = null;
            // printer stays null unless the current printer is a runtime printer that wraps a
            // device printer.
            if (PrinterService.CurrentPrinter is IRuntimePrinter<IConsumable, IDYMODZPrinter> dzPrinter)
            {
                printer = dzPrinter.Printer;
            }

            DataMappingListCollection mapping = DataMappingService.CurrentDataMapping;
            var isSymmetricLabel = EditorStateService.CurrentEditorState.SymmetricLabel;
            var editorName = EditorStateService.CurrentEditorState.EditorName;
            var currentLabelType = LabelTypeService.CurrentLabelType;
            var dzsku = ConsumableService.RelatedDZSKU;

            // Corrects the custom paper name on the cloned label before the labels to print are
            // derived from it.
            AdjustPaperInfo(currentLabel);

            var printParams = CreatePrintParams(printOptions, isSymmetricLabel, editorName);

            var labels = GetLabelsToPrint(currentLabel, mapping, printOptions);

            var currentPrintJobCache = new PrintJobCache(printer, labels, printOptions, printParams, currentLabelType, dzsku,
                                                         printer.IsAutoCutSupported);

            // Without auto-cut, a job that must cut is flattened into one entry per printed label,
            // each printed with a single copy so the job can pause for a cut between labels.
            // Example: labels A and B, 3 copies, not collated, become A,A,A,B,B,B with CopyCount
            // 1.
            if (!currentPrintJobCache.IsAutoCutSupported && currentPrintJobCache.PrintOptions.IsLabelCutRequired)
            {
                var preparedLabelsForResumePrint = PrepareLabelsForResumePrint(currentPrintJobCache);
                currentPrintJobCache.PrintParams = GetOneCopyPrintParam(currentPrintJobCache.PrintParams);
                currentPrintJobCache.PrintOptions.CopyCount = 1;

                currentPrintJobCache.Labels = preparedLabelsForResumePrint;
            }

            // Save off Printer, labels, print param, copies, db name, cut mode etc.
            Logger.Info("Printing:  Initializing, ENQUEUE");
            // The new job is appended at the tail; the status and interrupt handlers act on
            // whatever job is at the head.
            PrintJobCacheQueue.Enqueue(currentPrintJobCache);

            // SHARED LABEL CHANGES.  Each printer maintains a list of labels that are queued to print.
            // You can not reuse the same PrintJob object to print to multiple printers, it will paint
            // the rendered pages only onto the first printer.
            var printJob = new PrintJob(printer);

            // StartPrinting clones the cache for the worker, so the entry queued above is the one
            // later read back by the status handlers and ResumePrinting.
            StartPrinting(currentPrintJobCache, printJob);

            // Let the paired/broadcasting printer know the label was printed for counting purposes.  Does nothing when printer isn't paired or broadcasting
            ((LabelPrintedEvent)EventAggregator.GetEvent<LabelPrintedEvent>()).Publish(PrinterService.CurrentPrinter);
        }
        #endregion DoPrint()

        /// <summary>
        /// Called by both PrintLabels and ResumePrinting. Dropping the previous ticket before
        /// subscribing keeps one interrupt handler attached across repeated starts.
        /// </summary>
        private void StartPrinting(PrintJobCache printJobCache, PrintJob printJob)
        {
            PrintingInterruptEvent.Unsubscribe(_printingInterruptEventTicket);
            _printingInterruptEventTicket = PrintingInterruptEvent.Subscribe(this.HandlePrintingInterrupt);

            // Ensure cutter status is set correctly
            foreach (var statusItem in CommEnabledPrinter.CommunicationLibrary.GetPrinterStatus())
            {
                // A cutter that is not closed gets one cut before printing; the loop stops at the
                // first such status item.
                if (statusItem.StatusItem == EPrintStatusItem.Cutter && (ECutterStatus)statusItem.EnumValue == ECutterStatus.NotClosed)
                {
                    CommEnabledPrinter.CommunicationLibrary.CutLabel();
                    break;
                }
            }
            // The worker handler, PrintPages, only queues work on the dispatcher and then returns,
            // so the worker finishes almost at once.
            var worker = new BackgroundWorker();

            worker.DoWork += this.PrintPages;

            // The worker gets a clone of the cache rather than the queued instance, paired with
            // the PrintJob built for that printer.
            object[] args = new object[] { printJobCache.Clone() as PrintJobCache, printJob };
            worker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Applies only to die-cut labels on custom paper. The label ID is matched against SKUs by
        /// LabelID first and then by DisplayName, and a match supplies its internal paper name.
        /// </summary>
        private void AdjustPaperInfo(Label currentLabel)
        {
            if (currentLabel is DieCutLabel && (((DieCutLabelInfo)currentLabel.Info).IsCustomPaper))
            {
                var paperName = currentLabel.Info.Id;
                var item = this.ConsumableService.AvailableSKUs.FirstOrDefault(i => i.LabelID.Equals(paperName)) ??
                           this.ConsumableService.AvailableSKUs.FirstOrDefault(i => i.DisplayName.Equals(paperName));
                if (item != null)
                {
                    paperName = item.InternalPaperInfo.Name;
                }

                var labelInfo = (DieCutLabelInfo) currentLabel.Info;
                var originalInfo = labelInfo.CustomPaperInfo;
                // CustomPaperInfo is replaced only when the name changes. Size, printable area,
                // origin, offset and the driver-defined flag are carried over unchanged.
                if (originalInfo.Name != paperName)
                {
                    labelInfo.CustomPaperInfo =
                        new DieCutPaperInfo(paperName, originalInfo.Size, originalInfo.PrintableSize, originalInfo.PrintableOrigin, originalInfo.Offset,
                                            originalInfo.IsDriverDefined);
                }
            }
        }


        /// <summary>
        /// Creates a new print params based on the current print options of the printOptions passed in.  Also sets other
        /// Options of the new print params.  The following options are these other options: Print Job Description
        /// and Tape Cut Mode.
        /// </summary>
        /// <param name="printOptions"></param>
        /// <param name="isSymmetricLabel"></param>
        /// <param name="editorName"></param>
        /// <returns></returns>
        private static DZPrintParams CreatePrintParams(IPrintingOptions printOptions, bool isSymmetricLabel, string editorName)
        {
            // Copies and mirroring come from the options. File name, text records, flow direction,
            // tape alignment and cassette color are fixed values.
            var copyCount = printOptions.CopyCount;
            IEnumerable<ITextRecord> parameters = null;
            var jobDescription = string.Format(LocalizationResources.MiscLoc.PrintJobName, editorName);
            var flowDirection = System.Windows.FlowDirection.LeftToRight;
            var tapeAlignment = TapeAlignment.Left;
            var tapeCutMode = TapeCutMode.CutAtPrintEnd;
            // Cutting at print end is the default and is switched off only when the options do not
            // require a label cut.
            if (!printOptions.IsLabelCutRequired)
            {
                tapeCutMode = TapeCutMode.NoCutAtPrintEnd;
            }
            var tapeCassetteColor = TapeCasetteColor.Generic;
            bool contentMirrored = printOptions.IsContentMirrored;

            // isSymmetricLabel fills the slot that GetOneCopyPrintParam later reads back as
            // IsLeaderMatchTrailer.
            var printParams = new DZPrintParams("", copyCount, parameters, jobDescription, flowDirection, tapeAlignment, tapeCutMode, tapeCassetteColor,
                                             isSymmetricLabel, contentMirrored);

            return printParams;
        }

        /// <summary>
        /// Runs on the worker thread but does its work inside a dispatcher BeginInvoke. Any
        /// exception other than XpsWriterException raised there is not caught here.
        /// </summary>
        private void PrintPages(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            var printJobCache = args[0] as PrintJobCache;
            var printJob = args[1] as PrintJob;

            var pageNumberList = printJobCache.PrintOptions.PageNumberList;

            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    // This is the same condition PrintLabels uses to flatten the job: no auto-cut
                    // but a cut required.
                    var pauseBetweenPages = !printJobCache.IsAutoCutSupported && printJobCache.PrintOptions.IsLabelCutRequired;

                    // An exception can happen during print job determination
                    if (printJobCache.PrintOptions.IsLabelCollate)
                    {
                        PrepareCollatedLabels(printJobCache, printJob, pauseBetweenPages);
                    }
                    else
                    {
                        PrepareLabels(printJobCache, printJob, pauseBetweenPages);
                    }

                    // In pause mode the first label was already sent by Label.Print, so the
                    // PrintJob is not printed. The remaining labels follow through pause-to-cut
                    // interrupts and ResumePrinting.
                    if (!pauseBetweenPages)
                    {
                        printJob.Print();
                    }
                }
                catch (XpsWriterException xewEx)
                {
                    // Need to catch this exception or it will shut the down instance of Connect, but is not fatal
                    // There is a know windows issue if the print job is cancelled from the Windows Print Queue.
                    // This will cause Connect to shut down unless it is caught
                    Logger.Warning("PrinterService:PrintPages(): XpsWriterException:" + ExceptionUtils.GetExceptionTraceInfo(xewEx));
                    // On an XPS writer failure the head job is dropped and the error state is
                    // cleared, so later prints and interrupts start fresh.
                    if (PrintJobCacheQueue.Count > 0)
                    {
                        Logger.Info("PrinterService:PrintPages(): Exception Dequeue");
                        PrintJobCacheQueue.Dequeue();
                    }

                    InPrintErrorState = false;
                }
            }), null);
        }

        /// <summary>
        /// In pause mode only the first label goes out, with one copy. Otherwise every label is
        /// added to the PrintJob with the job's own params, which carry the requested copy count.
        /// </summary>
        private static void PrepareLabels(PrintJobCache printJobCache, PrintJob printJob, bool pauseBetweenPages)
        {
            // It Print in SEGMENT !!!

            // Print should be called for each label in the label queue
            
            // The only special case on XTL is when PrintLabel is false. (Auto cut or not)
            // In this case we have to print the label one by one, 
            // setting the record/set # to print and call print only for the one we want.

            if (pauseBetweenPages)
            {
                var currentParams = GetOneCopyPrintParam(printJobCache.PrintParams);
                printJobCache.Labels.First().Print(printJobCache.Printer, currentParams);
            }
            else
            {
                int index = 0;
                foreach (Label labelToPrint in printJobCache.Labels)
                {
                    printJob.Add(labelToPrint, printJobCache.PrintParams);
                    index++;
                }
            }
        }

        /// <summary>
        /// Collated copies are made by repeating the whole label list, each pass with one-copy
        /// params. Example: labels A,B with 3 copies give A,B,A,B,A,B. Pause mode prints only the
        /// first label.
        /// </summary>
        private static void PrepareCollatedLabels(PrintJobCache printJobCache, PrintJob printJob, bool pauseBetweenPages)
        {
            var currentParams = GetOneCopyPrintParam(printJobCache.PrintParams);
            if (pauseBetweenPages)
            {
                printJobCache.Labels.First().Print(printJobCache.Printer, currentParams);
            }
            else
            {
                for (int i = 0; i < printJobCache.PrintOptions.CopyCount; i++)
                {
                    var index = 0;
                    foreach (Label labelToPrint in printJobCache.Labels)
                    {
                        printJob.Add(labelToPrint, currentParams);
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns new params equal to the given ones except that the copy count is 1; the input is
        /// not changed.
        /// </summary>
        private static DZPrintParams GetOneCopyPrintParam(DZPrintParams printParams)
        {
            return new DZPrintParams(printParams.FileName, 1, printParams.TextSet, printParams.JobDescription,
                                   printParams.FlowDirection, printParams.TapeAlignment, printParams.TapeCutMode, printParams.TapeCasetteColor,
                                   printParams.IsLeaderMatchTrailer, printParams.IsContentMirrored);
        }

        #region ResumePrinting()
        /// <summary>
        /// Resumes printing the printer object that is stored in the printer cache queue.
        /// </summary>
        private void ResumePrinting(int pageNumber)
        {
            // Declared outside the try so that finally can publish LabelPrintedEvent whenever the
            // printer was resolved.
            IGenericPrinter<IConsumable> printer = null;
            try
            {
                Logger.Info("Resume Printing: Begin, DEQUEUE");
                // On an empty queue Dequeue throws InvalidOperationException, which the catch
                // below turns into the resume-error message.
                var printJobCache = PrintJobCacheQueue.Dequeue();

                var preppedLabels = PrepareLabelsForResumePrint(printJobCache);
                // Check to make sure enough Label are available to resume from the interrupt
                // Continues removes labels while processing through the loop if the conditions are met
                while (preppedLabels.Count < pageNumber || printJobCache.IsStale)
                {
                    Logger.Warning("ResumePrinting: Error Condition Encountered, DEQUEUE");
                    printJobCache = PrintJobCacheQueue.Dequeue();

                    preppedLabels = PrepareLabelsForResumePrint(printJobCache);
                }

                // The labels are already flattened per copy, so each is printed once.
                printJobCache.PrintParams = GetOneCopyPrintParam(printJobCache.PrintParams);
                printJobCache.PrintOptions.CopyCount = 1;

                printJobCache.Labels = preppedLabels;
                // pageNumber is 1-based, so the first pageNumber-1 labels, which were already
                // printed, are removed. Example: page 2 on [A,B,C] leaves [B,C].
                if (pageNumber > 1)
                {
                    printJobCache.Labels.RemoveRange(0, pageNumber - 1);
                }

                // The printer is looked up again by name. If it is no longer a runtime printer,
                // the cache's device printer becomes null.
                printer = this.PrinterService.GetPrinterByName(printJobCache.Printer.Name);
                var runtimePrinter = printer as IRuntimePrinter<IConsumable, IDYMODZPrinter>;
                if (runtimePrinter != null)
                {
                    printJobCache.Printer = (IDYMOPrinter) runtimePrinter.Printer;
                }
                else
                {
                    printJobCache.Printer = null;
                }

                var printJob = new PrintJob(printJobCache.Printer);

                // If the lookup returned null, reading IsConnected throws, and the catch shows the
                // same error message.
                if (printer.IsConnected)
                {
                    Logger.Info("ResumePrinting: Initializing, ENQUEUE");
                    // A clone becomes the new head entry, while the instance passed to
                    // StartPrinting is cloned once more for the worker.
                    PrintJobCacheQueue.Enqueue(printJobCache.Clone() as PrintJobCache);

                    StartPrinting(printJobCache, printJob);
                }
                else
                {
                    throw new PrinterCommunicationException("Label maker is no longer connected");
                }
            }
            catch
            {
                // Every failure in resuming, including the disconnect thrown above, ends in this
                // single error dialog. The queue is left as the failing step left it.
                this.InteractionService.ShowErrorMessage(LocalizationResources.MiscLoc.ResumePrintingErrorBody, LocalizationResources.MiscLoc.PrintingError, MessageBoxButton.OK);
            }
            finally
            {
                if (printer != null)
                {
                    ((LabelPrintedEvent)EventAggregator.GetEvent<LabelPrintedEvent>()).Publish(printer);
                }
            }
        }

        /// <summary>
        /// Expands copies into separate entries: collated repeats the whole list, and uncollated
        /// repeats each label in place. When there is one copy or the job is stale, it returns the
        /// cache's own Labels list, so RemoveRange in ResumePrinting then changes that list.
        /// </summary>
        private static List<Label> PrepareLabelsForResumePrint(PrintJobCache printJobCache)
        {
            // We only need this if we are not cutting after each label printed.
            var currentLabels = new List<Label>();
            var copyCount = printJobCache.PrintOptions.CopyCount;
            if (copyCount > 1 && !printJobCache.IsStale) // If the Printer is not stale
            {
                if (printJobCache.PrintOptions.IsLabelCollate)
                {
                    for (var i = 0; i < copyCount; i++)
                    {
                        foreach (var label in printJobCache.Labels)
                        {
                            currentLabels.Add(label);
                        }
                    }
                }
                else
                {
                    foreach (var label in printJobCache.Labels)
                    {
                        for (var j = 0; j < copyCount; j++)
                        {
                            currentLabels.Add(label);
                        }
                    }
                }
            }
            else
            {
                currentLabels = printJobCache.Labels;
            }

            return currentLabels;
        }
        #endregion ResumePrinting()

        #region Event Handlers
        /// <summary>
        /// Runs for every interrupt published while subscribed, including the pause-to-cut
        /// interrupt published by HandlePrintStatusChangedEvent.
        /// </summary>
        private void HandlePrintingInterrupt(PrintInterruptEventArgs errors)
        {
            Logger.Warning("HandlePrintingInterrupt: " + errors.PrintIssue + " on page " + errors.PageNumberToResume);

            // Only the first interrupt sets the flag and opens the dialog. Later ones arriving
            // before it closes only move the resume page shown in the same view model.
            if (!this.InPrintErrorState) // Only one thread handles the interrupts, the rest set the data 
            {
                this.InPrintErrorState = true;
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    PrintInterruptVM.PrintIssue = errors.PrintIssue;
                    PrintInterruptVM.LabelToResumeFrom = errors.PageNumberToResume;

                    var result = this.InteractionService.ShowDialogWindow(PrintInterruptVM, false);

                    // pauseToCut is true only for ContinuousTapeFeedCompleted, which is the issue
                    // published when a manual-cut job finishes a label.
                    if (ProcessInterruptResult(result, PrintInterruptVM.InterruptsPrinting, PrintInterruptVM.NeedsFormFeed,
                                               errors.PrintIssue == EPrintInterruptIssue.ContinuousTapeFeedCompleted))
                    {
                        ResumePrinting(PrintInterruptVM.LabelToResumeFrom);
                    }

                    // Reset after the dialog and any resume have run, so the next interrupt opens
                    // a new dialog.
                    PrintInterruptVM.LabelToResumeFrom = 0;
                    this.InPrintErrorState = false;
                }), null);
            }
            else
            {
                if (this.PrintInterruptVM.LabelToResumeFrom != errors.PageNumberToResume)
                {
                    this.PrintInterruptVM.LabelToResumeFrom = errors.PageNumberToResume;
                }
            }
        }

        /// <summary>
        /// Returns true to resume in two cases: after confirming an interrupt that stops printing,
        /// or after confirming a pause-to-cut. On cancel it detaches the handler, feeds and cuts if
        /// needed, and drops the head job. A null dialog result matches no branch and returns
        /// false.
        /// </summary>
        private bool ProcessInterruptResult(bool? result, bool interruptsPrinting, bool needsFormFeed, bool pauseToCut)
        {
            var resumePrinting = false;
            try
            {

                // Equals(true) on a bool? is false when the result is null.
                if (result.Equals(true) && interruptsPrinting)
                {
                    PrintingInterruptEvent.Unsubscribe(_printingInterruptEventTicket);
                    _printingInterruptEventTicket = null;

                    resumePrinting = true;
                    if (needsFormFeed && this.IsCommEnabledPrinter)
                    {
                        // Feed comes first so the printed label clears the cutter before the cut.
                        this.CommEnabledPrinter.CommunicationLibrary.FeedForward();
                        this.CommEnabledPrinter.CommunicationLibrary.CutLabel();
                    }
                }
                else if(result.Equals(true) && !PrintInterruptVM.InterruptsPrinting)
                {
                    if (pauseToCut)
                    {
                        resumePrinting = true;
                    }
                }
                else if (result.Equals(false))
                {
                    PrintingInterruptEvent.Unsubscribe(_printingInterruptEventTicket);
                    _printingInterruptEventTicket = null;

                    // First Feed, then Cut the print job
                    if (this.PrintInterruptVM.NeedsFormFeed && this.IsCommEnabledPrinter)
                    {
                        this.CommEnabledPrinter.CommunicationLibrary.FeedForward();
                        this.CommEnabledPrinter.CommunicationLibrary.CutLabel();
                    }

                    Logger.Info("HandlePrintingInterrupt: Printing Resume Cancel, DEQUEUE");
                    if (PrintJobCacheQueue.Count > 0)
                    {
                        PrintJobCacheQueue.Dequeue();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors from feeding, cutting or queue work are logged. resumePrinting keeps
                // whatever value it held when the exception occurred.
                Logger.Warning("HandlePrintingInterrupt: Exception occured while trying to resume printing");
                Logger.Exception(ex);
            }

            return resumePrinting;
        }

        /// <summary>
        /// Handles every status change, on whatever thread the event service delivers it.
        /// </summary>
        private void HandlePrintStatusChangedEvent(EPrintStatus status)
        {
            if (status == EPrintStatus.Printing)
            {
                // Don't really need, but can be useful if we have issues.
                Logger.Info("HandlePrintStatusChangedEvent: Printing Started");
            }
            else if (status == EPrintStatus.Error)
            {
                // A print error with no interrupt listener drops the head job, unless a dialog is
                // already pending for it.
                if (_printingInterruptEventTicket == null)
                {
                    Logger.Warning("HandlePrintStatusChangedEvent: Print Error encountered with no listener present.");
                    if (PrintJobCacheQueue.Any() && !InPrintErrorState)
                    {
                        Logger.Warning("HandlePrintStatusChangedEvent: Cleaning cache after Print error with no listener, DEQUEUE");
                        PrintJobCacheQueue.Dequeue();
                    }
                }
                else
                {
                    Logger.Info("HandlePrintStatusChangedEvent: Print Error Encountered with listener present");
                }
            }
            else if (status == EPrintStatus.Finished && !InPrintErrorState)
            {
                if (PrintJobCacheQueue.Count > 0)
                {
                    // A manual-cut job with more than one label left publishes a pause-to-cut
                    // interrupt that resumes at page 2. Example: [A,A,B] prints A and pauses; the
                    // resume leaves [A,B], then [B]. When the last label finishes, Count is 1 and
                    // the job is dequeued.
                    if(PrintJobCacheQueue.First().Labels.Count > 1 &&
                        !PrintJobCacheQueue.First().IsAutoCutSupported &&
                        PrintJobCacheQueue.First().PrintOptions.IsLabelCutRequired)
                    {
                        Logger.Info("HandlePrintStatusChangedEvent: Printing Finished, Pause to Cut");
                        var pauseToCut = new PrintInterruptEventArgs(EPrintInterruptIssue.ContinuousTapeFeedCompleted, 2);
                        PrintingInterruptEvent.Publish(pauseToCut);
                    }
                    else
                    {
                        Logger.Info("HandlePrintStatusChangedEvent: Printing Finished, DEQUEUE");
                        // The finished job leaves the queue, and the interrupt handler is detached
                        // until the next StartPrinting.
                        PrintJobCacheQueue.Dequeue();

                        PrintingInterruptEvent.Unsubscribe(_printingInterruptEventTicket);
                        _printingInterruptEventTicket = null;
                    }
                }
                else if (_printingInterruptEventTicket != null)
                {
                    // If we're getting Printing Finished Event with an empty queue, seems we have already canceled somewhere.
                    Logger.Info("HandlePrintStatusChangedEvent: Printing Finished, Eventing Clean up");
                    PrintingInterruptEvent.Unsubscribe(_printingInterruptEventTicket);
                    _printingInterruptEventTicket = null;
                }
            }
            else if (status == EPrintStatus.Canceled)
            {
                Logger.Info("HandlePrintStatusChangedEvent: Printing Canceled, DEQUEUE");
                if (PrintJobCacheQueue.Count > 0)
                {
                    PrintJobCacheQueue.Dequeue();
                }

                PrintingInterruptEvent.Unsubscribe(_printingInterruptEventTicket);
                _printingInterruptEventTicket = null;
            }
        }
        #endregion Event Handlers
    }
}
