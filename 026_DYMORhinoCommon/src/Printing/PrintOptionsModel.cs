/*
 * Loads the print options for one printer family from the settings service and writes each change
 * back unless TemporarySettings is set. PrintingGroupType picks which settings keys apply; it
 * follows the current printer type unless IsPrintSettingEnabled pins it to a stored value.
 * VerifyLabelRange and DisplayErrorIcon parse typed ranges into PageNumberList and check them
 * against the cached row count or the sheet count. UpdateSheetCount then gives SheetLabelMediator
 * either the full data table or a subset built from PageNumberList, and reads back the sheet
 * count. Clone gives a copy whose setters mostly do not persist.
 */
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.WPFCommon.Controls.SheetLabelViewerControl;
using DYMO.WPFCommon.MVVM.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace DYMO.Rhino.Common.Printing
{
    /// <summary>
    /// Encapsulates the print settings.
    /// </summary>
    public class PrintOptionsModel : BaseModel, ICloneable, IPrintingOptions
    {
        #region Constants

        /// <summary>
        /// Bounds used only by the clamp in Initialize; the CopyCount setter does not enforce them.
        /// </summary>
        public const int MinCopyCount = 1;
        public const int MaxCopyCount = 999;

        #endregion Constants

        #region Fields
        /// <summary>
        /// Services are resolved on first use. The constructor's call to Initialize already touches
        /// the settings, data and printer services, so those three are resolved at construction.
        /// </summary>
        Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private PrintRange _print_Range;
        /// <summary>
        /// Office printers never load a saved copy count, so a new model for that group keeps this
        /// value of 1.
        /// </summary>
        private int _copyCount = MinCopyCount;
        private bool _isLabelCollate = true;
        private bool _isContentMirrored;
        private EPrintQualityOption _printQuality;
        private bool _isLabelCutRequired;
        private bool _isInvalidTextRange;
        private bool _isInvalidTextRangeForSheet = false;
        private bool _isOutOfRange;
        private bool _isOutOfRangeForSheet = false;
        /// <summary>
        /// Once a flag setter shows this icon, only a direct assignment to ShowErrorIcon or a new
        /// Initialize hides it again.
        /// </summary>
        private Visibility _showErrorIcon = Visibility.Hidden;
        /// <summary>
        /// Sorted, distinct row or sheet indices from the last parsed range; stays null until a
        /// range has been parsed.
        /// </summary>
        private List<int> _pageNumberList;
        private bool _isPrintSettingEnabled = false;
        /// <summary>
        /// Read only while IsPrintSettingEnabled is true; otherwise PrintingGroupType is derived
        /// from the current printer.
        /// </summary>
        private EPrintingGroup _printGroupType;
        /// <summary>
        /// Kept as a string, so the range checks convert it with Convert.ToInt32, which throws on
        /// non-numeric text.
        /// </summary>
        private string _totalSheetCount;
        private bool _showLabelPrintRange;
        #endregion Fields

        /// <summary>
        /// Runs Initialize right away, so a new instance starts with the saved settings for the
        /// current printer group.
        /// </summary>
        public PrintOptionsModel()
        {
            Initialize();
        }
        IApplicationSettings SettingsService { get { return this._applicationSettings.Value; } }
        IDataService DataService { get { return this._dataService.Value; } }
        IPrinterService PrinterService { get { return this._printerService.Value; } }
        ILabelTypeService LabelTypeService { get { return this._labelTypeService.Value; } }

        #region Public Methods
        /// <summary>
        /// Reloads the saved options for the current group. Each group reads only its own keys:
        /// office printers load just the range, the 4XL group loads no cut or mirror flag, and any
        /// field a group skips keeps its previous value.
        /// </summary>
        public void Initialize()
        {
            switch (PrintingGroupType)
            {
                case EPrintingGroup.XTLPrinters:
                    _print_Range = SettingsService.GetValue<PrintRange>(SettingsKeys.PRINT_RANGE);
                    _copyCount = SettingsService.GetValue<int>(SettingsKeys.PRINT_COPIES);
                    _isLabelCollate = SettingsService.GetValue<bool>(SettingsKeys.PRINT_COLLATING);                   
                    _isContentMirrored = SettingsService.GetValue<bool>(SettingsKeys.PRINT_MIRRORED_PRINTING);
                    _isLabelCutRequired = SettingsService.GetValue<bool>(SettingsKeys.PRINT_CUT_LABELS);
                    break;
                case EPrintingGroup.LabelWriter4XL:
                    _print_Range = SettingsService.GetValue<PrintRange>(SettingsKeys.PRINT_RANGE_4XL);
                    _copyCount = SettingsService.GetValue<int>(SettingsKeys.PRINT_COPIES_4XL);
                    _isLabelCollate = SettingsService.GetValue<bool>(SettingsKeys.PRINT_COLLATING_4XL);
                    _printQuality = SettingsService.GetValue<EPrintQualityOption>(SettingsKeys.PRINT_QUALITY_OPTION_4XL);
                    break;
                case EPrintingGroup.RhinoPrinter:
                    _print_Range = SettingsService.GetValue<PrintRange>(SettingsKeys.PRINT_RANGE_RHINO);
                    _copyCount = SettingsService.GetValue<int>(SettingsKeys.PRINT_COPIES_RHINO);
                    _isLabelCollate = SettingsService.GetValue<bool>(SettingsKeys.PRINT_COLLATING_RHINO);
                    _printQuality = SettingsService.GetValue<EPrintQualityOption>(SettingsKeys.PRINT_QUALITY_OPTION_Rhino);
                    _isLabelCutRequired = SettingsService.GetValue<bool>(SettingsKeys.PRINT_CUT_LABELS);
                    break;
                case EPrintingGroup.OfficePrinters:
                default:
                    _print_Range = SettingsService.GetValue<PrintRange>(SettingsKeys.PRINT_RANGE_OFFICE);
                    break;
            }
            // Clamps a missing or out-of-bounds saved value, so 0 becomes 1 and 1500 becomes 999.
            _copyCount = Math.Min(Math.Max(_copyCount, MinCopyCount), PrintOptionsModel.MaxCopyCount);
            // Snapshots the row count and current row so later range checks use the values from
            // when the options were opened.
            CachedDataServiceRowCount = DataService.CurrentDataTable.Rows.Count;
            CachedDataServiceCurrentRowIndex = DataService.CurrentRowIndex;
            // Resets the error state through the fields rather than the setters, so no change
            // notifications are raised here.
            _showErrorIcon = Visibility.Hidden;
            _isOutOfRange = false;
            _isOutOfRangeForSheet = false;
            _isInvalidTextRange = false;
            _isInvalidTextRangeForSheet = false;
            // The sheet count is set only for office printers and only when the sheet viewer has a
            // visual collection; otherwise the earlier value stays.
            if (this.PrintingGroupType.Equals(EPrintingGroup.OfficePrinters) && SheetLabelMediator.Instance.SheetVisualCollection != null)
            {
                _totalSheetCount = SheetLabelMediator.Instance.SheetVisualCollection.NumberOfSheets.ToString();
            }
        }
        #endregion Public Methods

        #region Public Properties
        /// <summary>
        /// true if setting temporarily, false if setting permanently
        /// </summary>
        public bool TemporarySettings { get; set; }

        /// <summary>
        /// Cached data row count, used to determine out of range.
        /// </summary>
        public int CachedDataServiceRowCount { get; set; }

        /// <summary>
        /// Stores the index of the Current row while printing.
        /// </summary>
        public int CachedDataServiceCurrentRowIndex { get; set; }

        /// <summary>
        /// Print ranges.
        /// </summary>
        public PrintRange Print_Range
        {
            get { return this._print_Range; }
            // Each group persists to its own range key. Office printers and any unknown group
            // share the office key.
            set
            {
                _print_Range = value;
                if (!TemporarySettings)
                {
                    switch (PrintingGroupType)
                    {
                        case EPrintingGroup.XTLPrinters:
                            SettingsService.SetValue(SettingsKeys.PRINT_RANGE, value);
                            break;
                        case EPrintingGroup.LabelWriter4XL:
                            SettingsService.SetValue(SettingsKeys.PRINT_RANGE_4XL, value);
                            break;
                        case EPrintingGroup.RhinoPrinter:
                            SettingsService.SetValue(SettingsKeys.PRINT_RANGE_RHINO, value);
                            break;
                        case EPrintingGroup.OfficePrinters:
                        default:
                            SettingsService.SetValue(SettingsKeys.PRINT_RANGE_OFFICE, value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Number of copies.
        /// </summary>
        public int CopyCount
        {
            get { return this._copyCount; }
            // No clamping happens here, and office printers have no copy key, so their count is
            // never saved.
            set
            {
                _copyCount = value;
                if (!TemporarySettings)
                    switch (PrintingGroupType)
                    {
                        case EPrintingGroup.XTLPrinters:
                            SettingsService.SetValue(SettingsKeys.PRINT_COPIES, value);
                            break;
                        case EPrintingGroup.LabelWriter4XL:
                            SettingsService.SetValue(SettingsKeys.PRINT_COPIES_4XL, value);
                            break;
                        case EPrintingGroup.RhinoPrinter:
                            SettingsService.SetValue(SettingsKeys.PRINT_COPIES_RHINO, value);
                            break;
                        default:
                            break;
                    }
            }
        }

        /// <summary>
        /// Collate label option.
        /// </summary>
        public bool IsLabelCollate
        {
            get { return this._isLabelCollate; }
            set
            {
                _isLabelCollate = value;
                if (!TemporarySettings)
                    switch (PrintingGroupType)
                    {
                        case EPrintingGroup.XTLPrinters:
                            SettingsService.SetValue(SettingsKeys.PRINT_COLLATING, value);
                            break;
                        case EPrintingGroup.LabelWriter4XL:
                            SettingsService.SetValue(SettingsKeys.PRINT_COLLATING_4XL, value);
                            break;
                        case EPrintingGroup.RhinoPrinter:
                            SettingsService.SetValue(SettingsKeys.PRINT_COLLATING_RHINO, value);
                            break;
                        default:
                            break;
                    }
            }
        }

        /// <summary>
        /// Mirror Content printing.
        /// </summary>
        public bool IsContentMirrored
        {
            get { return this._isContentMirrored; }
            set
            {
                // Mirroring, like the cut flag below, uses one key shared by every printer group.
                _isContentMirrored = value;
                if (!TemporarySettings)
                    SettingsService.SetValue(SettingsKeys.PRINT_MIRRORED_PRINTING, value);
            }
        }

        /// <summary>
        /// Print quality
        /// </summary>
        public EPrintQualityOption Print_Quality
        {
            get { return this._printQuality; }
            // Every set writes to the 4XL quality key, whatever TemporarySettings holds, and then
            // raises change notification.
            set
            {
                _printQuality = value;
                SettingsService.SetValue(SettingsKeys.PRINT_QUALITY_OPTION_4XL, value);
                OnPropertyChanged("Print_Quality");
            }
        }

        /// <summary>
        /// Cut auto after print.
        /// </summary>
        public bool IsLabelCutRequired
        {
            get { return this._isLabelCutRequired; }
            set
            {
                _isLabelCutRequired = value;
                if (!TemporarySettings)
                    SettingsService.SetValue(SettingsKeys.PRINT_CUT_LABELS, value);
            }
        }

        /// <summary>
        /// Gets or sets the flag for Invalid PageRange.
        /// </summary>
        public bool IsInvalidTextRange
        {
            get { return this._isInvalidTextRange; }
            set
            {
                this._isInvalidTextRange = value;
                // Setting the flag to true shows the error icon, but clearing it does not hide the
                // icon; the same holds for the three other range flags.
                if (this._isInvalidTextRange)
                    this.ShowErrorIcon = Visibility.Visible;
                OnPropertyChanged("IsInvalidTextRange");
            }
        }

        /// <summary>
        /// Gets or sets the flag for Invalid PageRange.
        /// </summary>
        public bool IsInvalidTextRangeForSheet
        {
            get { return this._isInvalidTextRangeForSheet; }
            set
            {
                this._isInvalidTextRangeForSheet = value;
                if (this._isInvalidTextRangeForSheet)
                    this.ShowErrorIcon = Visibility.Visible;
                OnPropertyChanged("IsInvalidTextRangeForSheet");
            }
        }

        /// <summary>
        /// Gets or sets an error icon for  PageRange.
        /// </summary>
        public Visibility ShowErrorIcon
        {
            get { return this._showErrorIcon; }
            set
            {
                this._showErrorIcon = value;
                OnPropertyChanged("ShowErrorIcon");
            }
        }

        /// <summary>
        /// Gets or Sets the flag for Selected Page Range is out of bound.
        /// </summary>
        public bool IsOutOfRange
        {
            get { return this._isOutOfRange; }
            set
            {
                this._isOutOfRange = value;
                if (this._isOutOfRange)
                    this.ShowErrorIcon = Visibility.Visible;
                OnPropertyChanged("IsOutOfRange");
            }
        }

        /// <summary>
        /// Gets or Sets the flag for Selected Page Range is out of bound.
        /// </summary>
        public bool IsOutOfRangeForSheet
        {
            get { return this._isOutOfRangeForSheet; }
            set
            {
                this._isOutOfRangeForSheet = value;
                if (this._isOutOfRangeForSheet)
                    this.ShowErrorIcon = Visibility.Visible;
                OnPropertyChanged("IsOutOfRangeForSheet");
            }
        }

        public List<int> PageNumberList
        {
            get { return this._pageNumberList; }
            set
            {
                this._pageNumberList = value;
                OnPropertyChanged("PageNumberList");
            }
        }

        public bool IsPrintSettingEnabled
        {
            get { return this._isPrintSettingEnabled; }
            set
            {
                this._isPrintSettingEnabled = value;
                OnPropertyChanged("IsPrintSettingEnabled");
            }
        }

        /// <summary>
        /// A pinned value is returned only while IsPrintSettingEnabled is true. Otherwise the type
        /// of the current printer decides the group.
        /// </summary>
        public EPrintingGroup PrintingGroupType
        {
            get { 
                    if(IsPrintSettingEnabled)
                    {
                        return this._printGroupType;
                    }
                    else
                    {
                        // Arms are tried in order, so a printer that implements ISheetPrinter
                        // counts as an office printer even if it matches a later interface. The
                        // discard also catches a null printer, which falls to LabelWriter4XL.
                        return this.PrinterService.CurrentPrinter switch 
                        {
                          ISheetPrinter => EPrintingGroup.OfficePrinters,
                          IXTLPrinter => EPrintingGroup.XTLPrinters,
                          IRhinoPrinter => EPrintingGroup.RhinoPrinter,
                          _ => EPrintingGroup.LabelWriter4XL
                        };
                    }
                }
            set { this._printGroupType = value; }
        }

        public bool IsXTL500 => this.PrinterService.CurrentPrinter.PrinterModel.Contains("500");

        public string TotalSheetCount
        {
            get { return this._totalSheetCount; }
            set
            {
                this._totalSheetCount = value;
                OnPropertyChanged("TotalSheetCount");
            }
        }

        /// <summary>
        /// Each set also runs UpdateSheetCount, which can replace the data table held by
        /// SheetLabelMediator.
        /// </summary>
        public bool ShowLabelPrintRange
        {
            get { return this._showLabelPrintRange; }
            set
            {
                _showLabelPrintRange = value;
                UpdateSheetCount();
                OnPropertyChanged("ShowLabelPrintRange");
            }
        }

        private IPrinterDescriptor _selectedOfficePrinter;
        public IPrinterDescriptor SelectedOfficePrinter
        {
            get { return this._selectedOfficePrinter; }
            set
            {
                this._selectedOfficePrinter = value;
                OnPropertyChanged("SelectedOfficePrinter");
            }
        }

        public DYMOPrintAnalytics PrintAnalytics { get; set; }
        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Validates the typed range and stores the parsed indices, setting the flags that belong
        /// to the current group. Only office and XTL groups get flags; other groups only update
        /// PageNumberList. Returns the input unchanged in every case.
        /// </summary>
        public string VerifyLabelRange(string val)
        {
            try
            {
                //Remove white space
                string valStripped = val;
                // Strips all whitespace first, so "1, 3-5" and "1,3-5" parse the same way.
                valStripped = Regex.Replace(valStripped, @"\s+", "");
                if (LabelRangeHelper.LabelRangeRegex.Match(valStripped).Success)
                {
                    // Duplicates are removed and the list is sorted, so the last element is the
                    // largest index. That single element decides the out-of-range check.
                    List<int> pagelist = LabelRangeHelper.ProcessList(valStripped).Distinct().ToList();
                    pagelist.Sort();
                    if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                    {
                        if (ShowLabelPrintRange)
                        {
                            // Compares indices against the cached row count with >=, so with 5
                            // rows an index of 4 is in range and 5 is out.
                            IsOutOfRangeForSheet = pagelist[pagelist.Count - 1] >= CachedDataServiceRowCount;
                        }
                        else
                        {
                            // When sheets rather than labels are being chosen, the bound is the
                            // sheet count. Convert.ToInt32 turns a null count into 0, which marks
                            // any index as out of range.
                            IsOutOfRangeForSheet = pagelist[pagelist.Count - 1] >= Convert.ToInt32(TotalSheetCount);
                        }
                        IsInvalidTextRangeForSheet = false;
                        if (!IsOutOfRangeForSheet)
                            ShowErrorIcon = Visibility.Hidden;
                        
                    }
                    else if (PrintingGroupType.Equals(EPrintingGroup.XTLPrinters))
                    {
                        IsOutOfRange = pagelist[pagelist.Count - 1] >= CachedDataServiceRowCount;
                        IsInvalidTextRange = false;
                        if (!IsOutOfRange)
                            ShowErrorIcon = Visibility.Hidden;
                    }
                    // The list is stored even when it is out of range, so a later
                    // CreateNewDataTableForSheet may receive indices past the table.
                    PageNumberList = pagelist;
                }
                else
                {
                    // Text that fails the range pattern sets only the invalid-text flag. The
                    // out-of-range flags and PageNumberList are left as they were.
                    if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                    {
                        IsInvalidTextRangeForSheet = true;
                    }
                    else if (PrintingGroupType.Equals(EPrintingGroup.XTLPrinters))
                    {
                        IsInvalidTextRange = true;
                    }
                }
                return val;
            }
            catch
            {
                // An empty parse result, a failing conversion, or any other exception ends up here
                // and is reported as out of range.
                if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                {
                    IsOutOfRangeForSheet = true;
                }
                else if (PrintingGroupType.Equals(EPrintingGroup.XTLPrinters))
                {
                    IsOutOfRange = true;
                }
                return val;
            }
        }
        /// <summary>
        /// Performs the same parse as VerifyLabelRange but leaves the flags alone, returning only
        /// the icon state. It still replaces PageNumberList as a side effect.
        /// </summary>
        public Visibility DisplayErrorIcon(string val)
        {
            //Remove White space
            try
            {
                string valStripped = val;
                valStripped = Regex.Replace(valStripped, @"\s+", "");
                if (LabelRangeHelper.LabelRangeRegex.Match(valStripped).Success)
                {
                    var pagelist = LabelRangeHelper.ProcessList(valStripped).Distinct().ToList();
                    pagelist.Sort();
                    var isOutOfRange = false;
                    // The sheet count is the bound only for office printers choosing sheets. Every
                    // other case, including non-office groups, checks against the cached row
                    // count.
                    if (!ShowLabelPrintRange && PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                    {
                        isOutOfRange = pagelist[pagelist.Count - 1] >= Convert.ToInt32(TotalSheetCount);
                    }
                    else
                    {
                        isOutOfRange =  pagelist[pagelist.Count - 1] >= CachedDataServiceRowCount;
                    }
                    PageNumberList = pagelist;
                    return isOutOfRange ? Visibility.Visible : Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            catch { return Visibility.Visible; }
        }

        /// <summary>
        /// Builds the subset table from PageNumberList and hands it to the shared
        /// SheetLabelMediator; PageNumberList must already hold valid row indices.
        /// </summary>
        public void CreateNewDataTableForSheet()
        {
            var dataTableForPrinting = CreateDataTableForPrinting(PageNumberList);
            SheetLabelMediator.Instance.DataTable= dataTableForPrinting;
        }

        /// <summary>
        /// Returns early while IsPrintSettingEnabled is set. Otherwise it picks the table for the
        /// sheet viewer and then reads its sheet count, so the count is taken after the new table
        /// is assigned.
        /// </summary>
        public void UpdateSheetCount()
        {
            if(IsPrintSettingEnabled)
            {
              return;
            }
            // Only a parsed label range other than All uses the subset; choosing sheets, All, or an
            // unparsed range restores the full current table.
            if (ShowLabelPrintRange && Print_Range != PrintRange.All && PageNumberList != null)
            {
                CreateNewDataTableForSheet();
                TotalSheetCount = SheetLabelMediator.Instance.SheetVisualCollection.NumberOfSheets.ToString();
            }
            else
            {
                SheetLabelMediator.Instance.DataTable = DataService.CurrentDataTable;
                TotalSheetCount = SheetLabelMediator.Instance.SheetVisualCollection.NumberOfSheets.ToString();
            }
        }

        public int CurrentDataTableRowsCount => DataService.CurrentDataTable.Rows.Count;

        public int CurrentRowIndex => DataService.CurrentRowIndex;

        public bool SupportsMultiLabel => LabelTypeService.CurrentLabelType.SupportsMultiLabel;

        /// <summary>
        /// Picks the cheaper way to build the subset. For example, 10 of 100 rows gives a ratio of
        /// 0.1 and grows a new table, while 80 of 100 gives 0.8 and trims a copy.
        /// </summary>
        private DataTable CreateDataTableForPrinting(List<int> pageNumberList)
        {
            var rowsList = pageNumberList;
            // With an empty data table the divisor is 0, so the ratio is NaN or infinity; both
            // fail the test below and take the trim path.
            double ratio = rowsList.Count / (double)DataService.CurrentDataTable.Rows.Count;
            if (ratio < 0.5)
                return GrowNewDataTable(rowsList);
            else
                return TrimPopulatedDataTable(rowsList);
        }

        /// <summary>
        /// Starts from a schema-only clone and imports the chosen rows in list order, which is
        /// ascending after the sort in the range checks.
        /// </summary>
        private DataTable GrowNewDataTable(List<int> pageList)
        {
            DataTable table = DataService.CurrentDataTable.Clone();
            foreach (var item in pageList.Where(i => i < DataService.CurrentDataTable.Rows.Count))
                table.ImportRow(DataService.CurrentDataTable.Rows[item]);

            return table;
        }

        /// <summary>
        /// Copies the whole table and deletes every row whose index is not in the list, keeping the
        /// rows in table order.
        /// </summary>
        private DataTable TrimPopulatedDataTable(List<int> pageList)
        {
            DataTable table = DataService.CurrentDataTable.Copy();
            // Walks backward so removing a row does not shift the indices of rows still to be
            // checked.
            for (int i = (table.Rows.Count - 1); i >= 0; i--)
            {
                if (!pageList.Contains(i))
                {
                    table.Rows.Remove(table.Rows[i]);
                }
            }
            return table;
        }

        #endregion Private Methods

        #region ICloneable Members

        /// <summary>
        /// Produces a working copy for a print job. The copy's constructor first loads saved
        /// settings, and the initializer then overwrites them with this instance's values.
        /// </summary>
        public object Clone()
        {
            // TemporarySettings is assigned first so the setters that follow do not write to saved
            // settings, apart from Print_Quality, which always writes. PageNumberList is assigned
            // before ShowLabelPrintRange, whose setter runs UpdateSheetCount with the copied list.
            // The list itself is shared by reference, not duplicated.
            return new PrintOptionsModel()
            {
                TemporarySettings = true,
                CopyCount = this.CopyCount,
                Print_Range = this.Print_Range,
                IsLabelCollate = this.IsLabelCollate,
                IsContentMirrored = this.IsContentMirrored,
                IsLabelCutRequired = this.IsLabelCutRequired,
                CachedDataServiceRowCount = this.CachedDataServiceRowCount,
                CachedDataServiceCurrentRowIndex = this.CachedDataServiceCurrentRowIndex,
                PageNumberList = this.PageNumberList,
                SelectedOfficePrinter = this.SelectedOfficePrinter,
                ShowLabelPrintRange = this.ShowLabelPrintRange,
                Print_Quality = this.Print_Quality
            };
        }
        #endregion ICloneable Members
    }
}
