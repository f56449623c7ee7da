// Stand-in for the WPFCommon library: filterable template data and the selector popup that lists it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.FilterControl
{
    public interface IFilterData
    {
        /// <summary>The items, as a view the selector and lists can filter and sort.</summary>
        ICollectionView Data { get; }

        /// <summary>Filter data for the given source (e.g. a template pack) in the same form.</summary>
        IFilterData createIFilterData(object source);
    }

    /// <summary>Lists TemplateData's items that pass ValidationPredicate; choosing one raises SelectedItemChanged.</summary>
    public class FilterSelector : Border
    {
        private readonly ListView _list = new ListView();
        private readonly TextBlock _noResults = new TextBlock { Margin = new Thickness(8), Visibility = Visibility.Collapsed };
        private IFilterData _templateData;
        private Predicate<object> _validationPredicate;

        public FilterSelector()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(_noResults, Dock.Top);
            panel.Children.Add(_noResults);
            panel.Children.Add(_list);
            Child = panel;
            _list.SelectionChanged += (s, e) => SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler SelectedItemChanged;

        public IFilterData TemplateData
        {
            get { return _templateData; }
            set { _templateData = value; Refill(); }
        }

        public Predicate<object> ValidationPredicate
        {
            get { return _validationPredicate; }
            set { _validationPredicate = value; Refill(); }
        }

        public Style ListViewStyle
        {
            get { return _list.Style; }
            set { _list.Style = value; }
        }

        public string NoResultsMessage
        {
            get { return _noResults.Text; }
            set { _noResults.Text = value; }
        }

        public object SelectedItem
        {
            get { return _list.SelectedItem; }
        }

        public T GetSelectedItem<T>() where T : class
        {
            return _list.SelectedItem as T;
        }

        private void Refill()
        {
            IEnumerable<object> items = _templateData?.Data?.Cast<object>() ?? Enumerable.Empty<object>();
            if (_validationPredicate != null)
            {
                items = items.Where(i => _validationPredicate(i));
            }
            var list = items.ToList();
            _list.ItemsSource = list;
            _noResults.Visibility = list.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
