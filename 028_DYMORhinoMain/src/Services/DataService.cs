/*
 * Keeps the table of label data that the editor works on, along with the current row and the rows
 * that validation found invalid, and reports each change to the rest of the program through
 * events. Most operations (replace, recall, transpose, new default table) go through the
 * CurrentDataTable setter, which moves the row event handlers to the new table, resets the current
 * row, publishes a reset, validates and publishes the current row. Edits made in place (columns,
 * rows, paste) publish DataTableChangedEvent themselves, and most of them validate again. The
 * invalid-row list drives the error navigation members. Import and export dialogs, CSV writing,
 * clipboard paste and the zipping of log files also live here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.ViewModels;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Main.Services
{
    [DYMOServiceExport(typeof(IDataService))]
    public class DataService : IDataService
    {
        /// <summary>
        /// Used as the base name when the label type gives no column name; NewColumnName adds a
        /// number to it, giving "Column1", "Column2" and so on.
        /// </summary>
        private const string DEFAULT_COLUMN_NAME = "Column";

        /// <summary>
        /// Each service is resolved through the locator only on first use of its property below.
        /// </summary>
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();
        private readonly Lazy<IDataValidationService> _dataValidationService = ServiceLocator.Instance.CreateServiceFromInterface<IDataValidationService>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        private readonly Lazy<IApplicationSettings> _settings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();

        private DataTable _currentDataTable;
        /// <summary>
        /// Index into CurrentDataTable.Rows; CurrentRow returns null when it is out of range, for
        /// example on a table with no rows.
        /// </summary>
        private int _currentRowIndex;
        /// <summary>
        /// -1 when no row is under the mouse; the setter stores any value without checking it.
        /// </summary>
        private int _currentMouseOverRowIndex = -1;
        private string _currentDropType;
        /// <summary>
        /// Depth of nested BeginBulkChange/EndBulkChange calls; while it is above zero, cell edits
        /// publish no row-changed event.
        /// </summary>
        private int _bulkChangeCount;
        /// <summary>
        /// Holds the row objects themselves, not their indexes, so InvalidRowIndexes looks up each
        /// row's index again and drops rows no longer in the table.
        /// </summary>
        private List<DataRow> _listOfInvalidRows = new List<DataRow>();
        /// <summary>
        /// True only while ReplaceDataTable runs, so a validation result is shown only for such
        /// replacements and only once.
        /// </summary>
        private bool _showValidationResult;

        public DataService()
        {
            EventAggregator.GetEvent<LabelChangedEvent>().Subscribe(HandleLabelChanged);
            // The table is kept for a new editor and validated again for its label type.
            EventAggregator.GetEvent<LabelEditorChangedEvent>().Subscribe(e => RunDataTableValidation());
            // ShowValidationResult ignores results that arrive while _showValidationResult is
            // false.
            EventAggregator.GetEvent<DataValidatedEvent>().Subscribe(ShowValidationResult);
        }

        private IDYMOEventService EventAggregator => _eventAggregator.Value;
        private ILabelTypeService LabelTypeService => _labelTypeService.Value;
        private IDataMappingService DataMappingService => _dataMappingService.Value;
        private IDataValidationService DataValidationService => _dataValidationService.Value;
        private IJobFileService JobFileService => _jobFileService.Value;
        private IApplicationSettings Settings => _settings.Value;
        private IDYMOLogging Logger => _logger.Value;
        private IRhinoUserInteractionService InteractionService => _interactionService.Value;

        #region Table and rows

        public DataTable CurrentDataTable
        {
            get => _currentDataTable;
            set
            {
                // The old table is unhooked so that later edits to it no longer drive this
                // service's events or bulk-change count.
                if (_currentDataTable != null)
                {
                    _currentDataTable.ColumnChanged -= HandleCellChanged;
                    _currentDataTable.RowChanging -= HandleRowChanging;
                    _currentDataTable.RowChanged -= HandleRowChanged;
                }

                _currentDataTable = value;
                if (_currentDataTable != null)
                {
                    _currentDataTable.ColumnChanged += HandleCellChanged;
                    _currentDataTable.RowChanging += HandleRowChanging;
                    _currentDataTable.RowChanged += HandleRowChanged;
                }

                // The index is reset to 0 even when the new table is empty or null; CurrentRow
                // then returns null.
                _currentRowIndex = 0;
                // Order: subscribers first see the reset, then validation publishes the invalid
                // rows and error index, and last the new current row is published.
                PublishTableChanged(DataTableDifferences.IsReset);
                RunDataTableValidation();
                EventAggregator.GetEvent<DataTableRowChangedEvent>().Publish(CurrentRow);
            }
        }

        /// <summary>
        /// The table with the data file it is linked to; the undo service keeps and restores these.
        /// </summary>
        public DataAggregator CurrentDataAggregator
        {
            // The table is copied, so a snapshot kept by the caller does not change when the
            // current table is edited later; the link source is read even when there is no table.
            get => new DataAggregator(CurrentDataTable == null ? null : CurrentDataTable.Copy(), JobFileService.LinkSource);
            set
            {
                JobFileService.LinkSource = value?.LinkSource;
                // The stored table is copied again before use, so the snapshot survives later
                // edits; a null aggregator clears both the link and the table.
                CurrentDataTable = value?.DataTable?.Copy();
            }
        }

        public DataTable OldDataTable { get; set; }

        /// <summary>
        /// A label made while there is no table yet gets the label type's default table.
        /// </summary>
        private void HandleLabelChanged(DYMO.DLS.Runtime.Label label)
        {
            if (CurrentDataTable == null)
            {
                CurrentDataTable = CreateDefaultDataTable();
            }
        }

        public DataTable CreateDefaultDataTable()
        {
            var labelType = LabelTypeService.CurrentLabelType;
            // At least one column: a missing label type, or a default of 0 or less, gives one
            // column.
            int columns = Math.Max(1, labelType?.DefaultNumberOfColumns ?? 1);
            string name = string.IsNullOrEmpty(labelType?.DefaultColumnName) ? DEFAULT_COLUMN_NAME : labelType.DefaultColumnName;

            var table = new DataTable();
            for (int i = 0; i < columns; i++)
            {
                table.Columns.Add(NewColumnName(table, name), typeof(string));
            }

            // One empty row is added so that the new table has a current row.
            table.Rows.Add(table.NewRow());
            return table;
        }

        /// <summary>
        /// Numbering starts at the column count plus one and climbs past names already taken: with
        /// "Column1" and "Column2" it gives "Column3"; in a one-column table holding only "Column2"
        /// it tries 2, finds it taken, and gives "Column3".
        /// </summary>
        private static string NewColumnName(DataTable table, string baseName)
        {
            int index = table.Columns.Count + 1;
            while (table.Columns.Contains(baseName + index))
            {
                index++;
            }

            return baseName + index;
        }

        public DataRow CurrentRow
        {
            get
            {
                if (CurrentDataTable == null || _currentRowIndex < 0 || _currentRowIndex >= CurrentDataTable.Rows.Count)
                {
                    return null;
                }

                return CurrentDataTable.Rows[_currentRowIndex];
            }
            set
            {
                if (CurrentDataTable != null && value != null)
                {
                    // IndexOf gives -1 for a row not in this table, and the CurrentRowIndex setter
                    // clamps that to 0, so a foreign row selects the first row.
                    CurrentRowIndex = CurrentDataTable.Rows.IndexOf(value);
                }
            }
        }

        public int NumberOfRows => CurrentDataTable?.Rows.Count ?? 0;

        public DataColumnCollection Columns => CurrentDataTable?.Columns;

        public object ImportedVM { get; set; }

        public int CurrentRowIndex
        {
            get => _currentRowIndex;
            set
            {
                // Clamped to the rows that exist: with 5 rows, 7 becomes 4 and -3 becomes 0; with
                // no rows, Min gives -1 and Max brings it to 0.
                int index = Math.Max(0, Math.Min(value, NumberOfRows - 1));
                // Nothing is published when the clamped index matches the current one.
                if (index == _currentRowIndex)
                {
                    return;
                }

                _currentRowIndex = index;
                EventAggregator.GetEvent<DataTableRowChangedEvent>().Publish(CurrentRow);
                EventAggregator.GetEvent<DataRowErrorCountChangedEvent>().Publish(CurrentLabelErrorIndex);
            }
        }

        public int CurrentColumnIndex { get; set; }

        public int CurrentMouseOverRowIndex
        {
            get => _currentMouseOverRowIndex;
            set
            {
                // Published on every set, even when the value does not change.
                _currentMouseOverRowIndex = value;
                EventAggregator.GetEvent<CurrentMouseOverRowIndexChangedEvent>().Publish(value);
            }
        }

        public string CurrentDropType
        {
            get => _currentDropType;
            set
            {
                _currentDropType = value;
                EventAggregator.GetEvent<CurrentDragTypeChangedEvent>().Publish(value);
            }
        }

        public bool NextRowAvailable => _currentRowIndex < NumberOfRows - 1;

        /// <summary>
        /// With index 0 this is false; the row-count check also keeps it false for an empty table.
        /// </summary>
        public bool PreviousRowAvailable => _currentRowIndex > 0 && NumberOfRows > 0;

        public bool NextRowAvailableWithError => InvalidRowIndexes.Any(i => i > _currentRowIndex);

        public bool PreviousRowAvailableWithError => InvalidRowIndexes.Any(i => i < _currentRowIndex);

        private IEnumerable<int> InvalidRowIndexes =>
            CurrentDataTable == null ? Enumerable.Empty<int>() : _listOfInvalidRows.Select(r => CurrentDataTable.Rows.IndexOf(r)).Where(i => i >= 0);

        public void HighlightNextRow()
        {
            if (NextRowAvailable)
            {
                CurrentRowIndex = _currentRowIndex + 1;
            }
        }

        public void HighlightPreviousRow()
        {
            if (PreviousRowAvailable)
            {
                CurrentRowIndex = _currentRowIndex - 1;
            }
        }

        public void HighlightFirstRowWithError()
        {
            // DefaultIfEmpty(-1) stops Min from throwing when there are no invalid rows; -1 then
            // means there is no row to move to.
            var first = InvalidRowIndexes.DefaultIfEmpty(-1).Min();
            if (first >= 0)
            {
                CurrentRowIndex = first;
            }
        }

        /// <summary>
        /// Which label with an issue is shown: the current row's place among the invalid rows, counted from 1
        /// (0 when the current row has none); setting it moves to that row.
        /// </summary>
        public int CurrentLabelErrorIndex
        {
            // When the current row is not in the list, or there is no current row, IndexOf gives
            // -1 and the result is 0.
            get => _listOfInvalidRows.IndexOf(CurrentRow) + 1;
            set
            {
                // Values outside 1..Count are ignored; a value of 1 selects the first invalid row.
                if (value >= 1 && value <= _listOfInvalidRows.Count)
                {
                    CurrentRow = _listOfInvalidRows[value - 1];
                }
            }
        }

        public List<DataRow> ListOfInvalidRows
        {
            get => _listOfInvalidRows;
            set
            {
                // A null list is replaced by an empty one, so readers never see null; both events
                // are published on every set.
                _listOfInvalidRows = value ?? new List<DataRow>();
                EventAggregator.GetEvent<DataTableRowValidationStatusChangedEvent>().Publish(_listOfInvalidRows);
                EventAggregator.GetEvent<DataRowErrorCountChangedEvent>().Publish(CurrentLabelErrorIndex);
            }
        }

        public bool IsErrorLoading { get; set; }

        public bool IsFirstRowAsHeader { get; set; }

        public bool IsSettingDataFromSerialization { get; set; }

        public bool CanClearAllMapping => DataMappingService.CurrentDataMapping != null && DataMappingService.CurrentDataMapping.Count > 0;

        /// <summary>
        /// A kept table with no values in it is not offered for recall.
        /// </summary>
        public bool RecallDataTableAvailable => OldDataTable != null && CloneWorthy(OldDataTable);

        public bool ReadyToSerialization => CurrentDataTable != null && CurrentDataTable.Columns.Count > 0;

        public bool IsRecallDialogOff
        {
            get => Settings.GetBoolValue(SettingsKeys.HIDE_RECALL_DIALOGUE);
            set
            {
                Settings.SetBoolValue(SettingsKeys.HIDE_RECALL_DIALOGUE, value);
                EventAggregator.GetEvent<DataRecallDialogDisabledEvent>().Publish(value);
            }
        }

        /// <summary>
        /// A table is worth keeping for recall when some cell holds a value.
        /// </summary>
        public bool CloneWorthy(DataTable table)
        {
            // Deleted rows are skipped because reading the values of a deleted row throws. A value
            // counts when it is not null or DBNull and its text is not blank: 0 counts (as "0"),
            // but "  " does not.
            return table != null && table.Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Deleted &&
                r.ItemArray.Any(v => v != null && v != DBNull.Value && !string.IsNullOrWhiteSpace(Convert.ToString(v, CultureInfo.InvariantCulture))));
        }

        public bool IsDataTableEmpty()
        {
            return !CloneWorthy(CurrentDataTable);
        }

        /// <summary>
        /// An imported or opened table replaces the current one; the user is told once when it does not fit the
        /// label type or fits with a warning.
        /// </summary>
        public void ReplaceDataTable(DataTable table)
        {
            // The flag is set before the setter runs validation and is cleared in finally, even
            // when the replacement throws.
            _showValidationResult = true;
            try
            {
                ReplaceTable(table);
            }
            finally
            {
                _showValidationResult = false;
            }
        }

        private void ReplaceTable(DataTable table)
        {
            // Only a table holding values is kept, so replacing an empty table leaves the earlier
            // saved table in place.
            if (CloneWorthy(CurrentDataTable))
            {
                OldDataTable = CurrentDataTable.Copy();
            }

            CurrentDataTable = table;
        }

        public void RecallLastDataTable()
        {
            if (!RecallDataTableAvailable)
            {
                return;
            }

            // OldDataTable is cleared before ReplaceTable, which may fill it with the current
            // table. With current A and kept B, recall shows B and keeps A, so a second recall
            // swaps back.
            var recalled = OldDataTable;
            OldDataTable = null;
            ReplaceTable(recalled);
        }

        /// <summary>
        /// Gives the table exactly numColumns columns: new ones are added at the end, the last ones
        /// removed, and validates it again for the changed editor state. True when the structure changed.
        /// </summary>
        public bool UpdateDataTableStructure(int numColumns)
        {
            // Without a table, a default one is built first; its setter already publishes a reset
            // and validates.
            if (CurrentDataTable == null)
            {
                CurrentDataTable = CreateDefaultDataTable();
            }

            var table = CurrentDataTable;
            // A count below 1, or equal to the current count, leaves the columns as they are but
            // still validates for the new editor state.
            if (numColumns < 1 || table.Columns.Count == numColumns)
            {
                RunDataTableValidation();
                return false;
            }

            string name = string.IsNullOrEmpty(LabelTypeService.CurrentLabelType?.DefaultColumnName) ? DEFAULT_COLUMN_NAME : LabelTypeService.CurrentLabelType.DefaultColumnName;
            while (table.Columns.Count < numColumns)
            {
                table.Columns.Add(NewColumnName(table, name), typeof(string));
            }

            // Columns are removed from the end: going from 5 columns to 3 removes the fifth column
            // and then the fourth.
            while (table.Columns.Count > numColumns)
            {
                var column = table.Columns[table.Columns.Count - 1];
                // The column's mapping is cleared while the column is still in the table.
                DataMappingService.ClearDeletedColumnMapping(column);
                table.Columns.Remove(column);
            }

            // The same table object is changed in place, so an update is published instead of
            // going through the setter, and the current row is kept.
            PublishTableChanged(DataTableDifferences.IsUpdate);
            RunDataTableValidation();
            return true;
        }

        public void AddRowsToDataTable(int rowsToAdd)
        {
            if (CurrentDataTable == null || rowsToAdd <= 0)
            {
                return;
            }

            for (int i = 0; i < rowsToAdd; i++)
            {
                CurrentDataTable.Rows.Add(CurrentDataTable.NewRow());
            }

            PublishTableChanged(DataTableDifferences.IsUpdate);
        }

        /// <summary>
        /// Turns the table's rows into columns and its columns into rows.
        /// </summary>
        public void ChangeDataLayout()
        {
            if (CurrentDataTable == null)
            {
                return;
            }

            var source = CurrentDataTable;
            var turned = new DataTable();
            // One column per source row: a table of 3 rows and 2 columns becomes 2 rows and 3
            // columns, with new columns named Column1 to Column3.
            for (int r = 0; r < source.Rows.Count; r++)
            {
                turned.Columns.Add(NewColumnName(turned, DEFAULT_COLUMN_NAME), typeof(string));
            }

            foreach (DataColumn column in source.Columns)
            {
                // Each source column becomes one row of its cells as current-culture text; DBNull
                // becomes an empty string, and the source column names are not carried over.
                turned.Rows.Add(source.Rows.Cast<DataRow>().Select(row => (object)Convert.ToString(row[column], CultureInfo.CurrentCulture)).ToArray());
            }

            // The table is passed through ReplaceTable, so the table as it was before the turn can
            // be recalled.
            ReplaceTable(turned);
        }

        public void ClearAllMapping()
        {
            DataMappingService.ClearAllDataFieldItems();
        }

        public void DataTableColumnsCollectionChanging(CollectionChangeEventArgs args)
        {
            // Only a removal clears a mapping, but every change to the column collection publishes
            // an update.
            if (args.Action == CollectionChangeAction.Remove && args.Element is DataColumn column)
            {
                DataMappingService.ClearDeletedColumnMapping(column);
            }

            PublishTableChanged(DataTableDifferences.IsUpdate);
        }

        /// <summary>
        /// Validates the table for the current label type (as job data while a job file is being
        /// opened); when the label type finds it invalid, every row counts as invalid.
        /// </summary>
        public void RunDataTableValidation()
        {
            // Without a table or label type, nothing is validated and the list is emptied, which
            // still publishes the status and error index.
            if (CurrentDataTable == null || LabelTypeService.CurrentLabelType == null)
            {
                ListOfInvalidRows = new List<DataRow>();
                return;
            }

            // Subscribers see true while validation runs; the finally block publishes false even
            // when validation throws.
            EventAggregator.GetEvent<DataValidationProcessChangedEvent>().Publish(true);
            try
            {
                // While a job file is loading, the table is checked with the job-data rules
                // instead of the normal ones.
                var result = JobFileService.IsJobFileLoading()
                    ? DataValidationService.ValidateJobDataTable(CurrentDataTable)
                    : DataValidationService.ValidateDataTable(CurrentDataTable);
                // When the whole table is found invalid, every row is listed; otherwise only rows
                // whose HasErrors is set are listed.
                ListOfInvalidRows = CurrentDataTable.Rows.Cast<DataRow>().Where(r => !result.IsValid || r.HasErrors).ToList();
            }
            finally
            {
                EventAggregator.GetEvent<DataValidationProcessChangedEvent>().Publish(false);
            }
        }

        private void ShowValidationResult(DataValidationResult result)
        {
            if (!_showValidationResult)
            {
                return;
            }

            // Cleared at once, so a second result during the same replacement is not shown.
            _showValidationResult = false;
            // A warning is shown in place of an error even when the result is also invalid.
            if (result.IsWarning)
            {
                InteractionService.ShowWarnMessage(result.Message, result.Caption, MessageBoxButton.OK);
            }
            else if (!result.IsValid)
            {
                InteractionService.ShowErrorMessage(result.Message, result.Caption, MessageBoxButton.OK);
            }
        }

        public void ResetDataRecallWindow()
        {
            OldDataTable = null;
        }

        public void BeginBulkChange(bool suppressEvents)
        {
            // Begin is published on every call, nested or not; only the counter records the depth.
            _bulkChangeCount++;
            EventAggregator.GetEvent<DataServiceBulkChangeBegin>().Publish(suppressEvents);
        }

        public void EndBulkChange(bool suppressEvents)
        {
            // The counter never goes below zero, so an End without a matching Begin leaves it at 0
            // but still publishes the end event.
            if (_bulkChangeCount > 0)
            {
                _bulkChangeCount--;
            }

            EventAggregator.GetEvent<DataServiceBulkChangeEnd>().Publish(suppressEvents);
        }

        /// <summary>A row's change is a change of its own, so the undo service keeps it (and the work counts as changed).</summary>
        private void HandleRowChanging(object sender, DataRowChangeEventArgs e)
        {
            // RowChanging and RowChanged bracket each row edit as one bulk change, keeping the
            // counter balanced across the pair.
            BeginBulkChange(false);
        }

        private void HandleRowChanged(object sender, DataRowChangeEventArgs e)
        {
            EndBulkChange(false);
        }

        private void HandleCellChanged(object sender, DataColumnChangeEventArgs e)
        {
            // During PasteText the counter is above zero, so pasted cells publish nothing here;
            // the paste publishes one table change at its end.
            if (_bulkChangeCount == 0 && ReferenceEquals(e.Row, CurrentRow))
            {
                EventAggregator.GetEvent<DataTableRowChangedEvent>().Publish(e.Row);
            }
        }

        private void PublishTableChanged(DataTableDifferences differences)
        {
            EventAggregator.GetEvent<DataTableChangedEvent>().Publish(new DataTableChanges(differences));
        }

        #endregion

        #region Import, export, paste

        /// <summary>
        /// Shows the import dialog; on OK the table of the page shown (a data file or the Fluke cloud
        /// service) replaces the current one, linked to the data file when the user keeps the link.
        /// </summary>
        public void Import()
        {
            // ImportedVM exposes the dialog's view model only while the dialog is open; finally
            // clears it even when an import throws.
            var vm = new ImportDataViewModel();
            ImportedVM = vm;
            try
            {
                // Only true counts as OK; false or null leaves the table unchanged.
                if (ShowImportDialog(vm) == true)
                {
                    if (vm.SelectedPage == vm.FromFluke)
                    {
                        // This page's table has no data file behind it, so no link source is
                        // passed and the job's link is broken.
                        ImportTable(vm.FromFluke.DataTable, null);
                    }
                    else
                    {
                        ImportFrom(vm.FromFile.Model, vm.FromFile.KeepLink);
                    }
                }
            }
            finally
            {
                ImportedVM = null;
            }
        }

        /// <summary>
        /// Takes the table a model has read; keepLink links the job to the model's data file.
        /// </summary>
        internal void ImportFrom(ImportDataFromFileModel model, bool keepLink)
        {
            if (model?.DataTable == null)
            {
                return;
            }

            // The header choice is recorded before the table replaces the current one.
            IsFirstRowAsHeader = model.UseFirstRowAsHeaders;
            ImportTable(model.DataTable, keepLink ? model.DataSource : null);
        }

        /// <summary>
        /// Takes an imported table; the job is linked to linkSource's data file, or to none when null.
        /// </summary>
        private void ImportTable(DataTable table, DymoOleDataSource linkSource)
        {
            // The table is copied so that later edits do not change the source's table;
            // ReplaceDataTable also shows the validation result.
            ReplaceDataTable(table.Copy());
            if (linkSource != null)
            {
                JobFileService.LinkSource = linkSource;
                JobFileService.DataFileFullPath = linkSource.FileName;
            }
            else
            {
                // A table that is not linked breaks any link the job had to an earlier data file.
                JobFileService.BreakLink();
            }

            // Subscribers get a null path when the job is not linked.
            EventAggregator.GetEvent<DataFilePathChangeEvent>().Publish(linkSource?.FileName);
        }

        public void Export()
        {
            if (CurrentDataTable == null)
            {
                return;
            }

            string fileName;
            if (AskForExportFile(out fileName))
            {
                DataTableCsv.Write(CurrentDataTable, fileName);
            }
        }

        public bool ReadyToPasteData => ClipboardHasText();

        /// <summary>
        /// Pastes tab-separated lines (as Excel copies them) into the table from the current row and
        /// column on, adding rows where needed.
        /// </summary>
        public void PasteDataFromExcel(TextBox txtObj)
        {
            PasteText(ClipboardText());
        }

        internal void PasteText(string text)
        {
            if (CurrentDataTable == null || string.IsNullOrEmpty(text))
            {
                return;
            }

            // Windows line breaks are reduced to \n, and trailing ones are dropped so the final
            // break adds no empty row: "a\tb\r\nc\r\n" gives the lines "a\tb" and "c".
            var lines = text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            // The whole paste counts as one bulk change; EndBulkChange in finally keeps the
            // counter balanced if a cell assignment throws.
            BeginBulkChange(false);
            try
            {
                for (int l = 0; l < lines.Length; l++)
                {
                    // Line l goes to the row l below the current one, and rows are added until
                    // that row exists.
                    int rowIndex = _currentRowIndex + l;
                    while (CurrentDataTable.Rows.Count <= rowIndex)
                    {
                        CurrentDataTable.Rows.Add(CurrentDataTable.NewRow());
                    }

                    var cells = lines[l].Split('\t');
                    // Cells past the last column are dropped: pasting "x\ty\tz" at column index 2
                    // of a 3-column table writes only "x".
                    for (int c = 0; c < cells.Length && CurrentColumnIndex + c < CurrentDataTable.Columns.Count; c++)
                    {
                        CurrentDataTable.Rows[rowIndex][CurrentColumnIndex + c] = cells[c];
                    }
                }
            }
            finally
            {
                EndBulkChange(false);
            }

            // One update and one validation follow the paste, rather than one for each cell.
            PublishTableChanged(DataTableDifferences.IsUpdate);
            RunDataTableValidation();
        }

        /// <summary>
        /// The serialization window (start value, increment, fill order) has no view model in this
        /// program, so there is nothing to open yet.
        /// </summary>
        public void OpenSerialization()
        {
        }

        #endregion

        #region Logs

        /// <summary>
        /// The zip lies on the user's desktop, and its name comes from the localized resources.
        /// </summary>
        private string LogsZipPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), MiscLoc.ZipFile + ".zip");

        /// <summary>
        /// Puts the program's log file into the logs zip on the desktop.
        /// </summary>
        public void GenerateLogs()
        {
            Logger.Info("Generating log files");
            string log = Logger.LogFileName;
            if (File.Exists(log))
            {
                FileToZip(log);
            }
        }

        /// <summary>
        /// Adds (or replaces) one file in the logs zip on the desktop.
        /// </summary>
        public void FileToZip(string fileToAdd)
        {
            AddToZip(LogsZipPath, fileToAdd);
        }

        internal static void AddToZip(string zipPath, string fileToAdd)
        {
            // An existing zip is opened for update, otherwise a new one is created.
            using (var zip = ZipFile.Open(zipPath, File.Exists(zipPath) ? ZipArchiveMode.Update : ZipArchiveMode.Create))
            {
                string name = Path.GetFileName(fileToAdd);
                // Any entry with the same file name is deleted first, so adding the file again
                // replaces it instead of adding a second entry with that name.
                zip.GetEntry(name)?.Delete();
                // FileShare.ReadWrite lets the file be read while it is still open for writing
                // elsewhere, as the active log file may be.
                using (var source = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var target = zip.CreateEntry(name).Open())
                {
                    source.CopyTo(target);
                }
            }
        }

        /// <summary>
        /// After the user agrees, empties the program's log file and deletes the logs zip.
        /// </summary>
        public void ClearAllLogs()
        {
            if (!AskToClearLogs())
            {
                return;
            }

            // The logs are closed before deletion so the log file is not held open; finally
            // reopens them even when a delete throws.
            Logger.CloseLogs();
            try
            {
                if (File.Exists(Logger.LogFileName))
                {
                    File.Delete(Logger.LogFileName);
                }

                if (File.Exists(LogsZipPath))
                {
                    File.Delete(LogsZipPath);
                }
            }
            finally
            {
                Logger.OpenLogs();
            }
        }

        #endregion

        #region Messages, dialogs, clipboard

        private bool? ShowImportDialog(ImportDataViewModel vm)
        {
            return InteractionService.ShowDialogWindow(vm);
        }

        private bool AskForExportFile(out string fileName)
        {
            // With, say, "Data" and ".csv" this gives "Data (*.csv)|*.csv", the
            // description-and-pattern form that file dialogs expect.
            string filter = string.Format("{0} (*{1})|*{1}", MiscLoc.ExportData, MiscLoc.ExportDataFileExtension);
            return InteractionService.SaveFileDialog(MiscLoc.ExportData, MiscLoc.ExportDataFileExtension, filter,
                Settings.GetStringValue(SettingsKeys.LAST_BROWSED_IMPORT_FOLDER), MiscLoc.ExportData, out fileName);
        }

        private bool AskToClearLogs()
        {
            // Only Yes agrees; No or closing the message leaves the logs in place.
            return InteractionService.ShowQuestionMessage(MiscLoc.LogFileDeletePrompt, MiscLoc.LogFileName, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private static bool ClipboardHasText()
        {
            return Clipboard.ContainsText();
        }

        private static string ClipboardText()
        {
            return Clipboard.GetText();
        }

        #endregion
    }

    /// <summary>
    /// Writes a table as CSV: a header line with the column names, then one line a row; fields holding
    /// a comma, quote or line break are quoted.
    /// </summary>
    internal static class DataTableCsv
    {
        public static void Write(DataTable table, string fileName)
        {
            // The whole file is built in memory and written in one call, which replaces any
            // existing file.
            var text = new StringBuilder();
            text.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Field(c.ColumnName))));
            foreach (DataRow row in table.Rows)
            {
                // Values are written as current-culture text, so a decimal may contain a comma
                // (1,5), and Field then quotes it.
                text.AppendLine(string.Join(",", row.ItemArray.Select(v => Field(Convert.ToString(v, CultureInfo.CurrentCulture)))));
            }

            File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
        }

        private static string Field(string value)
        {
            value = value ?? string.Empty;
            // Null becomes empty; a,b becomes "a,b"; a value holding quotes, such as say "hi", is
            // quoted with each inner quote doubled.
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }
    }
}
