// Stand-in for the WPFCommon library: the label editing frame (the control the label is edited in),
// and the mediator through which services reach it. A renderer is not rebuilt: each label's objects
// are listed plainly, one object frame each (see EditObjectFrameList). A click selects an object (Ctrl
// adds), and the selection goes into SelectedObjects with each object's mapping; text selected in a
// box goes into SelectedTextContent. Text typed into a text object becomes its mapping's fixed text (a
// new mapping list handed back through CurrentDataMaplist), or the current data row's value when the
// object shows a single data field; a data column dropped on an object becomes its mapping. The toolbox's new text object is handed on through
// CurrentSelectedObject (the label service places it and asks for its focus).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DYMO.Common;
using DYMO.DLS.Runtime;
using Label = DYMO.DLS.Runtime.Label;
using Thickness = System.Windows.Thickness;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls
{
    public class LabelEditFrame : ContentControl
    {
        public static readonly DependencyProperty CurrentLabelsProperty =
            DependencyProperty.Register(nameof(CurrentLabels), typeof(IEnumerable<Label>), typeof(LabelEditFrame), new PropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty CurrentLabelProperty =
            DependencyProperty.Register(nameof(CurrentLabel), typeof(Label), typeof(LabelEditFrame), new PropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty CurrentDataMaplistProperty =
            DependencyProperty.Register(nameof(CurrentDataMaplist), typeof(DataMappingListCollection), typeof(LabelEditFrame),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => { OnSourceChanged(d, e); ((LabelEditFrame)d).CheckWartermarkByMapping(); }));

        public static readonly DependencyProperty CurrentRowProperty =
            DependencyProperty.Register(nameof(CurrentRow), typeof(DataRow), typeof(LabelEditFrame), new PropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty SelectedObjectsProperty =
            DependencyProperty.Register(nameof(SelectedObjects), typeof(SelectedObjectInfoCollection), typeof(LabelEditFrame), new PropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty SelectedTextContentProperty =
            DependencyProperty.Register(nameof(SelectedTextContent), typeof(SelectedTextInfoCollection), typeof(LabelEditFrame), new PropertyMetadata(null));

        public static readonly DependencyProperty ToolBoxItemsProperty =
            DependencyProperty.Register(nameof(ToolBoxItems), typeof(ToolBoxItems), typeof(LabelEditFrame),
                new PropertyMetadata(ToolBoxItems.None, (d, e) => ((LabelEditFrame)d).QueueRefresh()));

        public static readonly DependencyProperty CurrentSelectedObjectProperty =
            DependencyProperty.Register(nameof(CurrentSelectedObject), typeof(LabelObject), typeof(LabelEditFrame),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ShowWatermarkProperty =
            DependencyProperty.Register(nameof(ShowWatermark), typeof(bool), typeof(LabelEditFrame), new PropertyMetadata(true));

        private readonly StackPanel _labelLists = new StackPanel();
        private readonly Button _addText = new Button { Content = "Add text", Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left };
        private readonly List<Label> _watchedLabels = new List<Label>();
        private INotifyPropertyChanged _watchedContext;
        private bool _refreshQueued;

        public LabelEditFrame()
        {
            Focusable = true;
            _addText.Click += (s, e) => AddTextObject();
            var panel = new DockPanel();
            DockPanel.SetDock(_addText, Dock.Top);
            panel.Children.Add(_addText);
            panel.Children.Add(new ScrollViewer { Content = _labelLists, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, Focusable = false });
            Content = panel;
            MouseLeftButtonDown += OnMouseDown;
            DataContextChanged += (s, e) => WatchContext();
            Loaded += (s, e) =>
            {
                LabelEditFrameMediator.Instance.LabelEditFrame = this;
                Watch(true);
                QueueRefresh();
            };
            Unloaded += (s, e) =>
            {
                if (LabelEditFrameMediator.Instance.LabelEditFrame == this)
                {
                    LabelEditFrameMediator.Instance.LabelEditFrame = null;
                }
                Watch(false);
            };
        }

        /// <summary>The labels shown (several for multi-label editors).</summary>
        public IEnumerable<Label> CurrentLabels
        {
            get { return (IEnumerable<Label>)GetValue(CurrentLabelsProperty); }
            set { SetValue(CurrentLabelsProperty, value); }
        }

        /// <summary>The label shown when CurrentLabels is not set.</summary>
        public Label CurrentLabel
        {
            get { return (Label)GetValue(CurrentLabelProperty); }
            set { SetValue(CurrentLabelProperty, value); }
        }

        public DataMappingListCollection CurrentDataMaplist
        {
            get { return (DataMappingListCollection)GetValue(CurrentDataMaplistProperty); }
            set { SetValue(CurrentDataMaplistProperty, value); }
        }

        /// <summary>The data row shown on the label: text typed into an object showing one field goes into it.</summary>
        public DataRow CurrentRow
        {
            get { return (DataRow)GetValue(CurrentRowProperty); }
            set { SetValue(CurrentRowProperty, value); }
        }

        public SelectedObjectInfoCollection SelectedObjects
        {
            get { return (SelectedObjectInfoCollection)GetValue(SelectedObjectsProperty); }
            set { SetValue(SelectedObjectsProperty, value); }
        }

        public SelectedTextInfoCollection SelectedTextContent
        {
            get { return (SelectedTextInfoCollection)GetValue(SelectedTextContentProperty); }
            set { SetValue(SelectedTextContentProperty, value); }
        }

        /// <summary>Kinds of object the label type's toolbox offers (this frame makes text objects).</summary>
        public ToolBoxItems ToolBoxItems
        {
            get { return (ToolBoxItems)GetValue(ToolBoxItemsProperty); }
            set { SetValue(ToolBoxItemsProperty, value); }
        }

        /// <summary>The object the toolbox has just made, for the label service to place on the label.</summary>
        public LabelObject CurrentSelectedObject
        {
            get { return (LabelObject)GetValue(CurrentSelectedObjectProperty); }
            set { SetValue(CurrentSelectedObjectProperty, value); }
        }

        /// <summary>True while no label object is mapped to anything: the frame shows its hint.</summary>
        public bool ShowWatermark
        {
            get { return (bool)GetValue(ShowWatermarkProperty); }
            private set { SetValue(ShowWatermarkProperty, value); }
        }

        /// <summary>Bounds (DIPs, label coordinates) of the objects being moved or resized; Empty when none.</summary>
        public Rect manipulatebounds { get; set; } = Rect.Empty;

        public void CheckWartermarkByMapping()
        {
            var mappings = CurrentDataMaplist;
            ShowWatermark = mappings == null || !mappings.Any(m => m.Items.Count > 0);
        }

        /// <summary>The object frames of all labels shown.</summary>
        public IEnumerable<ObjectEditFrame> ObjectFrames
        {
            get { return _labelLists.Children.OfType<EditObjectFrameList>().SelectMany(l => l.ObjectEditFramList.OfType<ObjectEditFrame>()); }
        }

        #region Selection and typing

        /// <summary>Selects the object of the frame; with add, adds it to the selection or takes it out.</summary>
        internal void Select(ObjectEditFrame frame, bool add)
        {
            var selection = SelectedObjects;
            if (selection == null)
            {
                return;
            }
            var existing = selection.FirstOrDefault(i => ReferenceEquals(i.LabelObject, frame.LabelObject));
            if (add)
            {
                if (existing != null)
                {
                    selection.Remove(existing);
                    return;
                }
            }
            else
            {
                if (existing != null && selection.Count == 1)
                {
                    return;
                }
                selection.Clear();
            }
            selection.Add(new SelectedObjectInfo(frame.LabelObject, CurrentDataMaplist?.Mapping(frame.LabelObject.Name)));
        }

        internal void TextSelectionChanged(ObjectEditFrame frame)
        {
            var content = SelectedTextContent;
            if (content == null || !frame.TextBox.IsKeyboardFocused)
            {
                return;
            }
            content.Clear();
            if (frame.TextBox.SelectionLength > 0)
            {
                content.Add(new SelectedTextInfo(frame.TextBox.SelectedText, CurrentDataMaplist?.Mapping(frame.LabelObject.Name)));
            }
        }

        /// <summary>The box lost the focus: its selected text is no longer the selection, and its text goes to the label.</summary>
        internal void TextEditEnded(ObjectEditFrame frame)
        {
            SelectedTextContent?.Clear();
            // a frame taken away (another editor shown) hands nothing on
            if (IsVisible && !frame.TextBox.IsReadOnly && frame.TextBox.Text != frame.LabelObject.TextData.Text)
            {
                SetText(frame.LabelObject, frame.TextBox.Text);
            }
        }

        /// <summary>True when text typed into the object can be handed on (see SetText).</summary>
        internal bool CanType(LabelObject labelObject)
        {
            if (CurrentDataMaplist == null)
            {
                return false;
            }
            var mapping = CurrentDataMaplist.Mapping(labelObject.Name);
            var fields = mapping?.Items.OfType<DataMappingFieldItem>().ToList();
            return fields == null || fields.Count == 0 || (mapping.Items.Count == 1 && RowField(fields[0]) != null);
        }

        /// <summary>
        /// The text becomes the object's mapping (fixed text in the object's style) in a new mapping list
        /// handed back through CurrentDataMaplist, so that the data mapping service maps it and undo keeps
        /// it; an object showing one data field gets the text into the current row instead, which the data
        /// service maps.
        /// </summary>
        private void SetText(LabelObject labelObject, string text)
        {
            var mappings = CurrentDataMaplist;
            var mapping = mappings?.Mapping(labelObject.Name);
            var field = mapping?.Items.Count == 1 ? RowField(mapping.Items[0] as DataMappingFieldItem) : null;
            if (field != null)
            {
                CurrentRow[field] = text;
                return;
            }
            if (!CanType(labelObject))
            {
                return;
            }
            ReplaceMapping(labelObject, style => new DataMappingTextItem(new TextData(new StyledText(text, style))), mappings.AutoMappingOn);
        }

        /// <summary>A data column dropped on an object becomes its mapping; auto mapping is off from then on, as for a hand-made mapping.</summary>
        internal void ColumnDropped(ObjectEditFrame frame, DataColumn column)
        {
            if (CurrentDataMaplist != null)
            {
                ReplaceMapping(frame.LabelObject, style => new DataMappingFieldItem(column.ColumnName, style), false);
            }
        }

        /// <summary>The object's mapping becomes the one item (in the object's style), in a new mapping list handed back through CurrentDataMaplist.</summary>
        private void ReplaceMapping(LabelObject labelObject, Func<TextStyle, DataMappingItem> item, bool autoMappingOn)
        {
            var mappings = CurrentDataMaplist;
            var mapping = mappings.Mapping(labelObject.Name);
            var textObject = labelObject as TextObject;
            var style = textObject?.StyledText.Elements.FirstOrDefault()?.Attributes ?? textObject?.DefaultTextStyle ?? new TextStyle();
            var replacement = new DataMapping(labelObject.Name, new[] { item(style) });
            var changed = new DataMappingListCollection(mappings.Select(m => ReferenceEquals(m, mapping) ? replacement : m)) { AutoMappingOn = autoMappingOn };
            if (mapping == null)
            {
                changed.Add(replacement);
            }
            SetCurrentValue(CurrentDataMaplistProperty, changed);
        }

        /// <summary>The column of the current row that the field item takes its value from, or null.</summary>
        private string RowField(DataMappingFieldItem item)
        {
            var row = CurrentRow;
            return item != null && row != null && row.Table != null && row.Table.Columns.Contains(item.FieldName) ? item.FieldName : null;
        }

        private void AddTextObject()
        {
            var textObject = (TextObject)LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Text, "TEXT", string.Empty);
            var font = LabelEditFrameMediator.Instance.DefaultTextFormattingModel.fontInfor;
            if (font != null)
            {
                textObject.DefaultTextStyle = new TextStyle(font, textObject.ForegroundColor);
            }
            SetCurrentValue(CurrentSelectedObjectProperty, textObject);
        }

        /// <summary>A click beside the objects (which handle their own) takes the keyboard from the boxes and clears the selection.</summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Focus();
            SelectedObjects?.Clear();
        }

        /// <summary>Selects the named object and puts the keyboard into it (the label service asks for this once it placed a new object).</summary>
        internal void FocusObject(string name)
        {
            Refresh();
            var frame = ObjectFrames.LastOrDefault(f => f.LabelObject.Name == name);
            if (frame != null)
            {
                Select(frame, false);
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => ((UIElement)frame.TextBox ?? frame).Focus()));
            }
        }

        #endregion

        #region Following the label, mappings, row and selection

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var frame = (LabelEditFrame)d;
            if (frame.IsLoaded)
            {
                frame.Hook(e.OldValue, false);
                frame.Hook(e.NewValue, true);
            }
            frame.QueueRefresh();
        }

        private void Watch(bool on)
        {
            foreach (var source in new object[] { CurrentLabels, CurrentLabel, CurrentDataMaplist, CurrentRow, SelectedObjects })
            {
                Hook(source, on);
            }
            if (!on)
            {
                _watchedLabels.ForEach(l => HookLabel(l, false));
                _watchedLabels.Clear();
            }
            WatchContext();
        }

        /// <summary>The view model's changes may change the label's objects silently: each one refreshes the frame.</summary>
        private void WatchContext()
        {
            if (_watchedContext != null)
            {
                _watchedContext.PropertyChanged -= OnAnyChange;
            }
            _watchedContext = IsLoaded ? DataContext as INotifyPropertyChanged : null;
            if (_watchedContext != null)
            {
                _watchedContext.PropertyChanged += OnAnyChange;
            }
        }

        private void Hook(object source, bool on)
        {
            if (source is SelectedObjectInfoCollection selection)
            {
                selection.CollectionChanged -= OnSelectionChanged;
                if (on)
                {
                    selection.CollectionChanged += OnSelectionChanged;
                }
            }
            else if (source is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged -= OnAnyChange;
                if (on)
                {
                    collection.CollectionChanged += OnAnyChange;
                }
            }
            else if (source is DataRow row && row.Table != null)
            {
                row.Table.ColumnChanged -= OnAnyChange;
                if (on)
                {
                    row.Table.ColumnChanged += OnAnyChange;
                }
            }
        }

        private void HookLabel(Label label, bool on)
        {
            label.LabelChanged -= OnAnyChange;
            label.LabelLayoutChanged -= OnAnyChange;
            if (on)
            {
                label.LabelChanged += OnAnyChange;
                label.LabelLayoutChanged += OnAnyChange;
            }
        }

        private void OnAnyChange(object sender, EventArgs e)
        {
            QueueRefresh();
        }

        private void OnSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var selected = new HashSet<LabelObject>((SelectedObjects ?? new SelectedObjectInfoCollection()).Select(i => i.LabelObject));
            foreach (var frame in ObjectFrames)
            {
                frame.IsSelected = selected.Contains(frame.LabelObject);
            }
        }

        private void QueueRefresh()
        {
            if (!_refreshQueued)
            {
                _refreshQueued = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(Refresh));
            }
        }

        /// <summary>Shows the labels' objects as they are now and keeps the selection to objects still shown, with their current mappings.</summary>
        private void Refresh()
        {
            _refreshQueued = false;
            var labels = (CurrentLabels ?? (CurrentLabel == null ? Enumerable.Empty<Label>() : new[] { CurrentLabel })).Where(l => l != null).ToList();
            if (IsLoaded)
            {
                _watchedLabels.Except(labels).ToList().ForEach(l => HookLabel(l, false));
                labels.Except(_watchedLabels).ToList().ForEach(l => HookLabel(l, true));
                _watchedLabels.Clear();
                _watchedLabels.AddRange(labels);
            }
            while (_labelLists.Children.Count > labels.Count)
            {
                _labelLists.Children.RemoveAt(_labelLists.Children.Count - 1);
            }
            for (int i = 0; i < labels.Count; i++)
            {
                if (i == _labelLists.Children.Count)
                {
                    _labelLists.Children.Add(new EditObjectFrameList { Margin = new Thickness(0, 0, 0, 4), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) });
                }
                var list = (EditObjectFrameList)_labelLists.Children[i];
                list.CurrentLabel = labels[i];
                list.Sync(this);
            }
            _addText.Visibility = ToolBoxItems.HasFlag(ToolBoxItems.Text) ? Visibility.Visible : Visibility.Collapsed;

            var selection = SelectedObjects;
            if (selection != null)
            {
                var shown = new HashSet<LabelObject>(labels.SelectMany(l => l.LabelObjects));
                foreach (var info in selection.ToList())
                {
                    var mapping = CurrentDataMaplist?.Mapping(info.LabelObject.Name);
                    if (!shown.Contains(info.LabelObject))
                    {
                        selection.Remove(info);
                    }
                    else if (!ReferenceEquals(info.Mapping, mapping))
                    {
                        selection[selection.IndexOf(info)] = new SelectedObjectInfo(info.LabelObject, mapping);
                    }
                }
            }
            OnSelectionChanged(this, null);
        }

        #endregion
    }

    public class LabelEditFrameMediator
    {
        private static readonly LabelEditFrameMediator _instance = new LabelEditFrameMediator();

        private LabelEditFrameMediator()
        {
            DefaultTextFormattingModel = new TextFormattingModel();
            DefaultTextFormattingModel.SetFontInfo(default(TextFitMode), new FontInfo());
        }

        public static LabelEditFrameMediator Instance
        {
            get { return _instance; }
        }

        public LabelEditFrame LabelEditFrame { get; set; }

        /// <summary>Formatting new text objects take.</summary>
        public TextFormattingModel DefaultTextFormattingModel { get; set; }

        /// <summary>Set when a label is (re)set, so pinned formatting bars open again with it.</summary>
        public bool OpenPinnedBarsOnSet { get; set; }

        /// <summary>Name of the label object that should have the editing focus.</summary>
        public string FocusedObjectName { get; private set; }

        public void SetObjectFocus(string objectName)
        {
            FocusedObjectName = objectName;
            LabelEditFrame?.FocusObject(objectName);
        }

        /// <summary>Closes every open popup (menus, overflows, bars) placed on the editing frame.</summary>
        public void CloseAllOverflows()
        {
            foreach (var popup in FramePopups())
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>Closes the formatting bar popups on the frame; pinned ones (StaysOpen) only when closePinned.</summary>
        public void CloseFormattingBarWindow(bool closePinned)
        {
            foreach (var popup in FramePopups().Where(p => p.Child is FrameworkElement child && child.DataContext is TextFormattingModel))
            {
                if (closePinned || !popup.StaysOpen)
                {
                    popup.IsOpen = false;
                }
            }
        }

        private IEnumerable<Popup> FramePopups()
        {
            var frame = LabelEditFrame;
            if (frame == null)
            {
                yield break;
            }
            foreach (PresentationSource source in PresentationSource.CurrentSources.OfType<PresentationSource>().ToList())
            {
                if (source.RootVisual is FrameworkElement root && root.Parent is Popup popup && popup.IsOpen
                    && popup.PlacementTarget != null && IsInside(popup.PlacementTarget, frame))
                {
                    yield return popup;
                }
            }
        }

        private static bool IsInside(DependencyObject element, DependencyObject ancestor)
        {
            for (var current = element; current != null; current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current))
            {
                if (current == ancestor)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
