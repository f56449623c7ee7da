/*
 * A view model for the print options dialog. It forwards printer, cassette and option state to a
 * PrintDialogueModel and to a lazily created PrintOptionViewModel, and re-raises model property
 * changes so the view refreshes. A change of consumable or printer is fanned out to the cassette,
 * lid and printing-group properties that depend on it. The constructor runs Initialize, which
 * builds the option view model, shows it as content and fetches the printer-properties event,
 * before the model exists. The print command checks the copy count and print range, then routes to
 * the application-wide print command and closes the dialog window. Dispose unsubscribes model
 * events and hands the current data table to the sheet label mediator.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Prism.Common.Commands;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Resources.Localization;
using DYMO.Rhino.Common.Settings;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.Common;

using DYMO.WPFCommon.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DYMO.Rhino.Common.Printing
{
    public class PrintDialogueViewModel : BaseViewModel, IDialogContent, IWindowContent
    {
        #region Private Fields

        /// <summary>
        /// Each service is resolved on first use of its Value, through the private wrapper
        /// properties below.
        /// </summary>
        private readonly Lazy<IApplicationSettings> _applicationSettings =
            ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        private readonly Lazy<IDataService> _dataService =
            ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();

        private readonly Lazy<IDYMOEventService> _eventAggregator =
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        /// <summary>
        /// Bound as the dialog body. Initialize sets it to the option view model.
        /// </summary>
        private object _currentContent;
        private Visibility _isErrorSectionVisible = Visibility.Collapsed;
        private PrintOptionViewModel _printOptionVM;
        private bool _showSheetPrinterList;
        private DelegateCommand _setFirstLabelErrorCommand;
        private DelegateCommand<object> _printCommand;
        private DelegateCommand _printerPropertiesCommand;
        private DelegateCommand _mouseClickCommand;

        #endregion

        #region Construction

        public PrintDialogueViewModel()
        {
            // This runs while Model is still null, so Initialize must not touch Model. It also
            // creates PrintOptionVM through the lazy getter.
            Initialize();

            Model = new PrintDialogueModel();
            // Relays model changes to the view. Consumable and printer changes also notify the
            // derived cassette, lid and group properties, because their getters read the model
            // directly and would otherwise show stale values.
            Model.PropertyChanged += (o, a) =>
            {
                switch (a.PropertyName)
                {
                    case "PrinterStatusSource":
                        {
                            OnPropertyChanged(a.PropertyName);
                            break;
                        }

                    case "CurrentConsumable":
                        {
                            OnPropertyChanged(a.PropertyName);
                            OnPropertyChanged("CassetteStatus");
                            OnPropertyChanged("LidStatus");
                            OnPropertyChanged("CassetteMissMatch");
                            OnPropertyChanged("CassetteCritical");
                            OnPropertyChanged("PrintingGroupType");
                            break;
                        }

                    // Unlike a consumable change, a printer change also refreshes PrinterStatus.
                    case "CurrentPrinterDescriptor":
                        {
                            OnPropertyChanged(a.PropertyName);
                            OnPropertyChanged("CassetteStatus");
                            OnPropertyChanged("LidStatus");
                            OnPropertyChanged("CassetteMissMatch");
                            OnPropertyChanged("CassetteCritical");
                            OnPropertyChanged("PrintingGroupType");
                            OnPropertyChanged("PrinterStatus");
                            break;
                        }

                    case "SelectedOfficePrinter":
                        {
                            OnPropertyChanged("SelectedOfficePrinter");
                            // Keeps the option view model pointed at the same office printer as
                            // the model, so both agree after a model-side selection.
                            PrintOptionVM.SelectedOfficePrinter = SelectedOfficePrinter;
                            break;
                        }
                    case "Printers":
                        {
                            OnPropertyChanged("Printers");
                            break;
                        }
                }
            };
        }
        #endregion

        #region Private Properties
        private IApplicationSettings SettingsService
        {
            get { return _applicationSettings.Value; }
        }

        private IDataService DataService
        {
            get { return _dataService.Value; }
        }

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }
        private DisplayPrinterPropertiesEvent DisplayPrinterPropertiesEvent { get; set; }
        #endregion

        #region Public Properties
        protected PrintDialogueModel Model { get; set; }

        public ObservableCollection<IOfficePrinterDescriptor> Printers
        {
            get
            {
                // Each read builds a new collection sorted by printer model, so items added to the
                // returned collection do not reach Model.Printers. Only the setter replaces the
                // model list.
                return new ObservableCollection<IOfficePrinterDescriptor>(Model.Printers.OrderBy(pObj => pObj.Model));
            }
            set
            {
                Model.Printers = value;
            }
        }

        public object CurrentContent
        {
            get { return _currentContent; }

            set
            {
                _currentContent = value;
                OnPropertyChanged("CurrentContent");
            }
        }
        public PrintOptionViewModel PrintOptionVM
        {
            get
            {
                // The option view model is created on first access. The first access happens in
                // Initialize during construction.
                return _printOptionVM ?? (_printOptionVM = new PrintOptionViewModel());
            }
        }
        public PrinterStatusCollection PrinterStatusSource
        {
            get { return Model.PrinterStatusSource; }
            set
            {
                Model.PrinterStatusSource = value;

                OnPropertyChanged("PrinterStatusSource");

            }
        }
        public ECassetteDoorStatus LidStatus
        {
            get { return Model.LidStatus; }
        }

        public ECassettePresence CassetteStatus
        {
            get { return Model.CassetteStatus; }
        }

        public bool CassetteMissMatch
        {
            get { return Model.CassetteMissMatch; }
        }

        public bool CassetteCritical
        {
            get
            {
                // True when at least one status item carries a non-null AvailableSKU. For example,
                // with three items where only the second has a SKU, the result is true; with none,
                // false.
                return Model.PrinterStatusSource.FirstOrDefault(o => o.AvailableSKU != null) != null;
            }
        }

        public bool PrinterStatus
        {
            get
            {
                return Model.PrinterStatus;
            }
        }
        public bool HasErrorOnPrintRange
        {
            get
            {
                return
                    PrintOptionVM.ShowErrorIcon == Visibility.Visible;
            }
        }
        /// <summary>
        /// Never true for office printers. For other groups it is true on a pending input error or
        /// a count outside 1 to 999. For example, 0 and 1000 are invalid, while 1 and 999 pass.
        /// </summary>
        private bool HasInvalidCopyCount
        {
            get
            {
                return PrintingGroupType != EPrintingGroup.OfficePrinters &&
                    (PrintOptionVM.HasCopyCountInputError ||
                     CopyCount < 1 ||
                     CopyCount > 999);
            }
        }
        public int CopyCount
        {
            get { return PrintOptionVM.CopyCount; }
            set { PrintOptionVM.CopyCount = value; }
        }
        public bool IsLabelCollate
        {
            get { return PrintOptionVM.IsLabelCollate; }
            set { PrintOptionVM.IsLabelCollate = value; }
        }
        public bool IsContentMirrored
        {
            get { return PrintOptionVM.IsContentMirrored; }
            set { PrintOptionVM.IsContentMirrored = value; }
        }
        public bool IsLabelCutRequired
        {
            get { return PrintOptionVM.IsLabelCutRequired; }
            set { PrintOptionVM.IsLabelCutRequired = value; }
        }
        public PrintRange Print_Range
        {
            get { return PrintOptionVM.Print_Range; }
            set { PrintOptionVM.Print_Range = value; }
        }
        public EPrintQualityOption Print_Quality
        {
            get { return PrintOptionVM.Print_Quality; }
            set { PrintOptionVM.Print_Quality = value; }
        }
        public List<int> PageNumberList
        {
            get { return PrintOptionVM.PageNumberList; }
            set { PrintOptionVM.PageNumberList = value; }
        }
        public bool TemporarySettings
        {
            get { return PrintOptionVM.TemporarySettings; }
            set { PrintOptionVM.TemporarySettings = value; }
        }
        public bool ShowSheetPrinterList
        {
            get { return _showSheetPrinterList; }
            set
            {
                _showSheetPrinterList = value;
                OnPropertyChanged("ShowSheetPrinterList");
            }
        }
        public Visibility ErrorSectionVisible
        {
            get { return _isErrorSectionVisible; }
            set
            {
                _isErrorSectionVisible = value;
                OnPropertyChanged("ErrorSectionVisible");
            }
        }
        public CassetteDescriptor CurrentConsumable
        {
            // Every read wraps the model's consumable in a fresh descriptor, with false and null
            // as its other arguments.
            get { return new CassetteDescriptor(Model.CurrentConsumable, false, null); }
            set
            {
                // Only the wrapped Consumable is stored, so any other descriptor data passed in is
                // dropped.
                Model.CurrentConsumable = value.Consumable;
                OnPropertyChanged("CurrentCassette");
            }
        }

        public IPrinterDescriptor CurrentPrinterDescriptor
        {
            get { return Model.CurrentPrinterDescriptor; }
            set
            {
                Model.CurrentPrinterDescriptor = value;
                OnPropertyChanged("CurrentPrinterDescriptor");
            }
        }

        private MeasureUnits MUnit
        {
            get { return SettingsService.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT); }
        }
        public EPrintingGroup PrintingGroupType
        {
            get
            {
                return Model.PrintingGroupType;
            }
        }
        public bool IsOfficePrinterInstalled
        {
            get
            {
                return Printers != null && Printers.Count > 0;
            }
        }
        public IOfficePrinterDescriptor SelectedOfficePrinter
        {
            get
            {
                return Model.SelectedOfficePrinter;
            }
            set
            {
                Model.SelectedOfficePrinter = value;
                OnPropertyChanged("SelectedOfficePrinter");

                // Choosing a printer collapses the sheet printer list when it is open.
                if (ShowSheetPrinterList)
                    ShowSheetPrinterList = false;
            }
        }

        public ICommand SetFirstLabelErrorCommand
        {
            get
            {
                if (_setFirstLabelErrorCommand == null)
                {
                    _setFirstLabelErrorCommand = new DelegateCommand(SetFirstLabelWithError);
                }

                return _setFirstLabelErrorCommand;
            }
        }
        private void SetFirstLabelWithError()
        {
            // The application command is targeted at the main window. The currently active window,
            // normally this dialog, is then closed with a false result.
            AppCommands.FirstLabelWithErrorCommand.Execute(null, Application.Current.MainWindow);
            Window mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive);

            if (mainWindow != null)
            {
                mainWindow.DialogResult = false;
                mainWindow.Close();
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                if (_printCommand == null)
                {
                    _printCommand = new DelegateCommand<object>(PrintFunction, CanPrint);
                }

                return _printCommand;
            }
        }
        #endregion

        #region Private Method

        #region PrintFunction
        /// <summary>
        /// The copy count is validated first, then the print range, and only then does printing
        /// happen. Any failed check keeps the dialog open.
        /// </summary>
        private void PrintFunction(object cControl)
        {
            if (HasInvalidCopyCount)
            {
                // Clears the stale error state and shows the copy-count hint instead of printing.
                PrintOptionVM.ClearCopyCountInputError();
                PrintOptionVM.ShowCopyCountHB = true;
                return;
            }

            if (HasErrorOnPrintRange)
            {

                // Walks the visual tree from the passed control to the range text box, which has
                // one of two names depending on the layout. If any step is not found, the method
                // returns silently.
                if (!(cControl is ContentControl contentControl)) return;
                if (!(contentControl.FindVisualChild<ContentPresenter>() is ContentPresenter contentPresenter)) return;
                if (!((contentPresenter.FindVisualChild<TextBox>("textRange") ?? contentPresenter.FindVisualChild<TextBox>("textRangeofSheet")) is TextBox textBox)) return;

                // Selects and focuses the invalid range so the user can retype it. The text is
                // written back to LabelSets so the range is parsed again.
                textBox.SelectAll();
                textBox.Focus();

                PrintOptionVM.LabelSets = textBox.Text;
            }
            else
            {
                // The command is only run when it can execute against the main window, but the
                // dialog is closed either way.
                if (AppCommands.PrintCommand.CanExecute(null, Application.Current.MainWindow))
                {
                    AppCommands.PrintCommand.Execute(null, Application.Current.MainWindow);
                }

                // Closes the first open window of the dialog window type. Activate and Close are
                // skipped when none is found.
                DYMODialogWindow dialog = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p is DYMODialogWindow) as DYMODialogWindow;
                dialog?.Activate();
                dialog?.Close();

                // Clears a static flag shared through PrintRangeHelper once printing has been
                // handed off.
                PrintRangeHelper.isMultiLabelEditor = false;
            }
        }
        #endregion

        #region CanPring function
        /// <summary>
        /// Gives the same answer as IDialogContent.CanExecute, since both ask the model.
        /// </summary>
        private bool CanPrint(object cControl)
        {
            return Model.isPrintEnabled();
        }
        #endregion

        #region OpenPrinterProperties
        private void OpenPrinterProperties()
        {
            // Only for office printers with a selection. The printer name is published on the
            // event fetched in Initialize, so Initialize must have run first.
            if (PrintingGroupType.Equals(EPrintingGroup.OfficePrinters) && _printOptionVM.SelectedOfficePrinter != null)
            {
                DisplayPrinterPropertiesEvent.Publish(_printOptionVM.SelectedOfficePrinter.PrinterName);
            }
        }
        #endregion

        #endregion

        #region PrinterPropertiesCommand
        public ICommand PrinterPropertiesCommand
        {
            get
            {
                if (_printerPropertiesCommand == null)
                {
                    _printerPropertiesCommand = new DelegateCommand((OpenPrinterProperties));
                }

                return _printerPropertiesCommand;
            }
        }
        #endregion

        #region MouseClickCommand

        public ICommand MouseClickCommand
        {
            get
            {
                if (_mouseClickCommand == null)
                {
                    _mouseClickCommand = new DelegateCommand(MouseClick);
                }

                return _mouseClickCommand;
            }
        }

        private void MouseClick()
        {
            //doing nothing for now
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Also called from the constructor. The option view model is shown without its default
        /// text, and the event is fetched once here.
        /// </summary>
        public void Initialize()
        {
            PrintOptionVM.ShowDefaultText = false;
            CurrentContent = PrintOptionVM;

            DisplayPrinterPropertiesEvent = EventAggregator.GetEvent<DisplayPrinterPropertiesEvent>();
        }

        public void ResetToDefaults(List<PrinterStatusItem> lstPrintStatus)
        {
            // The model is reloaded from the given status list before the options are reset, so
            // the option defaults apply to the new printer state.
            Model.Initialize(lstPrintStatus);

            PrintOptionVM.ResetToDefaults();
        }

        public void Dispose()
        {
            // Model events are detached so the model stops raising changes into this view model.
            // The data service's current table is then pushed back to the shared sheet label
            // mediator.
            Model.UnsubscribeEvents();
            DYMO.WPFCommon.Controls.SheetLabelViewerControl.SheetLabelMediator.Instance.DataTable = DataService.CurrentDataTable;
        }
        #endregion

        #region IDialogContent Members

        /// <summary>
        /// Returns null, so no action caption is supplied.
        /// </summary>
        public string ActionName
        {
            get { return null; }
        }

        public string CancelName
        {
            get { return PrintOptionsLoc.Cancel; }
        }

        public string Title
        {
            get { return PrintOptionsLoc.PrintOptionsAction; }
        }

        public string LearnMoreLink
        {
            get { return null; }
        }

        public bool CanExecute()
        {
            return Model.isPrintEnabled();
        }
        #endregion
    }

    /// <summary>
    /// Wraps a bound consumable in a descriptor the same way CurrentConsumable does. ConvertBack
    /// throws, so only source-to-view bindings work.
    /// </summary>
    [ValueConversion(typeof(IConsumable), typeof(CassetteDescriptor))]
    public class CassetteToDescConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new CassetteDescriptor((IConsumable)value, false, null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
