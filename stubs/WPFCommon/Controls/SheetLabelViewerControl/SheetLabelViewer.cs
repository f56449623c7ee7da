// Stand-in for the WPFCommon library: the sheet label viewer. It shows the current sheet as the
// mediator's sheet collection draws it (on the viewer's sheet layout and data table), reports the
// number of sheets, turns to the sheet of the current data row, and hands a clicked sticker to
// ClickStickerCommand.
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public class SheetLabelViewer : FrameworkElement
    {
        public static readonly DependencyProperty SheetInfoProperty =
            DependencyProperty.Register(nameof(SheetInfo), typeof(SheetInfo), typeof(SheetLabelViewer),
                new PropertyMetadata(null, (d, e) => SheetLabelMediator.Instance.SheetInfo = (SheetInfo)e.NewValue));

        public static readonly DependencyProperty DataTableProperty =
            DependencyProperty.Register(nameof(DataTable), typeof(DataTable), typeof(SheetLabelViewer),
                new PropertyMetadata(null, (d, e) => SheetLabelMediator.Instance.DataTable = (DataTable)e.NewValue));

        public static readonly DependencyProperty CurrentDataRowIndexProperty =
            DependencyProperty.Register(nameof(CurrentDataRowIndex), typeof(int), typeof(SheetLabelViewer),
                new PropertyMetadata(0, (d, e) => ((SheetLabelViewer)d).ShowSheetOfCurrentRow()));

        public static readonly DependencyProperty CurrentSheetIndexProperty =
            DependencyProperty.Register(nameof(CurrentSheetIndex), typeof(int), typeof(SheetLabelViewer),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SheetLabelViewer)d).Refresh()));

        public static readonly DependencyProperty NumberOfSheetsProperty =
            DependencyProperty.Register(nameof(NumberOfSheets), typeof(int), typeof(SheetLabelViewer),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ClickStickerCommandProperty =
            DependencyProperty.Register(nameof(ClickStickerCommand), typeof(ICommand), typeof(SheetLabelViewer), new PropertyMetadata(null));

        private Visual _sheet;
        private DataTable _watchedTable;

        public SheetLabelViewer()
        {
            Loaded += (s, e) => { SheetLabelMediator.Instance.Changed += OnSheetsChanged; Refresh(); };
            Unloaded += (s, e) => { SheetLabelMediator.Instance.Changed -= OnSheetsChanged; Watch(null); };
        }

        /// <summary>The sheet layout the stickers are placed by.</summary>
        public SheetInfo SheetInfo
        {
            get { return (SheetInfo)GetValue(SheetInfoProperty); }
            set { SetValue(SheetInfoProperty, value); }
        }

        /// <summary>The data rows, one sticker each.</summary>
        public DataTable DataTable
        {
            get { return (DataTable)GetValue(DataTableProperty); }
            set { SetValue(DataTableProperty, value); }
        }

        public int CurrentDataRowIndex
        {
            get { return (int)GetValue(CurrentDataRowIndexProperty); }
            set { SetValue(CurrentDataRowIndexProperty, value); }
        }

        /// <summary>The sheet shown (from 0).</summary>
        public int CurrentSheetIndex
        {
            get { return (int)GetValue(CurrentSheetIndexProperty); }
            set { SetValue(CurrentSheetIndexProperty, value); }
        }

        public int NumberOfSheets
        {
            get { return (int)GetValue(NumberOfSheetsProperty); }
            set { SetValue(NumberOfSheetsProperty, value); }
        }

        /// <summary>Executed with the StickerInfo of a clicked sticker.</summary>
        public ICommand ClickStickerCommand
        {
            get { return (ICommand)GetValue(ClickStickerCommandProperty); }
            set { SetValue(ClickStickerCommandProperty, value); }
        }

        private void OnSheetsChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>A changed value of a row is drawn too.</summary>
        private void Watch(DataTable table)
        {
            if (_watchedTable != null)
            {
                _watchedTable.RowChanged -= OnRowChanged;
            }
            _watchedTable = table;
            if (table != null)
            {
                table.RowChanged += OnRowChanged;
            }
        }

        private void OnRowChanged(object sender, DataRowChangeEventArgs e)
        {
            Refresh();
        }

        private void ShowSheetOfCurrentRow()
        {
            var sheets = SheetLabelMediator.Instance.SheetVisualCollection;
            if (sheets != null)
            {
                SetCurrentValue(CurrentSheetIndexProperty, sheets.SheetNumberForDataRowIndex(CurrentDataRowIndex));
            }
        }

        private void Refresh()
        {
            if (_sheet != null)
            {
                RemoveVisualChild(_sheet);
                _sheet = null;
            }
            var sheets = SheetLabelMediator.Instance.SheetVisualCollection;
            if (IsLoaded && sheets != null)
            {
                Watch(SheetLabelMediator.Instance.DataTable);
                SetCurrentValue(NumberOfSheetsProperty, sheets.NumberOfSheets);
                if (CurrentSheetIndex >= sheets.NumberOfSheets)
                {
                    // the change of the index shows the last sheet
                    SetCurrentValue(CurrentSheetIndexProperty, sheets.NumberOfSheets - 1);
                    return;
                }
                _sheet = sheets.SheetForPrint(CurrentSheetIndex).SheetLabelDrawing();
                AddVisualChild(_sheet);
            }
            InvalidateVisual();
        }

        protected override int VisualChildrenCount => _sheet == null ? 0 : 1;

        protected override Visual GetVisualChild(int index) => _sheet;

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(SheetVisualCollection.PageWidth, SheetVisualCollection.PageHeight);
        }

        /// <summary>A white page under the drawing, so that a click anywhere on it is seen.</summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.White, null, new Rect(RenderSize));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var sheet = SheetInfo;
            if (sheet == null)
            {
                return;
            }
            var cell = new Size(SheetVisualCollection.CellWidth(sheet), SheetVisualCollection.CellHeight(sheet));
            var at = e.GetPosition(this);
            var sticker = sheet.StickersOf(CurrentSheetIndex, SheetLabelMediator.Instance.DataTable?.Rows.Count ?? 0)
                .FirstOrDefault(s => new Rect(s.Location, cell).Contains(at));
            if (sticker != null && ClickStickerCommand != null && ClickStickerCommand.CanExecute(sticker))
            {
                ClickStickerCommand.Execute(sticker);
                e.Handled = true;
            }
        }
    }
}
