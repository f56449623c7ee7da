// Stand-in for the WPFCommon library: the list of edit frames of a label's objects (one frame per object).
// No renderer: an object frame shows a text object's text in a box to type in, any other object by its
// kind, and takes a data column dropped on it; the label edit frame that holds the list keeps the
// selection, the typing and the mappings.
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.DLS.Runtime;
using Label = DYMO.DLS.Runtime.Label;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
    public interface IObjectEditFrame<T>
    {
        T LabelObject { get; }

        bool IsSelected { get; set; }
    }

    public class EditObjectFrameList : ItemsControl
    {
        public static readonly DependencyProperty CurrentLabelProperty =
            DependencyProperty.Register(nameof(CurrentLabel), typeof(Label), typeof(EditObjectFrameList), new PropertyMetadata(null));

        public EditObjectFrameList()
        {
            ItemsSource = ObjectEditFramList;
        }

        public Label CurrentLabel
        {
            get { return (Label)GetValue(CurrentLabelProperty); }
            set { SetValue(CurrentLabelProperty, value); }
        }

        public ObservableCollection<IObjectEditFrame<LabelObject>> ObjectEditFramList { get; } = new ObservableCollection<IObjectEditFrame<LabelObject>>();

        /// <summary>One frame per object of the label, in the label's order; frames of objects still there are kept.</summary>
        internal void Sync(LabelEditFrame owner)
        {
            var frames = (CurrentLabel?.LabelObjects ?? Enumerable.Empty<LabelObject>())
                .Select(o => ObjectEditFramList.OfType<ObjectEditFrame>().FirstOrDefault(f => ReferenceEquals(f.LabelObject, o)) ?? new ObjectEditFrame(owner, o))
                .ToList();
            if (!frames.SequenceEqual(ObjectEditFramList.OfType<ObjectEditFrame>()))
            {
                ObjectEditFramList.Clear();
                frames.ForEach(ObjectEditFramList.Add);
            }
            frames.ForEach(f => f.ShowContent());
        }
    }

    /// <summary>
    /// The frame of one label object. A click selects it (Ctrl adds or removes it); a text object's text is
    /// typed in its box and handed to the label edit frame when the box loses the focus.
    /// </summary>
    public class ObjectEditFrame : Border, IObjectEditFrame<LabelObject>
    {
        private readonly LabelEditFrame _owner;
        private readonly TextBlock _caption = new TextBlock { Margin = new Thickness(2), Foreground = Brushes.Gray };
        private bool _isSelected;
        private string _shownText;

        public ObjectEditFrame(LabelEditFrame owner, LabelObject labelObject)
        {
            _owner = owner;
            LabelObject = labelObject;
            DataContext = labelObject;
            Focusable = true;
            Margin = new Thickness(2);
            Padding = new Thickness(2);
            BorderThickness = new Thickness(1);
            BorderBrush = Brushes.LightGray;
            var panel = new DockPanel();
            DockPanel.SetDock(_caption, Dock.Left);
            panel.Children.Add(_caption);
            if (labelObject is TextObject)
            {
                TextBox = new MapEditBox { AcceptsReturn = true, MinWidth = 120 };
                TextBox.GotKeyboardFocus += (s, e) => _owner.Select(this, false);
                TextBox.LostKeyboardFocus += (s, e) => _owner.TextEditEnded(this);
                TextBox.SelectionChanged += (s, e) => _owner.TextSelectionChanged(this);
                panel.Children.Add(TextBox);
            }
            Child = panel;
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
            AllowDrop = true;
            DragOver += (s, e) =>
            {
                e.Effects = e.Data.GetDataPresent(typeof(DataColumn)) ? DragDropEffects.Copy : DragDropEffects.None;
                e.Handled = true;
            };
            Drop += (s, e) =>
            {
                if (e.Data.GetData(typeof(DataColumn)) is DataColumn column)
                {
                    _owner.ColumnDropped(this, column);
                    e.Handled = true;
                }
            };
        }

        public LabelObject LabelObject { get; }

        /// <summary>The box a text object's text is typed in; null for other objects.</summary>
        public MapEditBox TextBox { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                BorderBrush = value ? SystemColors.HighlightBrush : Brushes.LightGray;
                BorderThickness = new Thickness(value ? 2 : 1);
            }
        }

        /// <summary>Shows the object as it is now; a box being typed in is left alone until the object's text changes.</summary>
        internal void ShowContent()
        {
            if (TextBox == null)
            {
                _caption.Text = LabelObject is BarcodeObject barcode
                    ? "Barcode: " + barcode.BarcodeText
                    : LabelObject.GetType().Name.Replace("Object", string.Empty);
                return;
            }
            TextBox.IsReadOnly = !_owner.CanType(LabelObject);
            string text = LabelObject.TextData.Text;
            if (!TextBox.IsKeyboardFocused || text != _shownText)
            {
                TextBox.Text = _shownText = text;
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            bool add = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            if (!(TextBox?.IsKeyboardFocusWithin ?? false))
            {
                // outside a box the keyboard goes to the frame, so cut, copy and paste reach the label service
                Focus();
            }
            _owner.Select(this, add);
            e.Handled = true;
        }
    }
}
