/*
 * A WPF view model for a print options dialog. It passes almost every setting through to a
 * PrintOptionsModel it creates itself, and it raises change notifications so that bound controls
 * and their icons refresh. The constructor subscribes to the model's PropertyChanged and re-raises
 * chosen notifications, sometimes widening them: a quality change also refreshes the quality icon
 * and caption. The range text LabelSets is rebuilt by UpdateLabelSets whenever the range mode, the
 * label-versus-sheet switch or a reset changes it. It counts data rows or sheets depending on
 * ShowLabelPrintRange and PrintingGroupType. Each image property builds a fresh BitmapImage from a
 * pack URI, and each command is created lazily and hands text box input to the model's range
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.Controls.SheetLabelViewerControl;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.Common;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Resources.Localization;

namespace DYMO.Rhino.Common.Printing
{
    [DYMOExport(typeof (PrintOptionViewModel),false)]
    public class PrintOptionViewModel : BaseViewModel, IDialogContent, IWindowContent
    {
        /// <summary>
        /// Holds the list returned by the most recent read of PrintRangeList; every read rebuilds
        /// it, so it never serves as a cache.
        /// </summary>
        private List<PrintRangeWrapper> _printRangeList;
        /// <summary>
        /// Backing field for LabelSets. It starts empty, and the setter stores empty or null values
        /// without sending them to the model for verification.
        /// </summary>
        private string _labelSets = "";
        private bool _showCopyCountHb;
        /// <summary>
        /// Starts at UnknownOption, which HasCopyCountInputError treats as no error, so the copy
        /// count hint stays hidden until a real error type is set.
        /// </summary>
        private InCompatibleDataSelectionType _inCompatibleDataErrorType = InCompatibleDataSelectionType.UnknownOption;
        /// <summary>
        /// Pack URIs for images in the assembly's resources. The image properties below choose one
        /// of them from the current setting and load it on every read.
        /// </summary>
        public const string imageCollate = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/Collate.png";
        public const string imageNoCollate = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/NoCollate.png";

        public  const string imagePrintAll =
            "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/PrintAll.png";

        public const string imagePrintCurrent =
            "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/PrintCurrent.png";

        public const string imagePrintInRange =
            "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/PrintInRange.png";

        public const string imageCutLabel =
            "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/CutLabel.png";

        public const string imageNoCut = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/NoCutLabel.png";

        public const string imageSheetPrintAll =
          "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/AllSheetImage.png";

        public const string imageSheetPrintCurrent =
           "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/CurrentSheetImage.png";

        public const string imageSheetPrintInRange =
           "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/RangeSheetImage.png";

        public const string imageAutoQuality =
          "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/AutoPrintLabelIcon.png";

        public const string imageHighQuality =
           "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/HighQualityPrintLabelIcon.png";

        public const string imageHighSpeed =
           "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/HighSpeedPrintLabelIcon.png";
        /// <summary>
        /// Passed to PrintRangeHelper.CreatePrintRangeList on each read of PrintRangeList; it
        /// defaults to true.
        /// </summary>
        private bool _showDefaultText = true;


        #region Constructor

        /// <summary>
        /// Creates its own model, so this instance owns the model's state. The subscription is
        /// attached before UpdateLabelSets so that changes the model raises later reach the view.
        /// </summary>
        public PrintOptionViewModel()
        {
            Model = new PrintOptionsModel();
            // Maps model notifications onto this class's notifications. Property names with no
            // case here are dropped. A new model property that the view binds through this class
            // therefore needs a case here or an explicit OnPropertyChanged in its setter.
            Model.PropertyChanged += ((o, a) =>
            {
                switch (a.PropertyName)
                {
                    case "IsInvalidTextRange":
                        OnPropertyChanged(a.PropertyName);
                        return;
                    // The out-of-range message embeds the current upper bound. It is refreshed
                    // with the flag so that the text shown matches the count being checked
                    // against.
                    case "IsOutOfRange":
                        OnPropertyChanged(a.PropertyName);
                        OnPropertyChanged("OutOfRangeMSG");
                        return;
                    case "IsInvalidTextRangeForSheet":
                        OnPropertyChanged(a.PropertyName);
                        return;
                    case "IsOutOfRangeForSheet":
                        OnPropertyChanged(a.PropertyName);
                        OnPropertyChanged("OutOfRangeMSG");
                        return;
                    case "PageNumberList":
                        OnPropertyChanged("PageNumberList");
                        return;
                    case "ShowErrorIcon":
                        OnPropertyChanged("ShowErrorIcon");
                        return;
                    // The quality icon and caption are both derived from Print_Quality, so they
                    // are refreshed together with it.
                    case "Print_Quality":
                        OnPropertyChanged("Print_Quality");
                        OnPropertyChanged("PrintQualityImageSource");
                        OnPropertyChanged("PrintQualityText");
                        break;
                    // Switching between label and sheet ranges changes which range options exist
                    // and what LabelSets counts, so the list, the range and the text are all
                    // refreshed. UpdateLabelSets runs before LabelSets is announced so that the
                    // view reads the rebuilt value.
                    case "ShowLabelPrintRange":
                        OnPropertyChanged("PrintRangeList");
                        OnPropertyChanged("Print_Range");
                        UpdateLabelSets(Print_Range);
                        OnPropertyChanged("LabelSets");
                        break;
                    case "TotalSheetCount":
                        OnPropertyChanged("TotalSheetCount");
                        break;
                }
            });
            // Seeds LabelSets from the model's initial range so the range box has a default text
            // on first display.
            UpdateLabelSets(this.Print_Range);
        }
        #endregion

        #region Public_Methods
        public bool ShowLabelPrintRange
        {
            get { return Model.ShowLabelPrintRange; }
            set
            {
                Model.ShowLabelPrintRange = value;
                OnPropertyChanged("ShowLabelPrintRange");
            }
        }

        /// <summary>
        /// The getter sets the static PrintRangeHelper.ShowSheetRange before building the list, so
        /// sheet ranges are offered only for office printers with label ranges switched off. The
        /// flag is static, so any other user of the helper sees the value left by the last read
        /// here.
        /// </summary>
        public List<PrintRangeWrapper> PrintRangeList
        {
            get
            {
                // When this condition fails, the printer is an office printer and label ranges are
                // off. That is exactly the case the else-if below handles.
                if (ShowLabelPrintRange || !PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                {
                    PrintRangeHelper.ShowSheetRange = false;
                }
                else if(PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                {
                    PrintRangeHelper.ShowSheetRange = true;
                }
                _printRangeList = PrintRangeHelper.CreatePrintRangeList(ShowDefaultText);
                return _printRangeList;
            }
        }

        /// <summary>
        /// Only the custom Range mode shows the range text box; All, Current and every other value
        /// collapse it.
        /// </summary>
        public Visibility IsPrintRangeVisible
        {
            get { return (Print_Range != PrintRange.Range) ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// Fills the localized message with 1 and an upper bound. In label mode the bound is the
        /// data row count, so 25 rows give "1" and "25"; office printers in sheet mode use
        /// TotalSheetCount instead.
        /// </summary>
        public string OutOfRangeMSG
        {
            get
            {
                if (ShowLabelPrintRange || !PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                {
                    return string.Format(PrintOptionsLoc.OutOfRangeMSG, "1",
                        Model.CurrentDataTableRowsCount.ToString());
                }
                if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
                {
                    return String.Format(PrintOptionsLoc.OutOfRangeMSG, "1", TotalSheetCount);
                }
                return string.Empty;
            }
        }

        public bool IsXTL500
        {
            get { return Model.IsXTL500; }
        }

        /// <summary>
        /// Kept as a string because it is concatenated directly into range text such as "1-"
        /// followed by the count.
        /// </summary>
        public string TotalSheetCount
        {
            get { return Model.TotalSheetCount; }
            set
            {
                Model.TotalSheetCount = value;
                OnPropertyChanged("TotalSheetCount");
            }
        }

        /// <summary>
        /// Returns the localized text before its first colon. If there is no colon, Split yields
        /// the whole string unchanged.
        /// </summary>
        public string Labels
        {
            get { return PrintOptionsLoc.Labels.Split(':')[0]; }
        }

        /// <summary>
        /// Builds the default range text for the current mode. In label mode, All and Range give
        /// "1-N" for N data rows, and Current gives the current row as a 1-based value, so row
        /// index 4 shows "5". Sheet mode (an office printer with label ranges off) does the same
        /// with sheets. If the sheet collection is null in sheet mode, LabelSets is left as it was.
        /// Every assignment goes through the LabelSets setter and therefore through model
        /// verification.
        /// </summary>
        private void UpdateLabelSets(PrintRange pRange)
        {
            if (ShowLabelPrintRange || !PrintingGroupType.Equals(EPrintingGroup.OfficePrinters))
            {
                switch (pRange)
                {
                    case PrintRange.All:
                        LabelSets = "1-" + Model.CurrentDataTableRowsCount.ToString();
                        break;
                    case PrintRange.Current:
                        LabelSets = (Model.CurrentRowIndex + 1).ToString();
                        break;
                    default:
                        LabelSets = "1-" + Model.CurrentDataTableRowsCount.ToString();
                        break;
                }
            }
            else if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters) && SheetLabelMediator.Instance.SheetVisualCollection != null)
            {
                switch (pRange)
                {
                    case PrintRange.All:
                        LabelSets = "1-" + TotalSheetCount;
                        break;
                    case PrintRange.Current:
                        // The current data row is mapped to its sheet, and one is added before
                        // display, in the same way as the row index in label mode.
                        LabelSets = (SheetLabelMediator.Instance.SheetVisualCollection.SheetNumberForDataRowIndex(Model.CurrentRowIndex)+1).ToString();
                        break;
                    default:
                        LabelSets = "1-" + TotalSheetCount;
                        break;
                }
            }
        }

        public string LabelSets
        {
            get { return _labelSets; }
            set
            {
                // Non-empty text is replaced by whatever Model.VerifyLabelRange returns, so the
                // stored value can differ from the value assigned. Null or empty is stored as
                // given.
                _labelSets = !string.IsNullOrEmpty(value) ? Model.VerifyLabelRange(value) : value;
                OnPropertyChanged("LabelSets");
            }
        }

        /// <summary>
        /// Prefers the data row count when it is above 1. If not, and the model supports multiple
        /// labels, it uses the edit frame's label count when that is above 1. Otherwise it falls
        /// back to the row count. For example, 1 row and 3 current labels with multi-label support
        /// yield "3". The label sequence is enumerated twice on that path.
        /// </summary>
        public string TotalLabelCount
        {
            get
            {
                if (Model.CurrentDataTableRowsCount > 1)
                    return Model.CurrentDataTableRowsCount.ToString();

                if (Model.SupportsMultiLabel && (LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabels != null) && (LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabels.Count() > 1))
                    return LabelEditFrameMediator.Instance.LabelEditFrame.CurrentLabels.Count().ToString();

                return Model.CurrentDataTableRowsCount.ToString();
            }
        }

        public PrintOptionsModel Model { get; set; }

        public bool ShowCopyCountHB
        {
            get { return _showCopyCountHb; }
            set
            {
                _showCopyCountHb = value;
                OnPropertyChanged("ShowCopyCountHB");
            }
        }

        /// <summary>
        /// A copy count error type turns the hint on, but a non-error type never turns it off.
        /// Callers therefore hide the hint themselves, as ResetToDefaults does.
        /// </summary>
        public InCompatibleDataSelectionType InCompatibleDataErrorType
        {
            get { return _inCompatibleDataErrorType; }
            set
            {
                _inCompatibleDataErrorType = value;
                OnPropertyChanged("InCompatibleDataErrorType");

                if (HasCopyCountInputError)
                {
                    ShowCopyCountHB = true;
                }
            }
        }

        /// <summary>
        /// Only the max copies and max labels selections count as copy count input errors; every
        /// other value, UnknownOption included, does not.
        /// </summary>
        public bool HasCopyCountInputError
        {
            get
            {
                return (InCompatibleDataErrorType == InCompatibleDataSelectionType.SelectMaxCopies ||
                        InCompatibleDataErrorType == InCompatibleDataSelectionType.SelectMaxLabels);
            }
        }

        public void ClearCopyCountInputError()
        {
            InCompatibleDataErrorType = InCompatibleDataSelectionType.UnknownOption;
        }

        /// <summary>
        /// Reinitializes the model and then announces every setting property so that all bound
        /// controls and icons read again. The error type is cleared first; the hint is hidden
        /// afterwards because clearing alone leaves it as it was. Last, LabelSets is rebuilt from
        /// the range the model now holds.
        /// </summary>
        public void ResetToDefaults()
        {
            Model.Initialize();
            OnPropertyChanged("Print_Range");
            OnPropertyChanged("PrintRangeImageSource");
            OnPropertyChanged("SheetRangeImageSource");
            OnPropertyChanged("IsPrintRangeVisible");
            OnPropertyChanged("CollateImageSource");
            OnPropertyChanged("CutLabelsImageSource");
            OnPropertyChanged("PrintQualityImageSource");
            OnPropertyChanged("PrintQualityText");
            OnPropertyChanged("CopyCount");
            OnPropertyChanged("IsLabelCollate");
            OnPropertyChanged("IsContentMirrored");
            OnPropertyChanged("Print_Quality");
            OnPropertyChanged("IsLabelCutRequired");

            ClearCopyCountInputError();
            ShowCopyCountHB = false;
            UpdateLabelSets(Model.Print_Range);
        }

        /// <summary>
        /// Passes straight through to the model without raising a change notification.
        /// </summary>
        public bool TemporarySettings
        {
            get { return Model.TemporarySettings; }
            set { Model.TemporarySettings = value; }
        }

        /// <summary>
        /// The range is stored in the model first because UpdateLabelSets and the dependent
        /// properties read it back from there. Then the range, both range icons, the box visibility
        /// and the rebuilt text are announced.
        /// </summary>
        public PrintRange Print_Range
        {
            get { return Model.Print_Range; }
            set
            {
                Model.Print_Range = value;
                UpdateLabelSets(Model.Print_Range);
                OnPropertyChanged("Print_Range");
                OnPropertyChanged("PrintRangeImageSource");
                OnPropertyChanged("IsPrintRangeVisible");
                OnPropertyChanged("LabelSets");
                OnPropertyChanged("SheetRangeImageSource");
            }
        }

        public int CopyCount
        {
            get { return Model.CopyCount; }
            set
            {
                Model.CopyCount = value;
                OnPropertyChanged("CopyCount");
            }
        }

        public bool IsLabelCollate
        {
            get { return Model.IsLabelCollate; }
            set
            {
                Model.IsLabelCollate = value;
                OnPropertyChanged("IsLabelCollate");
                OnPropertyChanged("CollateImageSource");
            }
        }

        public bool IsContentMirrored
        {
            get { return Model.IsContentMirrored; }
            set
            {
                Model.IsContentMirrored = value;
                OnPropertyChanged("IsContentMirrored");
            }
        }

        public bool IsLabelCutRequired
        {
            get { return Model.IsLabelCutRequired; }
            set
            {
                Model.IsLabelCutRequired = value;
                OnPropertyChanged("IsLabelCutRequired");
                OnPropertyChanged("CutLabelsImageSource");
            }
        }

        /// <summary>
        /// Changing this does not announce PrintRangeList, so a list already bound keeps its old
        /// entries until that notification is raised elsewhere.
        /// </summary>
        public bool ShowDefaultText
        {
            get { return _showDefaultText; }
            set
            {
                _showDefaultText = value;
                OnPropertyChanged("ShowDefaultText"); 
            }
        }

       

        public bool IsInvalidTextRangeForSheet
        {
            get { return Model.IsInvalidTextRangeForSheet; }
            set
            {
                Model.IsInvalidTextRangeForSheet = value;
                OnPropertyChanged("IsInvalidTextRangeForSheet");
            }
        }

        public bool IsInvalidTextRange
        {
            get { return Model.IsInvalidTextRange; }
            set
            {
                Model.IsInvalidTextRange = value;
                OnPropertyChanged("IsInvalidTextRange");
            }
        }

        public Visibility ShowErrorIcon
        {
            get { return Model.ShowErrorIcon; }
            set
            {
                Model.ShowErrorIcon = value;
                OnPropertyChanged("ShowErrorIcon");
            }
        }

        public bool IsOutOfRange
        {
            get { return Model.IsOutOfRange; }
            set
            {
                Model.IsOutOfRange = value;
                OnPropertyChanged("IsOutOfRange");
            }
        }

        

        public bool IsOutOfRangeForSheet
        {
            get { return Model.IsOutOfRangeForSheet; }
            set
            {
                Model.IsOutOfRangeForSheet = value;
                OnPropertyChanged("IsOutOfRangeForSheet");
            }
        }

        /// <summary>
        /// The model's list is passed through by reference; the model can also announce changes,
        /// and the constructor's handler forwards them.
        /// </summary>
        public List<int> PageNumberList
        {
            get { return Model.PageNumberList; }
            set
            {
                Model.PageNumberList = value;
                OnPropertyChanged("PageNumberList");
            }
        }

        public IPrinterDescriptor SelectedOfficePrinter
        {
            get { return Model.SelectedOfficePrinter; }
            set
            {
                Model.SelectedOfficePrinter = value;
                OnPropertyChanged("SelectedOfficePrinter");
            }
        }

        public EPrintingGroup PrintingGroupType
        {
            get { return Model.PrintingGroupType; }
            set
            {
                Model.PrintingGroupType = value;
                OnPropertyChanged("PrintingGroupType");
            }
        }

        public bool IsPrintSettingEnabled
        {
            get { return Model.IsPrintSettingEnabled; }
            set
            {
                Model.IsPrintSettingEnabled = value;
                OnPropertyChanged("IsPrintSettingEnabled");
            }
        }

        /// <summary>
        /// Builds a new collection on every read, so each read hands bindings a separate instance.
        /// </summary>
        public ObservableCollection<PrintingQualityWrapper> PrintingQualityView
        {
            get { return PrintingQualityHelper.CreatePrintingQualityList(); }
        }

        public EPrintQualityOption Print_Quality
        {
            get { return Model.Print_Quality; }
            set
            {
                Model.Print_Quality = value;
                OnPropertyChanged("Print_Quality");
                OnPropertyChanged("PrintQualityImageSource");
                OnPropertyChanged("PrintQualityText");
            }
        }

        /// <summary>
        /// HighSpeed and Auto have their own captions. Every other value shows the high-quality
        /// caption, which matches the default in PrintQualityImageSource.
        /// </summary>
        public string PrintQualityText
        {
            get
            {
                return Print_Quality == EPrintQualityOption.HighSpeed ? PrintOptionsLoc.PrintHighSpeedText : (Print_Quality == EPrintQualityOption.Auto ? PrintOptionsLoc.PrintAutoText : PrintOptionsLoc.PrintHighQualityText);
            }
        }
        #endregion

        #region Images

        /// <summary>
        /// Builds and loads a new image on every read. The URI is set between BeginInit and EndInit
        /// so the image initializes with its source already in place.
        /// </summary>
        public BitmapImage CollateImageSource
        {
            get
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = IsLabelCollate ? new Uri(imageCollate) : new Uri(imageNoCollate);
                image.EndInit();
                return image;
            }
        }

        /// <summary>
        /// Range icon for sheet printing. Range, and any value other than All or Current, falls to
        /// the in-range image.
        /// </summary>
        public BitmapImage SheetRangeImageSource
        {
            get
            {
                var image = new BitmapImage();
                image.BeginInit();
                switch (Print_Range)
                {
                    case PrintRange.All:
                        image.UriSource = new Uri(imageSheetPrintAll);
                        break;
                    case PrintRange.Current:
                        image.UriSource = new Uri(imageSheetPrintCurrent);
                        break;
                    default:
                        image.UriSource = new Uri(imageSheetPrintInRange);
                        break;
                }
                image.EndInit();
                return image;
            }
        }

        /// <summary>
        /// The same mapping as SheetRangeImageSource, using the label range icons instead of the
        /// sheet ones.
        /// </summary>
        public BitmapImage PrintRangeImageSource
        {
            get
            {
                var image = new BitmapImage();
                image.BeginInit();
                switch (Print_Range)
                {
                    case PrintRange.All:
                        image.UriSource = new Uri(imagePrintAll);
                        break;
                    case PrintRange.Current:
                        image.UriSource = new Uri(imagePrintCurrent);
                        break;
                    default:
                        image.UriSource = new Uri(imagePrintInRange);
                        break;
                }
                image.EndInit();
                return image;
            }
        }

        public BitmapImage CutLabelsImageSource
        {
            get
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = IsLabelCutRequired ? new Uri(imageCutLabel) : new Uri(imageNoCut);
                image.EndInit();
                return image;
            }
        }

        /// <summary>
        /// The default branch covers HighQuality and any option with no case of its own.
        /// </summary>
        public BitmapImage PrintQualityImageSource
        {
            get
            {
                var image = new BitmapImage();
                image.BeginInit();
                switch (Print_Quality)
                {
                    case EPrintQualityOption.HighSpeed:
                        image.UriSource = new Uri(imageHighSpeed);
                        break;
                    case EPrintQualityOption.Auto:
                        image.UriSource = new Uri(imageAutoQuality);
                        break;
                    default:
                        image.UriSource = new Uri(imageHighQuality);
                        break;
                }
                image.EndInit();
                return image;
            }
        }

        #endregion

        #region IDialogContent

        public string ActionName
        {
            get { return PrintOptionsLoc.PrintOptionsAction; }
        }

        public string CancelName
        {
            get { return PrintOptionsLoc.Cancel; }
        }

        public string Title
        {
            get { return PrintOptionsLoc.PrintOptionsTitle; }
        }

        public string LearnMoreLink
        {
            get { return null; }
        }

        /// <summary>
        /// The dialog action is allowed whatever the state of the range and copy count error flags.
        /// </summary>
        public bool CanExecute()
        {
            return true;
        }

        #endregion

        #region TextChangedCommand

        private DelegateCommand<object> _textChangedCommand;
        /// <summary>
        /// The command is created on first read and reused afterwards, so every binding shares one
        /// instance.
        /// </summary>
        public ICommand TextChangedCommand
        {
            get
            {
                return _textChangedCommand ??
                       (_textChangedCommand = new DelegateCommand<object>(TextChanged));
            }
        }

        /// <summary>
        /// Expects a TextBox as the parameter; any other non-null object makes the cast throw. The
        /// model decides from the text whether the error icon shows. If it does, focus returns to
        /// the box. If not, the icon is hidden and, for office printers in label range mode, the
        /// model recomputes the sheet count for the new range.
        /// </summary>
        private void TextChanged(object txtObj)
        {
            if (txtObj == null) return;
           
            if (Model.DisplayErrorIcon(((TextBox)txtObj).Text) == Visibility.Visible)
            {
                ShowErrorIcon = Visibility.Visible;
                ((TextBox)txtObj).Focus();
            }
            else
            {
                ShowErrorIcon = Visibility.Collapsed;
                if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters) && ShowLabelPrintRange)
                {
                    Model.UpdateSheetCount();
                }
            }
        }

        #endregion

        #region TextLostKeyboardFocusCommand

        private DelegateCommand<object> _textLostKeyboardFocusCommand;
        public ICommand TextLostKeyboardFocusCommand
        {
            get
            {
                return _textLostKeyboardFocusCommand ??
                       (_textLostKeyboardFocusCommand = new DelegateCommand<object>(TextLostKeyboardFocus));
            }
        }

        /// <summary>
        /// Verifies the text in the model and discards the returned value. Any effect comes through
        /// model state, such as the out-of-range flags that the constructor's handler forwards.
        /// </summary>
        private void TextLostKeyboardFocus(object txtObj)
        {
            if (txtObj != null)
            {
                Model.VerifyLabelRange(((TextBox)txtObj).Text);
            }
        }

        #endregion

        #region ShiftTabOnCopyCount

        private DelegateCommand<object> _shiftTabCopyCountCommand;
        public ICommand ShiftTabCopyCountCommand
        {
            get
            {
                return _shiftTabCopyCountCommand ??
                       (_shiftTabCopyCountCommand = new DelegateCommand<object>(ShiftTabOnCopyCount));
            }
        }

        /// <summary>
        /// Moves focus to the given combo box; a null parameter or one of another type is ignored.
        /// </summary>
        private void ShiftTabOnCopyCount(object objFocus)
        {
            var dymoComboBox = objFocus as DymoComboBox;
            if (dymoComboBox != null)
                dymoComboBox.Focus();
        }

        #endregion

        #region ComboBox_SelectionChanged

        private DelegateCommand<object> _selectionChangedCommand;
        public ICommand SelectionChangedCommand
        {
            get
            {
                return _selectionChangedCommand ??
                       (_selectionChangedCommand = new DelegateCommand<object>(SelectionChanged));
            }
        }

        /// <summary>
        /// Acts only while the custom range is selected: it focuses the range box and puts the
        /// caret at the start. Other modes and non-TextBox parameters do nothing.
        /// </summary>
        void SelectionChanged(object parameter)
        {
            var objTextBox = parameter as TextBox;
            if (objTextBox == null)
                return;

            if (this.Print_Range != PrintRange.Range)
                return;

            objTextBox.Focus();
            objTextBox.CaretIndex = 0;
        }

        #endregion

        #region WarningIconClickCommand

        private DelegateCommand<object> _warningIconClickCommand;
        /// <summary>
        /// Reuses TextLostKeyboardFocus, so clicking the warning icon verifies again the text of
        /// the box passed as the parameter.
        /// </summary>
        public ICommand WarningIconClickCommand
        {
            get
            {
                return _warningIconClickCommand ??
                       (_warningIconClickCommand = new DelegateCommand<object>(TextLostKeyboardFocus));
            }
        }

        #endregion
    }
}
