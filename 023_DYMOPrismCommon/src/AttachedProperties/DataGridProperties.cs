/*
 * Attached bool properties for WPF elements, only one of which changes behaviour. Setting
 * ScrollSelectedItemIntoView to true on a DataGrid subscribes a shared static handler to the
 * grid's SelectionChanged event, and that handler scrolls the newly selected row into view.
 * Setting it back to false unsubscribes the handler. Each of the other properties has no change
 * callback: its Get and Set pair only stores a per-element flag, false by default, and nothing in
 * this class reads those flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace DYMO.Prism.Common.AttachedProperties
{
    public static class DataGridProperties
    {
        /// <summary>
        /// The default is false, so a DataGrid that never sets the property has no handler
        /// attached. The change callback runs only when the new value differs from the old one, so
        /// false to true adds the handler once and true to false removes it.
        /// </summary>
        public static readonly DependencyProperty ScrollSelectedItemIntoViewProperty =
    DependencyProperty.RegisterAttached("ScrollSelectedItemIntoView",
    typeof(bool), typeof(DataGridProperties),
    new FrameworkPropertyMetadata(false, OnScrollSelectedItemIntoViewChanged));

        public static bool GetScrollSelectedItemIntoView(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollSelectedItemIntoViewProperty);
        }

        public static void SetScrollSelectedItemIntoView(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollSelectedItemIntoViewProperty, value);
        }

        /// <summary>
        /// Any value change on an element that is not a DataGrid throws, for example setting true
        /// on a ListBox. Setting false on such an element that never set the property does not
        /// reach this method, because the value stays false and no change is raised.
        /// </summary>
        private static void OnScrollSelectedItemIntoViewChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            DataGrid dataGrid = obj as DataGrid;
            if (dataGrid == null)
                throw new Exception("ScrollSelectedItemIntoView property" +
                    " can only be attached to a DataGrid");

            // The handler is a static method, so every grid shares one delegate, and adding and
            // removing must stay paired on the same grid. A repeated true does not trigger this
            // callback, so a grid gets at most one subscription from this property.
            if ((bool)args.NewValue)
                dataGrid.SelectionChanged += dg_SelectionChanged;
            else
                dataGrid.SelectionChanged -= dg_SelectionChanged;
        }

        /// <summary>
        /// Scrolls only to the first entry in AddedItems. If one selection change adds, say, three
        /// rows, the grid scrolls to whichever of them comes first in that list. A change that only
        /// removes items leaves AddedItems empty and the scroll position as it was.
        /// </summary>
        private static void dg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                DataGrid selectedList = sender as DataGrid;
                selectedList.ScrollIntoView(e.AddedItems[0]);
            }
        }

        // DependencyProperty object for IsMouseOverParentColumn
        public static readonly DependencyProperty IsMouseOverParentColumnProperty =
            DependencyProperty.RegisterAttached("IsMouseOverParentColumn", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsMouseOverParentColumn
        public static bool GetIsMouseOverParentColumn(DependencyObject obj)
        {
            // An element that never set this flag gets false back, since a bool attached property
            // registered without metadata defaults to false. The same holds for each getter below.
            return (bool)obj.GetValue(IsMouseOverParentColumnProperty);
        }

        public static void SetIsMouseOverParentColumn(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverParentColumnProperty, value);
        }

        // DependencyProperty object for IsMouseOverGridCellColumnHeader
        public static readonly DependencyProperty IsMouseOverGridCellColumnHeaderProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridCellColumnHeader", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsMouseOverGridCellColumnHeader
        public static bool GetIsMouseOverGridCellColumnHeader(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridCellColumnHeaderProperty);
        }
        public static void SetIsMouseOverGridCellColumnHeader(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridCellColumnHeaderProperty, value);
        }

        // DependencyProperty object for IsMouseOverGridCellRowHeader
        public static readonly DependencyProperty IsMouseOverGridCellRowHeaderProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridCellRowHeader", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsMouseOverGridCellRowHeader
        public static bool GetIsMouseOverGridCellRowHeader(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridCellRowHeaderProperty);
        }
        public static void SetIsMouseOverGridCellRowHeader(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridCellRowHeaderProperty, value);
        }

        // DependencyProperty object for IsMouseOverGridRowHeaderButton
        public static readonly DependencyProperty IsMouseOverGridRowHeaderButtonProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridRowHeaderButton", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsMouseOverGridRowHeaderButton
        public static bool GetIsMouseOverGridRowHeaderButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridRowHeaderButtonProperty);
        }
        public static void SetIsMouseOverGridRowHeaderButton(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridRowHeaderButtonProperty, value);
        }

        // DependencyProperty object for IsMouseOverGridColumnHeaderButton
        public static readonly DependencyProperty IsMouseOverGridColumnHeaderButtonProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridColumnHeaderButton", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsMouseOverGridColumnHeaderButton
        public static bool GetIsMouseOverGridColumnHeaderButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridColumnHeaderButtonProperty);
        }
        public static void SetIsMouseOverGridColumnHeaderButton(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridColumnHeaderButtonProperty, value);
        }

        // DependencyProperty object for IsMouseOverGridRowHeader
        public static readonly DependencyProperty IsMouseOverGridRowHeaderProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridRowHeader", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsMouseOverGridRowHeader
        public static bool GetIsMouseOverGridRowHeader(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridRowHeaderProperty);
        }
        public static void SetIsMouseOverGridRowHeader(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridRowHeaderProperty, value);
        }

        // DependencyProperty object for IsDataGridCellSelected
        public static readonly DependencyProperty IsDataGridCellSelectedProperty =
            DependencyProperty.RegisterAttached("IsDataGridCellSelected", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsDataGridCellSelected
        public static bool GetIsDataGridCellSelected(DependencyObject obj)
        {
            // Like the other flags registered without metadata, setting this raises no callback
            // here; it only changes the value that bindings or triggers on the element observe.
            return (bool)obj.GetValue(IsDataGridCellSelectedProperty);
        }
        public static void SetIsDataGridCellSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDataGridCellSelectedProperty, value);
        }

        // DependencyProperty object for IsDataGridRowNotSelected
        public static readonly DependencyProperty IsDataGridRowNotSelectedProperty =
            DependencyProperty.RegisterAttached("IsDataGridRowNotSelected", typeof(bool), typeof(DataGridProperties));

        // C# setter and a getter for IsDataGridRowNotSelected
        public static bool GetIsDataGridRowNotSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDataGridRowNotSelectedProperty);
        }
        public static void SetIsDataGridRowNotSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDataGridRowNotSelectedProperty, value);
        }
    }
}
