// Stand-in for the WPFCommon library: sheets of stickers (office-printer sheet labels). The mediator
// holds the label, its data and mappings and the sheet layout; the visual collection splits the data
// rows over sheets (one sticker per row) and draws a sheet for printing: each sticker's outline and
// the texts its row puts onto the label. Drawing is plain text, not the label renderer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    /// <summary>Layout of a sheet consumable: rows and columns of stickers.</summary>
    public class SheetInfo
    {
        public SheetInfo(SheetConsumable consumable)
        {
            Consumable = consumable;
            Rows = Math.Max(1, consumable?.SheetInfo?.Rows ?? 1);
            Columns = Math.Max(1, consumable?.SheetInfo?.Columns ?? 1);
        }

        public SheetConsumable Consumable { get; }
        public int Rows { get; }
        public int Columns { get; }
        public int StickersPerSheet => Rows * Columns;

        /// <summary>The stickers of one sheet; stickers past the data rows carry the negated row number.</summary>
        public IList<StickerInfo> StickersOf(int sheetIndex, int dataRowCount)
        {
            var stickers = new List<StickerInfo>();
            for (int i = 0; i < StickersPerSheet; i++)
            {
                int row = sheetIndex * StickersPerSheet + i;
                var sticker = new StickerInfo(i / Columns, i % Columns, row < dataRowCount ? row : -row);
                sticker.Location = new Point(SheetVisualCollection.PageMargin + sticker.Column * SheetVisualCollection.CellWidth(this),
                    SheetVisualCollection.PageMargin + sticker.Row * SheetVisualCollection.CellHeight(this));
                stickers.Add(sticker);
            }
            return stickers;
        }
    }

    /// <summary>One sticker of a sheet and the data row it prints (negative: no row, the negated position).</summary>
    public class StickerInfo
    {
        public StickerInfo(int row, int column, int dataRowNumber)
        {
            Row = row;
            Column = column;
            DataRowNumber = dataRowNumber;
        }

        public int Row { get; }
        public int Column { get; }
        public int DataRowNumber { get; }

        /// <summary>Top left of the sticker's cell on the drawn page.</summary>
        public Point Location { get; internal set; }

        /// <summary>Where the label's contents start inside the sticker (the cell's text inset).</summary>
        public Vector LabelContentsOffset => new Vector(SheetVisualCollection.TextInset, SheetVisualCollection.TextInset);

        /// <summary>Stickers on the sheet can be clicked to edit their row.</summary>
        public bool IsOnSheet => true;
    }

    public class SheetLabelMediator
    {
        private static readonly SheetLabelMediator _instance = new SheetLabelMediator();
        private Label _label;
        private DataTable _dataTable;
        private DataMappingListCollection _dataMappings;
        private SheetInfo _sheetInfo;

        public static SheetLabelMediator Instance => _instance;

        public Label Label { get => _label; set { _label = value; Rebuild(); } }
        public DataTable DataTable { get => _dataTable; set { _dataTable = value; Rebuild(); } }
        public DataMappingListCollection DataMappings { get => _dataMappings; set { _dataMappings = value; Rebuild(); } }
        public SheetInfo SheetInfo { get => _sheetInfo; set { _sheetInfo = value; Rebuild(); } }

        /// <summary>The sheets as now laid out; null until there is a label.</summary>
        public SheetVisualCollection SheetVisualCollection { get; private set; }

        /// <summary>The sheets were laid out anew.</summary>
        public event EventHandler Changed;

        private void Rebuild()
        {
            SheetVisualCollection = _label == null ? null : new SheetVisualCollection(_label, _dataTable, _dataMappings, _sheetInfo);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SheetVisualCollection
    {
        internal const double PageWidth = 8.5 * 96;
        internal const double PageHeight = 11 * 96;
        internal const double PageMargin = 0.5 * 96;
        internal const double TextInset = 4;

        internal static double CellWidth(SheetInfo sheet) => (PageWidth - 2 * PageMargin) / sheet.Columns;
        internal static double CellHeight(SheetInfo sheet) => (PageHeight - 2 * PageMargin) / sheet.Rows;

        private readonly Label _label;
        private readonly DataTable _dataTable;
        private readonly DataMappingListCollection _mappings;
        private readonly SheetInfo _sheetInfo;

        public SheetVisualCollection(Label label, DataTable dataTable, DataMappingListCollection mappings, SheetInfo sheetInfo)
        {
            _label = label;
            _dataTable = dataTable;
            _mappings = mappings;
            _sheetInfo = sheetInfo;
        }

        private int RowCount => Math.Max(1, _dataTable?.Rows.Count ?? 0);

        private int PerSheet => _sheetInfo?.StickersPerSheet ?? 1;

        public int NumberOfSheets => (RowCount + PerSheet - 1) / PerSheet;

        public int SheetNumberForDataRowIndex(int dataRowIndex)
        {
            return Math.Max(0, dataRowIndex) / PerSheet;
        }

        public SheetVisual SheetForPrint(int sheetIndex)
        {
            var sheet = _sheetInfo ?? new SheetInfo(null);
            var stickers = sheet.StickersOf(sheetIndex, _dataTable?.Rows.Count ?? 0);
            var texts = stickers.Select(s => StickerTexts(s.DataRowNumber)).ToList();
            return new SheetVisual(sheet, stickers, texts);
        }

        /// <summary>The texts the label shows for one data row (none for stickers past the data).</summary>
        private IList<string> StickerTexts(int dataRowNumber)
        {
            if (dataRowNumber < 0 || (_dataTable != null && dataRowNumber >= _dataTable.Rows.Count))
            {
                return new string[0];
            }
            var label = _label.Clone();
            if (_dataTable != null && _mappings != null)
            {
                DataMappingHelper.MapData(label, _dataTable.Rows[dataRowNumber], _mappings, false);
            }
            return label.LabelObjects.Select(o => (o as TextObject)?.StyledText.String ?? (o as BarcodeObject)?.BarcodeText)
                .Where(t => !string.IsNullOrEmpty(t)).ToList();
        }

        public class SheetVisual
        {
            private readonly SheetInfo _sheet;
            private readonly IList<StickerInfo> _stickers;
            private readonly IList<IList<string>> _texts;

            internal SheetVisual(SheetInfo sheet, IList<StickerInfo> stickers, IList<IList<string>> texts)
            {
                _sheet = sheet;
                _stickers = stickers;
                _texts = texts;
            }

            /// <summary>A letter page with the stickers as outlined cells holding their texts.</summary>
            public Visual SheetLabelDrawing()
            {
                var visual = new DrawingVisual();
                double cellWidth = CellWidth(_sheet);
                double cellHeight = CellHeight(_sheet);
                var pen = new Pen(Brushes.LightGray, 0.5);
                var typeface = new Typeface("Arial");
                using (var dc = visual.RenderOpen())
                {
                    for (int i = 0; i < _stickers.Count; i++)
                    {
                        var cell = new Rect(PageMargin + _stickers[i].Column * cellWidth, PageMargin + _stickers[i].Row * cellHeight, cellWidth, cellHeight);
                        dc.DrawRectangle(null, pen, cell);
                        var text = new FormattedText(string.Join(Environment.NewLine, _texts[i]), CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight, typeface, 10, Brushes.Black, 1.0)
                        {
                            MaxTextWidth = Math.Max(1, cellWidth - 2 * TextInset),
                            MaxTextHeight = Math.Max(1, cellHeight - 2 * TextInset)
                        };
                        dc.DrawText(text, new Point(cell.X + TextInset, cell.Y + TextInset));
                    }
                }
                return visual;
            }
        }
    }
}
