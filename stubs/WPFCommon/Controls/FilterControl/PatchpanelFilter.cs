// Stand-in for the WPFCommon library: a row of drop-down filters. Each item of FilterList shows as a
// combo box of its Values under its Name; choosing values writes filterCriteria (Name -> chosen value).
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DYMO.WPFCommon.Controls.FilterControl
{
    public class PatchpanelFilter : UserControl
    {
        public static readonly DependencyProperty FilterListProperty =
            DependencyProperty.Register("FilterList", typeof(IEnumerable), typeof(PatchpanelFilter),
                new PropertyMetadata(null, (d, e) => ((PatchpanelFilter)d).Rebuild()));

        public static readonly DependencyProperty filterCriteriaProperty =
            DependencyProperty.Register("filterCriteria", typeof(Dictionary<string, object>), typeof(PatchpanelFilter),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal };

        public PatchpanelFilter()
        {
            Content = _panel;
        }

        public IEnumerable FilterList
        {
            get { return (IEnumerable)GetValue(FilterListProperty); }
            set { SetValue(FilterListProperty, value); }
        }

        public Dictionary<string, object> filterCriteria
        {
            get { return (Dictionary<string, object>)GetValue(filterCriteriaProperty); }
            set { SetValue(filterCriteriaProperty, value); }
        }

        private void Rebuild()
        {
            _panel.Children.Clear();
            if (FilterList == null)
            {
                return;
            }
            foreach (object filter in FilterList)
            {
                var label = new TextBlock { Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center, DataContext = filter };
                label.SetBinding(TextBlock.TextProperty, new Binding("Name"));
                var combo = new ComboBox { MinWidth = 80, Margin = new Thickness(0, 0, 8, 0), DataContext = filter };
                combo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Values"));
                combo.SelectionChanged += (s, e) => OnSelection(label.Text, combo.SelectedItem);
                _panel.Children.Add(label);
                _panel.Children.Add(combo);
            }
        }

        private void OnSelection(string name, object value)
        {
            // A new dictionary each time, so the two-way binding hands the change on.
            var criteria = filterCriteria == null ? new Dictionary<string, object>() : new Dictionary<string, object>(filterCriteria);
            if (value == null)
            {
                criteria.Remove(name);
            }
            else
            {
                criteria[name] = value;
            }
            filterCriteria = criteria;
        }
    }
}
