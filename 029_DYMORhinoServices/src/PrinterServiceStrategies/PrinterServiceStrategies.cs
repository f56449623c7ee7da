/*
 * Builds and prints labels from data rows, and collects print statistics for the shared
 * printing-strategy contract. BaseDymoPrintingStrategy resolves its services lazily through the
 * service locator. Its Print returns when there is no current label, fills in statistics when the
 * caller supplied none, then hands off to the subclass's PrintLabels. Subclasses are expected to
 * call GetLabelsToPrint, which clones and fills the master label once per chosen data row, and
 * then SendAnalytics. DummyPrintingStrategy prints nothing; it only logs a warning and tells the
 * user that no printer was detected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Services.Resources.LocalizationResources;
using System.Data;
using DYMO.WPFCommon.DataSourceClasses;
using System.Windows;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.PopUp;
using DYMO.WPFCommon.HelperClasses;
using System.Windows.Media;
using DYMO.Printer.Communication.Base;
using System.ComponentModel;

namespace DYMO.Rhino.Services.PrinterServiceStrategies
{
    /// <summary>
    /// DYMO PrinterService printing strategy base abstract class
    /// </summary>
    public abstract class BaseDymoPrintingStrategy : IPrintingStrategy
    {
        #region ExportedPartsFromServiceLocator

        /// <summary>
        /// DYMO logger reference service
        /// </summary>
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();

        /// <summary>
        /// The user interaction service reference for showing user messages
        /// </summary>
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();

        /// <summary>
        ///  Label service reference for showing user messages.
        /// </summary>
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();

        /// <summary>
        ///  Printer service reference
        /// </summary>
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();

        /// <summary>
        /// DYMO Data service reference
        /// </summary>
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();

        /// <summary>
        /// DYMO Data Mapping Service reference
        /// </summary>
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();

        /// <summary>
        /// DYMO Editor State Service reference
        /// </summary>
        private readonly Lazy<IEditorStateService> _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();

        /// <summary>
        /// DYMO Editor label Type Service reference
        /// </summary>
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();

        /// <summary>
        /// DYMO Editor  Consumable/SKU Service reference
        /// </summary>
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        /// <summary>
        /// DYMO Settings service reference
        /// </summary>
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        #endregion

        #region Properties

        /// <summary>
        /// Each property resolves its service on first access through the Lazy field, so
        /// constructing a strategy does not touch the service locator.
        /// </summary>
        protected IDYMOLogging Logger
        {
            get { return _logger.Value; }
        }

        protected IRhinoUserInteractionService InteractionService
        {
            get { return _interactionService.Value; }
        }

        protected ILabelService LabelService
        {
            get { return _labelService.Value; }
        }

        protected IPrinterService PrinterService
        {
            get { return _printerService.Value; }
        }

        private IDataService DataService
        {
            get { return _dataService.Value; }
        }

        protected IDataMappingService DataMappingService
        {
            get { return _dataMappingService.Value; }
        }

        protected IEditorStateService EditorStateService
        {
            get { return _editorStateService.Value; }
        }

        protected ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }

        protected ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }

        private IApplicationSettings SettingsService
        {
            get { return _applicationSettings.Value; }
        }

        #endregion

        #region IPrintingStrategy

        /// <summary>
        /// Identifies how a concrete strategy prints; each subclass supplies its own value.
        /// </summary>
        public abstract EPrintingStrategyMethod StrategyType { get; } 
        #endregion

        /// <summary>
        /// Base Printing Strategy Constructor
        /// </summary>
        protected BaseDymoPrintingStrategy()
        {
        }

        public void Print(IPrintingOptions printOptions)
        {
            // This check must come before AddAnalytics, because AddAnalytics reads
            // CurrentLabel.Info.
            if (LabelService.CurrentLabel == null) { return; }

            // Statistics the caller has already supplied are kept; new ones are created only when
            // none exist.
            if (printOptions.PrintAnalytics == null)
            {
                AddAnalytics(printOptions, true);
            }

            PrintLabels(printOptions);
        }

        /// <summary>
        /// Carries out the actual print for a concrete strategy, once Print has confirmed a current
        /// label and ensured statistics are set.
        /// </summary>
        public abstract void PrintLabels(IPrintingOptions printOptionsModel); 

        /// <summary>
        /// The only caller passes batch as true, so PrintAction starts as Batch. Max throws on
        /// an empty PageNumberList, so the list must hold at least one entry even when the range is
        /// not Range. With pages [3, 7], NumberOfLabelsPrinted is 7. A new Guid is made on every
        /// call, so the user ID differs for each print.
        /// </summary>
        private void AddAnalytics(IPrintingOptions printOption, bool batch)
        {
            printOption.PrintAnalytics = new DYMOPrintAnalytics
            {
                UniqueUserID = System.Guid.NewGuid().ToString(),
                SendData = SettingsService.GetValue<bool>(SettingsKeys.DataCollectionAgreement),
                NumberOfLabelsPrinted = printOption.PageNumberList.Max(p => p),
                PaperName = LabelService.CurrentLabel.Info.Id,
                PrinterDriverName = PrinterService.CurrentPrinter.DriverName,
                PrintAction = batch ? EPrintAction.Batch : EPrintAction.Normal
            };
        }

        /// <summary>
        /// Get labels to print
        /// </summary>
        /// <param name="masterLabel"></param>
        /// <param name="mappings"></param>
        /// <param name="printOptions"></param>
        /// <returns></returns>
        public List<Label> GetLabelsToPrint(Label masterLabel, DataMappingListCollection mappings, IPrintingOptions printOptions)
        {
            List<Label> labels = new List<Label>();

            // Any other PrintRange value matches none of the branches and yields an empty list.
            if (printOptions.Print_Range == DYMO.Common.PrintRange.All)
            {
                // Produces one clone of the master per row, in table order.
                foreach (DataRow row in DataService.CurrentDataTable.Rows)
                {
                    labels.AddRange(CreateLabel(masterLabel, row, mappings));
                }
            }
            else if (printOptions.Print_Range == DYMO.Common.PrintRange.Current)
            {
                // Uses the row index cached in the options, not the data service's live position.
                // An index outside the table throws.
                labels.AddRange(CreateLabel(masterLabel, DataService.CurrentDataTable.Rows[printOptions.CachedDataServiceCurrentRowIndex], mappings));
            }
            else if (printOptions.Print_Range == DYMO.Common.PrintRange.Range)
            {
                // Entries are used as zero-based row indices. For example, [0, 2] prints rows 0
                // and 2, a repeated entry prints that row twice, and an entry past the table is skipped.
                foreach (var number in printOptions.PageNumberList.Where(n => n < DataService.CurrentDataTable.Rows.Count))
                {
                    labels.AddRange(CreateLabel(masterLabel, DataService.CurrentDataTable.Rows[number], mappings));
                }
            }
            return labels;
        }

        /// <summary>
        /// Create Label
        /// </summary>
        /// <param name="masterLabel"></param>
        /// <param name="row"></param>
        /// <param name="mappings"></param>
        /// <returns></returns>
        private List<Label> CreateLabel(Label masterLabel, DataRow row, DataMappingListCollection mappings)
        {
            // Cloning keeps the master label unchanged, so every row starts from the same
            // template.
            Label label = masterLabel.Clone();
            // The missing-linked-file popup is turned off, so mapping many rows cannot raise one
            // dialog per row.
            DataMappingHelper.MapData(label, row, mappings, showMissingLinkedFilepopup: false);

            Color background = Colors.White;
            // An alpha of 0 makes the white background fully transparent.
            background.A = 0;

            label.ResetAllLabelObjectColors(background, Colors.Black);
            // The label type returns a list, so one data row can add several labels to the result.
            return LabelTypeService.CurrentLabelType.AllLabels(label);
        }

        /// <summary>
        /// Requires PrintAnalytics to be set, which Print ensures, and labels to be non-empty,
        /// because First() throws on an empty list.
        /// </summary>
        protected void SendAnalytics(List<Label> labels, IPrintingOptions printingOptions)
        {
            if (!printingOptions.PrintAnalytics.SendData) { return; }

            // The action is only ever raised to Batch here and never lowered, so one label
            // keeps whatever action was set earlier.
            if (labels.Count > 1)
            {
                printingOptions.PrintAnalytics.PrintAction = EPrintAction.Batch;
            }

            // Object counts come from the first label only, on the basis that every label is
            // cloned from the same master.
            printingOptions.PrintAnalytics.NumberImageObjects =          labels.First().LabelObjects.Count(a => a is ImageObject);
            printingOptions.PrintAnalytics.NumberShapeObjects =          labels.First().LabelObjects.Count(a => a is ShapeObject);
            printingOptions.PrintAnalytics.NumberTextObjects =           labels.First().LabelObjects.Count(a => a is TextObject);
            new AnalyticsHelper().TrackPrintEvent(printingOptions.PrintAnalytics);
        }
    }

    /// <summary>
    /// Exported as a non-default IPrintingStrategy, so it is not the implementation resolved by
    /// default.
    /// </summary>
    [DYMOExport(typeof(IPrintingStrategy), isDefaultInterface: false)]
    public class DummyPrintingStrategy : IPrintingStrategy
    {
        /// <summary>
        /// DYMO logger reference service
        /// </summary>
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();

        /// <summary>
        /// The user interaction service reference for showing user messages
        /// </summary>
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();

        private IDYMOLogging Logger { get { return _logger.Value; } }

        private IRhinoUserInteractionService InteractionService { get { return _interactionService.Value; } }

        #region IPrintingStrategy

        /// <summary>
        /// Reports the Dummy method: the printer service picks it when the current printer matches
        /// no other strategy.
        /// </summary>
        public EPrintingStrategyMethod StrategyType { get { return EPrintingStrategyMethod.Dummy; } }
        #endregion

        public DummyPrintingStrategy()
        {
        }

        #region IPrintingStrategy methods

        /// <summary>
        /// The print options are ignored. Each call logs a warning and shows a modal error with an
        /// OK button, using the localized no-printer text.
        /// </summary>
        public void Print(IPrintingOptions printOptions)
        {
            Logger.Warning("PrinterService attempted to print to a Dummy Printer");
            InteractionService.ShowErrorMessage(
                MiscLoc.NoPrinterDetectedBody, 
                MiscLoc.PrintingError, 
                MessageBoxButton.OK);
        }
        #endregion
    }
}
