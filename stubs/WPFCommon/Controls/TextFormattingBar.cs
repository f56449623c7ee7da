// Stand-in for the WPFCommon library: the formatting bar of a text's look, in its plainest form — bold,
// italic, underline, font size and auto size of a TextFormattingModel. Each change the user makes is
// put between BeginChangeCommand and EndChangeCommand, so that it counts as one change (one undo step).
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DYMO.DLS.Runtime;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class TextFormattingBar : ContentControl
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(TextFormattingModel), typeof(TextFormattingBar),
                new PropertyMetadata(null, (d, e) => ((TextFormattingBar)d).OnModelChanged((TextFormattingModel)e.OldValue, (TextFormattingModel)e.NewValue)));

        public static readonly DependencyProperty BeginChangeCommandProperty =
            DependencyProperty.Register(nameof(BeginChangeCommand), typeof(ICommand), typeof(TextFormattingBar), new PropertyMetadata(null));

        public static readonly DependencyProperty EndChangeCommandProperty =
            DependencyProperty.Register(nameof(EndChangeCommand), typeof(ICommand), typeof(TextFormattingBar), new PropertyMetadata(null));

        private readonly ToggleButton _bold = new ToggleButton { Content = "B", FontWeight = FontWeights.Bold };
        private readonly ToggleButton _italic = new ToggleButton { Content = "I", FontStyle = FontStyles.Italic };
        private readonly ToggleButton _underline = new ToggleButton { Content = new TextBlock { Text = "U", TextDecorations = TextDecorations.Underline } };
        private readonly TextBox _size = new TextBox { Width = 40 };
        private readonly CheckBox _autoSize = new CheckBox { Content = "Auto size", VerticalAlignment = VerticalAlignment.Center };
        private bool _showing;

        public TextFormattingBar()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (FrameworkElement element in new FrameworkElement[] { _bold, _italic, _underline, _size, _autoSize })
            {
                element.Margin = new Thickness(2);
                element.MinWidth = 24;
                panel.Children.Add(element);
            }
            Content = panel;

            _bold.Click += (s, e) => Apply(m => m.IsBold = _bold.IsChecked == true);
            _italic.Click += (s, e) => Apply(m => m.IsItalic = _italic.IsChecked == true);
            _underline.Click += (s, e) => Apply(m => m.Underlined = _underline.IsChecked == true);
            _autoSize.Click += (s, e) => Apply(m => m.fitMode = _autoSize.IsChecked == true ? TextFitMode.ShrinkToFit : TextFitMode.None);
            _size.LostKeyboardFocus += (s, e) => ApplySize();
            _size.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    ApplySize();
                }
            };
        }

        /// <summary>The look edited.</summary>
        public TextFormattingModel Model
        {
            get { return (TextFormattingModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public ICommand BeginChangeCommand
        {
            get { return (ICommand)GetValue(BeginChangeCommandProperty); }
            set { SetValue(BeginChangeCommandProperty, value); }
        }

        public ICommand EndChangeCommand
        {
            get { return (ICommand)GetValue(EndChangeCommandProperty); }
            set { SetValue(EndChangeCommandProperty, value); }
        }

        private void OnModelChanged(TextFormattingModel oldModel, TextFormattingModel newModel)
        {
            if (oldModel != null)
            {
                oldModel.PropertyChanged -= OnModelPropertyChanged;
            }
            if (newModel != null)
            {
                newModel.PropertyChanged += OnModelPropertyChanged;
            }
            Show();
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Show();
        }

        private void Show()
        {
            var model = Model;
            IsEnabled = model != null;
            if (model == null)
            {
                return;
            }
            _showing = true;
            try
            {
                _bold.IsChecked = model.IsBold == true;
                _italic.IsChecked = model.IsItalic == true;
                _underline.IsChecked = model.Underlined == true;
                bool autoSize = model.fitMode == TextFitMode.ShrinkToFit;
                _autoSize.IsChecked = autoSize;
                _size.IsEnabled = !autoSize;
                if (!_size.IsKeyboardFocused)
                {
                    double points = model.UIFontSize > 0 ? model.UIFontSize : model.ObjectFontSize * 72.0 / 96.0;
                    _size.Text = autoSize ? string.Empty : points.ToString("0.#", CultureInfo.CurrentCulture);
                }
            }
            finally
            {
                _showing = false;
            }
        }

        private void ApplySize()
        {
            if (double.TryParse(_size.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double size) && size > 0 && Model != null && size != Model.UIFontSize)
            {
                Apply(m => m.UIFontSize = size);
            }
            else
            {
                Show();
            }
        }

        private void Apply(Action<TextFormattingModel> change)
        {
            var model = Model;
            if (model == null || _showing)
            {
                return;
            }
            BeginChangeCommand?.Execute(null);
            try
            {
                change(model);
            }
            finally
            {
                EndChangeCommand?.Execute(null);
            }
        }
    }
}
