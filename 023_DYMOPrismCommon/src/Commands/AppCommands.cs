/*
 * Defines the application's routed UI commands as shared instances. The static constructor builds
 * each one with its text, name, owner type and optional keyboard shortcuts, so all exist before
 * any property is read. The properties return the same instance every time, so a CommandBinding
 * registered against a property and a button or menu item that uses it refer to the identical
 * command object. The commands hold no logic of their own: executing one only routes it through
 * the element tree until a CommandBinding for it handles it.
 */
using System.Windows.Input;

namespace DYMO.Prism.Common.Commands
{
    public static class AppCommands
    {
        /// <summary>
        /// Readonly and assigned once in the static constructor; no field is replaced afterwards.
        /// </summary>
        private static readonly RoutedUICommand _importDataCommand;
        private static readonly RoutedUICommand _exportDataCommand;

        private static readonly RoutedUICommand _previousLabelCommand;
        private static readonly RoutedUICommand _nextLabelCommand;
        private static readonly RoutedUICommand _previousLabelErrorCommand;
        private static readonly RoutedUICommand _nextLabelErrorCommand;
        private static readonly RoutedUICommand _firstLabelWithErrorCommand;
        private static readonly RoutedUICommand _escCommand;
        private static readonly RoutedUICommand _printOptionCommand;

        private static readonly RoutedUICommand _printCommand;
        private static readonly RoutedUICommand _saveAsCommand;


        /// <summary>
        /// Runs once, before the first access to any member of the class, so every field is set
        /// before a getter returns it.
        /// </summary>
        static AppCommands()
        {
            // Ctrl+R is attached to import here, and Ctrl+E below to export. Gestures passed to
            // the constructor become the command's InputGestures, so the keystroke invokes the
            // command without a separate KeyBinding.
            var ImportDataInputGestures = new InputGestureCollection();
            ImportDataInputGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control));
            _importDataCommand = new RoutedUICommand("A command that signifies the user wishes to import data",
                "ImportDataCommand", typeof(AppCommands), ImportDataInputGestures);

            var ExportDataInputGestures = new InputGestureCollection();
            ExportDataInputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
            _exportDataCommand = new RoutedUICommand("A command that signifies the user wishes to export data",
                "ExportDataCommand", typeof(AppCommands), ExportDataInputGestures);

            // The five label-navigation commands get no gestures, so they fire only from controls
            // or key bindings that name them.
            _previousLabelCommand = new RoutedUICommand("A command that signifies the user wishes to see the previous label",
                            "PreviousLabelCommand", typeof(AppCommands));

            _nextLabelCommand = new RoutedUICommand("A command that signifies the user wishes to see the next label",
                            "NextLabelCommand", typeof(AppCommands));

            _previousLabelErrorCommand = new RoutedUICommand("A command that signifies the user wishes to see the previous label which has error",
                            "PreviousLabelErrorCommand", typeof(AppCommands));

            _nextLabelErrorCommand = new RoutedUICommand("A command that signifies the user wishes to see the next label which has error",
                            "NextLabelErrorCommand", typeof(AppCommands));

            _firstLabelWithErrorCommand = new RoutedUICommand("A command that signifies the user wishes to see the First label which has error",
                            "FirstLabelWithErrorCommand", typeof(AppCommands));

            // Escape is given with no modifier, so the ESC command fires on a plain key press.
            InputGestureCollection eSCInputGestures = new InputGestureCollection();
            eSCInputGestures.Add(new KeyGesture(Key.Escape));

            _escCommand = new RoutedUICommand("A generic command for when the ESC key is pressed",
                "ESCCommand", typeof(AppCommands), eSCInputGestures);


            InputGestureCollection printOptionInputGestures = new InputGestureCollection();
            printOptionInputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));

            _printOptionCommand = new RoutedUICommand("A command that signifies the user wishes to see print options before printing",
                "PrintOptionCommand", typeof(AppCommands), printOptionInputGestures);

            // Print has no gesture of its own. Ctrl+P is assigned to PrintOptionCommand above, so
            // pressing Ctrl+P raises PrintOptionCommand rather than PrintCommand.
            _printCommand = new RoutedUICommand("A command that signifies the user wishes to see print options before printing",
                "PrintCommand", typeof(AppCommands));

            var saveAsInputGestures = new InputGestureCollection();
            // Ctrl and Shift are combined as flags, so Save As needs both held down with S; Ctrl+S
            // alone does not match this gesture.
            saveAsInputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift));

            _saveAsCommand = new RoutedUICommand("A command that signifies the user wishes to save as file",
                "SaveAsCommand", typeof(AppCommands), saveAsInputGestures);
        }

        public static RoutedUICommand ImportDataCommand
        {
            get { return _importDataCommand; }
        }

        public static RoutedUICommand ExportDataCommand
        {
            get { return _exportDataCommand; }
        }

        public static RoutedUICommand PreviousLabelCommand
        {
            get { return _previousLabelCommand; }
        }

        public static RoutedUICommand NextLabelCommand
        {
            get { return _nextLabelCommand; }
        }

        public static RoutedUICommand PreviousLabelErrorCommand
        {
            get { return _previousLabelErrorCommand; }
        }

        public static RoutedUICommand NextLabelErrorCommand
        {
            get { return _nextLabelErrorCommand; }
        }

        public static RoutedUICommand FirstLabelWithErrorCommand
        {
            get { return _firstLabelWithErrorCommand; }
        }
        public static RoutedUICommand ESCCommand
        {
            get { return _escCommand; }
        }
        public static RoutedUICommand PrintOptionCommand
        {
            get { return _printOptionCommand; }
        }
        public static RoutedUICommand PrintCommand
        {
            get { return _printCommand; }
        }
        
        public static RoutedUICommand SaveAsCommand
        {
            get { return _saveAsCommand; }
        }
    }
}
