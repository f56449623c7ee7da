// Stand-in for the WPFCommon library: the program's dialog window — its content (usually a view model
// shown through the owner's data templates) above an optional Learn-more link and action/cancel buttons.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.Windows
{
    public class DYMODialogWindow : Window
    {
        public static readonly DependencyProperty ActionNameProperty =
            DependencyProperty.Register(nameof(ActionName), typeof(string), typeof(DYMODialogWindow), new PropertyMetadata("OK"));

        public static readonly DependencyProperty CancelNameProperty =
            DependencyProperty.Register(nameof(CancelName), typeof(string), typeof(DYMODialogWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowActionButtonsProperty =
            DependencyProperty.Register(nameof(ShowActionButtons), typeof(bool), typeof(DYMODialogWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty LearnMoreLinkProperty =
            DependencyProperty.Register(nameof(LearnMoreLink), typeof(string), typeof(DYMODialogWindow), new PropertyMetadata(null));

        private static readonly DataTemplate CloseMark = CreateCloseMark();

        private readonly Button _actionButton;
        private readonly Button _cancelButton;
        private readonly TextBlock _learnMore;

        public DYMODialogWindow()
        {
            ExternalCloseCommand = new DelegateCommand<object>(CloseWith);

            _actionButton = new Button { MinWidth = 80, Margin = new Thickness(4), IsDefault = true };
            _actionButton.SetBinding(ContentControl.ContentProperty, new Binding(nameof(ActionName)) { Source = this });
            _actionButton.Click += (s, e) => OnAction();

            _cancelButton = new Button { MinWidth = 80, Margin = new Thickness(4), IsCancel = true };
            _cancelButton.SetBinding(ContentControl.ContentProperty, new Binding(nameof(CancelName)) { Source = this });
            _cancelButton.Click += (s, e) => OnCancel();

            var link = new Hyperlink(new Run("Learn more"));
            link.Click += (s, e) => OpenLearnMore();
            _learnMore = new TextBlock(link) { Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(_actionButton);
            buttons.Children.Add(_cancelButton);

            var footer = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(_learnMore, Dock.Left);
            footer.Children.Add(_learnMore);
            footer.Children.Add(buttons);

            var presenter = new ContentPresenter();
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(Content)) { Source = this });

            var root = new DockPanel();
            DockPanel.SetDock(footer, Dock.Bottom);
            root.Children.Add(footer);
            root.Children.Add(presenter);

            var template = new ControlTemplate(typeof(DYMODialogWindow));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            var holder = new FrameworkElementFactory(typeof(ContentControl));
            holder.SetBinding(ContentControl.ContentProperty, new Binding { Source = root });
            border.AppendChild(holder);
            template.VisualTree = border;
            Template = template;

            UpdateFooter();
        }

        public string ActionName
        {
            get { return (string)GetValue(ActionNameProperty); }
            set { SetValue(ActionNameProperty, value); }
        }

        /// <summary>Text of the cancel (close) button; the button shows only when there is one.</summary>
        public string CancelName
        {
            get { return (string)GetValue(CancelNameProperty); }
            set { SetValue(CancelNameProperty, value); }
        }

        public bool ShowActionButtons
        {
            get { return (bool)GetValue(ShowActionButtonsProperty); }
            set { SetValue(ShowActionButtonsProperty, value); }
        }

        public string LearnMoreLink
        {
            get { return (string)GetValue(LearnMoreLinkProperty); }
            set { SetValue(LearnMoreLinkProperty, value); }
        }

        /// <summary>Asked before the action closes the dialog with true.</summary>
        public Func<bool> CanExecuteFunc { get; set; }

        /// <summary>Run instead of closing when the cancel button is pressed, if set.</summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>Handed to the content so it can close the dialog with a result (the parameter, a bool).</summary>
        public ICommand ExternalCloseCommand { get; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (_actionButton != null && (e.Property == ActionNameProperty || e.Property == CancelNameProperty
                || e.Property == ShowActionButtonsProperty || e.Property == LearnMoreLinkProperty))
            {
                UpdateFooter();
            }
        }

        private void UpdateFooter()
        {
            _actionButton.Visibility = ShowActionButtons && !string.IsNullOrEmpty(ActionName) ? Visibility.Visible : Visibility.Collapsed;
            _cancelButton.Visibility = string.IsNullOrEmpty(CancelName) ? Visibility.Collapsed : Visibility.Visible;
            // Without action buttons the cancel button closes the dialog: it shows a close mark, not its text.
            _cancelButton.ContentTemplate = ShowActionButtons ? null : CloseMark;
            _learnMore.Visibility = string.IsNullOrEmpty(LearnMoreLink) ? Visibility.Collapsed : Visibility.Visible;
        }

        private static DataTemplate CreateCloseMark()
        {
            var mark = new FrameworkElementFactory(typeof(TextBlock));
            mark.SetValue(TextBlock.TextProperty, "\u2715");
            var template = new DataTemplate { VisualTree = mark };
            template.Seal();
            return template;
        }

        private void OnAction()
        {
            if (CanExecuteFunc == null || CanExecuteFunc())
            {
                CloseWith(true);
            }
        }

        private void OnCancel()
        {
            if (CloseCommand != null)
            {
                CloseCommand.Execute(this);
                return;
            }
            CloseWith(false);
        }

        private void CloseWith(object result)
        {
            bool? dialogResult = result as bool?;
            try
            {
                DialogResult = dialogResult ?? false;
            }
            catch (InvalidOperationException)
            {
                // Not shown as a dialog: just close.
                Close();
            }
        }

        private void OpenLearnMore()
        {
            Process.Start(new ProcessStartInfo(LearnMoreLink) { UseShellExecute = true });
        }
    }
}
