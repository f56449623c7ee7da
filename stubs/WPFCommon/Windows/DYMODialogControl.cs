// Stand-in for the WPFCommon library: message box content for DYMODialogWindow — a message of a kind
// (error, info, question, warning) with the buttons of a MessageBoxButton choice; Result holds the answer.
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Windows
{
    public enum DYMODialogType
    {
        Error,
        ErrorInfo,
        Info,
        Question,
        Warn
    }

    public class DYMODialogControl : UserControl
    {
        public DYMODialogControl(DYMODialogType type, MessageBoxButton button, string message)
        {
            Type = type;
            Result = button == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;

            var panel = new DockPanel { Margin = new Thickness(12) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            switch (button)
            {
                case MessageBoxButton.OK:
                    buttons.Children.Add(MakeButton("OK", MessageBoxResult.OK, true, true));
                    break;
                case MessageBoxButton.OKCancel:
                    buttons.Children.Add(MakeButton("OK", MessageBoxResult.OK, true, false));
                    buttons.Children.Add(MakeButton("Cancel", MessageBoxResult.Cancel, false, true));
                    break;
                case MessageBoxButton.YesNo:
                    buttons.Children.Add(MakeButton("Yes", MessageBoxResult.Yes, true, false));
                    buttons.Children.Add(MakeButton("No", MessageBoxResult.No, false, true));
                    break;
                case MessageBoxButton.YesNoCancel:
                    buttons.Children.Add(MakeButton("Yes", MessageBoxResult.Yes, true, false));
                    buttons.Children.Add(MakeButton("No", MessageBoxResult.No, false, false));
                    buttons.Children.Add(MakeButton("Cancel", MessageBoxResult.Cancel, false, true));
                    break;
            }
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 });
            Content = panel;
        }

        public DYMODialogType Type { get; }

        public MessageBoxResult Result { get; private set; }

        private Button MakeButton(string text, MessageBoxResult result, bool isDefault, bool isCancel)
        {
            var b = new Button { Content = text, MinWidth = 80, Margin = new Thickness(4), IsDefault = isDefault, IsCancel = isCancel };
            b.Click += (s, e) =>
            {
                Result = result;
                Window.GetWindow(this)?.Close();
            };
            return b;
        }
    }

    /// <summary>Shows an exception: its message as a title and the full text below.</summary>
    public class DYMOExceptionWindow : Window
    {
        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) };
        private readonly TextBox _message = new TextBox { IsReadOnly = true, TextWrapping = TextWrapping.Wrap, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Margin = new Thickness(8) };

        public DYMOExceptionWindow()
        {
            var close = new Button { Content = "Close", MinWidth = 80, Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right, IsCancel = true, IsDefault = true };
            close.Click += (s, e) => Close();
            var panel = new DockPanel();
            DockPanel.SetDock(_title, Dock.Top);
            DockPanel.SetDock(close, Dock.Bottom);
            panel.Children.Add(_title);
            panel.Children.Add(close);
            panel.Children.Add(_message);
            Content = panel;
        }

        public string ExceptionTitle
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public string ExceptionMessage
        {
            get { return _message.Text; }
            set { _message.Text = value; }
        }
    }
}
