/*
 * Code-behind of the main window. It takes its view model from the service locator, restores and
 * saves the window's bounds through the program settings, and binds routed commands either to view
 * model commands or to direct service calls. Each service sits behind a Lazy field, so it is
 * created on first use rather than with the window. Two event subscriptions close the cassette
 * popup and keep the in-context help menu item in step. A close is cancelled when the view model
 * says the window cannot close.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Prism.Common.Commands;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.ViewModels;

namespace DYMO.Rhino.Main
{
    public partial class MainApplicationWindow : Window, ILightboxable
    {
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IUpdateService> _updateService = ServiceLocator.Instance.CreateServiceFromInterface<IUpdateService>();
        private readonly Lazy<IKeyboardShortcutService> _keyboardShortcutService = ServiceLocator.Instance.CreateServiceFromInterface<IKeyboardShortcutService>();
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IHelpService> _helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>();

        public MainApplicationWindow()
        {
            InitializeComponent();
            Name = "MainApplicationWindow";
            ViewModel = ServiceLocator.Instance.CreateType<MainWindowViewModel>();
            DataContext = ViewModel;

            // WindowStartupLocation only takes effect before the window is shown, which is why the
            // saved bounds are applied in the constructor.
            ApplySavedBounds();
            JoinCommands();

            // The cassette popup closes when its selection is finished, and the help menu item's
            // check mark follows the help display whenever it changes.
            _eventAggregator.Value.GetEvent<CassetteSelectionClosedEvent>().Subscribe(c => cassettePopup.IsOpen = false, EDYMOEventType.UIRelated);
            _eventAggregator.Value.GetEvent<InContextHelpDisplayChangeEvent>().Subscribe(show => inContextHelpItem.IsChecked = show, EDYMOEventType.UIRelated);

            Loaded += OnLoaded;
            Closing += OnClosing;
            Closed += OnClosed;
        }

        public MainWindowViewModel ViewModel { get; }

        /// <summary>The element the user interaction service fades in over the window while a dialog is shown.</summary>
        public UIElement LightboxElement => lightbox;

        private IPrinterService PrinterService => _printerService.Value;
        private IDataService DataService => _dataService.Value;
        private ILabelService LabelService => _labelService.Value;
        private ILabelTypeService LabelTypeService => _labelTypeService.Value;

        /// <summary>
        /// A label counts as loaded only when both a label type and a label are current; cut, copy,
        /// paste and clear all require it.
        /// </summary>
        private bool IsLabelLoaded => LabelTypeService.CurrentLabelType != null && LabelService.CurrentLabel != null;

        #region Commands

        private void JoinCommands()
        {
            // Each routed command here forwards to the view model command, and WPF asks that
            // command's CanExecute whenever it requeries command state.
            Join(AppCommands.PrintCommand, ViewModel.PrintCommand);
            Join(AppCommands.SaveAsCommand, ViewModel.SaveAsCommand);
            Join(AppCommands.ImportDataCommand, ViewModel.ImportDataCommand);
            Join(AppCommands.ExportDataCommand, ViewModel.ExportDataCommand);
            Join(ApplicationCommands.Open, ViewModel.OpenCommand);
            Join(ApplicationCommands.Save, ViewModel.SaveCommand);
            Join(ApplicationCommands.Undo, ViewModel.UndoCommand);
            Join(ApplicationCommands.Redo, ViewModel.RedoCommand);

            // Print options are enabled only when both a printer and a label type are current.
            Join(AppCommands.PrintOptionCommand, () => PrinterService.ShowPrintOptions(),
                () => PrinterService.CurrentPrinter != null && LabelTypeService.CurrentLabelType != null);
            Join(AppCommands.FirstLabelWithErrorCommand, () => DataService.HighlightFirstRowWithError(), null);
            // Esc on the home page goes back to the label; otherwise it is left to the editor's own binding.
            Join(AppCommands.ESCCommand, ContinueEditing, CanContinueEditing);

            Join(ApplicationCommands.Cut, () => LabelService.CutObjectsFromClipBoard(), () => IsLabelLoaded && LabelService.ReadyToCutCopy);
            Join(ApplicationCommands.Copy, () => LabelService.CopyObjectsToClipBoard(), () => IsLabelLoaded && LabelService.ReadyToCutCopy);
            Join(ApplicationCommands.Paste, () => LabelService.PasteObjectsFromClipBoard(), () => IsLabelLoaded && LabelService.ReadyToPaste);
            Join(ApplicationCommands.Close, Close, null);
            // A string command parameter names the help topic to open; any other parameter, or
            // none, opens the general content help.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help,
                (s, e) => _helpService.Value.LaunchHelp(e.Parameter as string ?? SettingsKeys.CONTENT_HELP)));
        }

        private void Join(RoutedCommand command, ICommand target)
        {
            // The routed command's parameter is not passed on: view model commands always receive
            // null.
            Join(command, () => target.Execute(null), () => target.CanExecute(null));
        }

        /// <summary>
        /// A null canExecute leaves the command always enabled; otherwise canExecute is called on
        /// every requery.
        /// </summary>
        private void Join(RoutedCommand command, Action execute, Func<bool> canExecute)
        {
            CommandBindings.Add(new CommandBinding(command,
                (s, e) => execute(),
                (s, e) => e.CanExecute = canExecute == null || canExecute()));
        }

        private bool CanContinueEditing()
        {
            // All three conditions must hold: the home page is open, it is a HomePageViewModel,
            // and it allows going back to the label.
            return ViewModel.IsHomePageOpen && ViewModel.HomePage is HomePageViewModel homePage && homePage.CanContinueEditing;
        }

        /// <summary>
        /// If the home page is of another type, the null-conditional call does nothing.
        /// </summary>
        private void ContinueEditing()
        {
            (ViewModel.HomePage as HomePageViewModel)?.ContinueEditingCommand.Execute(null);
        }

        private void ClearLabel_Click(object sender, RoutedEventArgs e)
        {
            // The && short-circuit asks the question only when a label is loaded and ready to
            // clear; any answer but Yes leaves the label as it is.
            if (IsLabelLoaded && LabelService.ReadyToClear
                && _interactionService.Value.ShowQuestionMessage(MainWindowLoc.ClearLabelMessage, MainWindowLoc.ClearLabelCaption, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                LabelService.ClearLabel();
            }
        }

        private void InContextHelp_Click(object sender, RoutedEventArgs e)
        {
            _helpService.Value.ShowInContextHelp = inContextHelpItem.IsChecked;
        }

        private void PrinterUpdate_Click(object sender, RoutedEventArgs e)
        {
            _updateService.Value.CheckForPrinterUpdate(PrinterService.CurrentPrinter);
        }

        private void CassettePopup_Opened(object sender, EventArgs e)
        {
            // A new CassetteSelectionViewModel is made on every opening, so nothing held in the
            // previous view model carries over.
            cassetteHost.Content = new CassetteSelectionViewModel();
        }

        /// <summary>Alt shows or hides the keyboard shortcut tiles.</summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Alt keys arrive as Key.System with the real key in SystemKey, so both properties are
            // checked.
            if (e.Key == Key.System && (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt))
            {
                _keyboardShortcutService.Value.ToggleState(this);
                e.Handled = true;
            }
        }

        #endregion

        #region Start, close and bounds

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no label to edit yet, the program starts on its home page.
            if (LabelTypeService.CurrentLabelType == null)
            {
                ViewModel.IsHomePageOpen = true;
            }
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // A cancelled close skips Closed, so SaveBounds runs only when the window really
            // closes.
            if (!ViewModel.CanClose())
            {
                e.Cancel = true;
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            SaveBounds();
        }

        private void ApplySavedBounds()
        {
            var settings = Properties.Settings.Default;
            Rect bounds;
            // The saved rectangle is used only if it parses to a non-empty rectangle of positive
            // size; otherwise the window is centered on the screen.
            if (TryParseBounds(settings.InitialMainWindowBounds, out bounds))
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = bounds.Left;
                Top = bounds.Top;
                Width = bounds.Width;
                Height = bounds.Height;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            WindowState state;
            // A saved Minimized state is skipped, so the program does not start minimized; Normal
            // or Maximized is restored.
            if (Enum.TryParse(settings.InitialMainWindowState, out state) && state != WindowState.Minimized)
            {
                WindowState = state;
            }
        }

        private void SaveBounds()
        {
            var settings = Properties.Settings.Default;
            // RestoreBounds is the normal-state rectangle even while the window is maximized. It
            // is written with invariant culture, for example "100,50,800,600", so that Rect.Parse
            // reads it back the same way on any locale. When RestoreBounds is empty, the
            // previously saved value is kept.
            if (!RestoreBounds.IsEmpty)
            {
                settings.InitialMainWindowBounds = RestoreBounds.ToString(CultureInfo.InvariantCulture);
            }

            // Minimized is stored as Normal, so the next start shows the window.
            settings.InitialMainWindowState = (WindowState == WindowState.Minimized ? WindowState.Normal : WindowState).ToString();
            settings.Save();
        }

        private static bool TryParseBounds(string text, out Rect bounds)
        {
            bounds = Rect.Empty;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            try
            {
                // Rect.Parse reads "Left,Top,Width,Height". The text "Empty" gives Rect.Empty, and
                // a zero size such as "0,0,0,600" parses, but the check below rejects both.
                bounds = Rect.Parse(text);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException)
            {
                return false;
            }

            return !bounds.IsEmpty && bounds.Width > 0 && bounds.Height > 0;
        }

        #endregion
    }
}
