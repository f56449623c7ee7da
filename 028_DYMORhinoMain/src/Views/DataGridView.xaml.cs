/*
 * Shows the data service's current table in a WPF DataGrid and keeps grid and service in step both
 * ways. Service events rebuild the grid, reselect the current row, refresh the buttons or repaint
 * invalid rows. Grid selection and current-cell changes write the row and column indices back to
 * the service. Subscriptions are taken on Loaded and released on Unloaded through the tickets kept
 * in fields, so the view listens only while it is in the visual tree. Column headers can be
 * dragged out as the table's DataColumn, and Paste on the grid goes to the data service.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using GridColumnHeaderControlBehavior;

namespace DYMO.Rhino.Main.Views
{
    public partial class DataGridView : UserControl
    {
        /// <summary>
        /// Each service is a Lazy&lt;T&gt; whose Value is read only inside handlers and properties,
        /// so none is fetched while the view is being built.
        /// </summary>
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        // WPF holds RequerySuggested handlers weakly: this field keeps the view's one alive.
        private readonly EventHandler _requery;
        /// <summary>
        /// Tickets returned by Subscribe in OnLoaded. OnUnloaded hands each back to the same
        /// event's Unsubscribe, and they are null until the first load.
        /// </summary>
        private object _tableChangedTicket;
        private object _rowChangedTicket;
        private object _autoMappingTicket;
        private object _validationTicket;

        public DataGridView()
        {
            InitializeComponent();
            // The lambda is built once and kept in _requery, so the delegate added in OnLoaded is
            // the same instance removed in OnUnloaded.
            _requery = (s, e) => UpdateButtons();
            // Paste on the grid is enabled only when there is a current table and the service
            // reports it is ready to paste. The paste call itself gets null as its argument.
            grid.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste,
                (s, e) => DataService.PasteDataFromExcel(null),
                (s, e) => e.CanExecute = DataService.CurrentDataTable != null && DataService.ReadyToPasteData));
            // BeginColumnDrag supplies the drag data for a header. The other callback clears the
            // CurrentDropType that BeginColumnDrag sets.
            new ColumnHeaderDragBehavior(grid, (DataTemplate)Resources["ColumnDragTemplate"], BeginColumnDrag, () => DataService.CurrentDropType = null);
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private IDataService DataService => _dataService.Value;
        private IJobFileService JobFileService => _jobFileService.Value;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handlers ignore their payloads and re-read the service, and the ShowTable call
            // below draws the state that existed before these subscriptions.
            _tableChangedTicket = _eventAggregator.Value.GetEvent<DataTableChangedEvent>().Subscribe(c => ShowTable(), EDYMOEventType.UIRelated);
            _rowChangedTicket = _eventAggregator.Value.GetEvent<DataTableRowChangedEvent>().Subscribe(r => SelectCurrentRow(), EDYMOEventType.UIRelated);
            _autoMappingTicket = _eventAggregator.Value.GetEvent<AutoMappingChangedEvent>().Subscribe(on => UpdateButtons(), EDYMOEventType.UIRelated);
            _validationTicket = _eventAggregator.Value.GetEvent<DataTableRowValidationStatusChangedEvent>().Subscribe(rows => MarkInvalidRows(), EDYMOEventType.UIRelated);
            CommandManager.RequerySuggested += _requery;
            ShowTable();
        }

        /// <summary>
        /// Loaded can fire again after Unloaded, so each load takes fresh tickets and each unload
        /// must release exactly those.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _eventAggregator.Value.GetEvent<DataTableChangedEvent>().Unsubscribe(_tableChangedTicket);
            _eventAggregator.Value.GetEvent<DataTableRowChangedEvent>().Unsubscribe(_rowChangedTicket);
            _eventAggregator.Value.GetEvent<AutoMappingChangedEvent>().Unsubscribe(_autoMappingTicket);
            _eventAggregator.Value.GetEvent<DataTableRowValidationStatusChangedEvent>().Unsubscribe(_validationTicket);
            CommandManager.RequerySuggested -= _requery;
        }

        /// <summary>
        /// CommitEdit comes first so a pending row edit lands in the old table before the source
        /// changes. Setting ItemsSource to null before reassigning makes the grid rebuild even when
        /// the same DefaultView comes back. With no current table the grid stays empty.
        /// </summary>
        private void ShowTable()
        {
            grid.CommitEdit(DataGridEditingUnit.Row, true);
            grid.ItemsSource = null;
            grid.ItemsSource = DataService.CurrentDataTable?.DefaultView;
            SelectCurrentRow();
            UpdateButtons();
        }

        /// <summary>
        /// Only an index inside the grid's items that differs from the selection is applied, so the
        /// SelectionChanged it raises writes back the same index. For example, index 5 with 3
        /// items, or -1, is ignored.
        /// </summary>
        private void SelectCurrentRow()
        {
            int index = DataService.CurrentRowIndex;
            if (index >= 0 && index < grid.Items.Count && grid.SelectedIndex != index)
            {
                grid.SelectedIndex = index;
                grid.ScrollIntoView(grid.SelectedItem);
            }
        }

        /// <summary>
        /// refreshLink and breakLink share one flag. autoMapBox is enabled only when a current
        /// label type exists and supports automapping, so a null label type disables it.
        /// </summary>
        private void UpdateButtons()
        {
            recallButton.IsEnabled = DataService.RecallDataTableAvailable;
            clearMappingButton.IsEnabled = DataService.CanClearAllMapping;
            refreshLinkButton.IsEnabled = breakLinkButton.IsEnabled = JobFileService.IsLinkFile;
            addRowButton.IsEnabled = DataService.CurrentDataTable != null;
            autoMapBox.IsChecked = _dataMappingService.Value.AutoMappingOn;
            autoMapBox.IsEnabled = _labelTypeService.Value.CurrentLabelType?.SupportsAutomapping == true;
        }

        private void AutoMap_Click(object sender, RoutedEventArgs e)
        {
            // Unchecked and indeterminate (null) both switch automapping off.
            _dataMappingService.Value.AutoMappingOn = autoMapBox.IsChecked == true;
        }

        /// <summary>The data dragged for a grid column: the table's column (null when the grid shows no table).</summary>
        private DataObject BeginColumnDrag(DataGridColumn gridColumn)
        {
            // Grid columns are matched to table columns by position. No table columns, or an index
            // out of range, returns null, and nothing is dragged.
            int index = grid.Columns.IndexOf(gridColumn);
            if (DataService.Columns == null || index < 0 || index >= DataService.Columns.Count)
            {
                return null;
            }

            DataColumn column = DataService.Columns[index];
            // Before the data is returned, the column becomes the current column name and is
            // published. CurrentDropType is set to DataColumn's full type name, so a drop target
            // can tell what kind of payload is coming.
            JobFileService.CurrentColumnName = column.ColumnName;
            _eventAggregator.Value.GetEvent<LabelEditorSelectedColumnChangedEvent>().Publish(column.ColumnName);
            DataService.CurrentDropType = typeof(DataColumn).FullName;
            return new DataObject(typeof(DataColumn), column);
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 (nothing selected) and indices at or past the service's row count are not written
            // back.
            if (grid.SelectedIndex >= 0 && grid.SelectedIndex < DataService.NumberOfRows)
            {
                DataService.CurrentRowIndex = grid.SelectedIndex;
            }
        }

        /// <summary>
        /// LoadingRow fires when a row container is made or reused, so marking here keeps a
        /// recycled row's background matched to the row it now shows.
        /// </summary>
        private void Grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            MarkRow(e.Row);
        }

        /// <summary>The rows shown are marked again when the invalid rows change; the others are marked as they are shown.</summary>
        private void MarkInvalidRows()
        {
            // ContainerFromIndex gives null for rows that are not realized. Those are skipped here
            // and marked by Grid_LoadingRow when they appear.
            for (int i = 0; i < grid.Items.Count; i++)
            {
                if (grid.ItemContainerGenerator.ContainerFromIndex(i) is DataGridRow row)
                {
                    MarkRow(row);
                }
            }
        }

        /// <summary>A row the data service holds invalid (ListOfInvalidRows) is marked.</summary>
        private void MarkRow(DataGridRow row)
        {
            if (DataService.ListOfInvalidRows.Contains((row.Item as DataRowView)?.Row))
            {
                row.Background = Brushes.MistyRose;
            }
            else
            {
                // ClearValue rather than a fixed brush, so the row falls back to whatever
                // background its style gives.
                row.ClearValue(BackgroundProperty);
            }
        }

        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            // With no current column nothing is written, so the service keeps the last column
            // index.
            int column = grid.CurrentColumn == null ? -1 : grid.Columns.IndexOf(grid.CurrentColumn);
            if (column >= 0)
            {
                DataService.CurrentColumnIndex = column;
            }
        }

        private void Recall_Click(object sender, RoutedEventArgs e)
        {
            DataService.RecallLastDataTable();
        }

        private void ClearMapping_Click(object sender, RoutedEventArgs e)
        {
            DataService.ClearAllMapping();
        }

        private void RefreshLink_Click(object sender, RoutedEventArgs e)
        {
            JobFileService.RefreshLink();
        }

        private void BreakLink_Click(object sender, RoutedEventArgs e)
        {
            JobFileService.BreakLink();
        }

        private void AddRow_Click(object sender, RoutedEventArgs e)
        {
            DataService.AddRowsToDataTable(1);
        }
    }
}
