/*
 * Keeps an attached IsItemSelected flag on ListViewItem containers in step with mouse clicks; item
 * templates use this flag to change an icon. A click with Control or the Windows key while the
 * ListView has a selection first flags every template in the caller's SelectedTemplates, then
 * toggles the clicked item. A plain click on an already selected item flags every selected item,
 * and any other click clears the flag on all items. PPTemplateStyleHelper repeats this logic for
 * LabelTemplate lists. JobFileImageStyleHelper takes the ListView and item directly and counts
 * Shift instead of the Windows key. Only realized containers are touched, since ContainerFromItem
 * returns null for items without a generated container.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.Common.HelperClasses
{
    /// <summary>
    /// Stateless helpers for lists of BaseTemplate items; all members are static, so T only types
    /// the SelectedTemplates collection.
    /// </summary>
    public class TemplateStyleHelper<T> where T : BaseTemplate
    {
        /// <summary>
        /// Meant to handle a mouse-down on a ListViewItem. sender must be that item, and args is
        /// not read. SelectedTemplates is the caller's own record of chosen templates, which this
        /// method reads but never changes.
        /// </summary>
        public static void ApplyStyleOnMouseDown(
            object sender,
            RoutedEventArgs args,
            ObservableCollection<T> SelectedTemplates)
        {
            // cast ListViewItem object from sender
            ListViewItem listViewItem = sender as ListViewItem;

            // get the listView control
            ListView listViewControl = VisualTreeHelpers.FindVisualParent<ListView>(listViewItem);

            // An item with no ListView ancestor gets no styling.
            if (listViewControl == null) return;

            // get the modifier keys
            var modifierKeys = Keyboard.Modifiers;

            // is any control key pressed
            bool ctrlCliked = (modifierKeys & (ModifierKeys.Control | ModifierKeys.Windows)) != 0;

            if (listViewControl.SelectedItems.Count > 0 &&
                ctrlCliked == true)
            {
                //change style for all selected items
                ChangeStyle(listViewControl, SelectedTemplates);

                // ChangeStyle has already flagged every template in SelectedTemplates, so a
                // clicked item in that list reads true here and is cleared, while one that is not
                // in the list gets flagged. The net effect toggles the clicked item against
                // SelectedTemplates.
                if (!SelectedTemplates.Contains(listViewItem.Content))
                {
                    // change icon
                    listViewItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                }
                else if ((bool)listViewItem.GetValue(ListViewProperties.IsItemSelectedProperty))
                {
                    // change icon
                    listViewItem.SetValue(ListViewProperties.IsItemSelectedProperty, false);
                }
            }
            else
            {
                // A plain click on an item the ListView already selects flags every selected item
                // and leaves the rest as they are.
                if (listViewControl.SelectedItems.Contains(listViewItem.Content))
                {
                    foreach (var item in listViewControl.SelectedItems)
                    {
                        var selectedItem = listViewControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                        if (selectedItem != null) selectedItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                    }
                }
                // if selected items has this item and
                // at the same time selected templates list has this item do nothing
                else if (!SelectedTemplates.Contains(listViewItem.Content) ||
                    !listViewControl.SelectedItems.Contains(listViewItem.Content))
                {
                    // update status for all items
                    UpdateStatus(listViewControl);
                }
            }
        }

        // set ListViewItem.Checked = true only for selected templates
        private static void ChangeStyle(object listBoxControl, ObservableCollection<T> SelectedTemplates)
        {
            // The parameter is typed object but must be a ListView.
            ListView listViewControl = listBoxControl as ListView;
            foreach (T item in SelectedTemplates)
            {
                // until items generate their content this loop is useless,
                // because ItemContainerGenerator.ContainerFromItem(item) will return null
                if (listViewControl.Items.Contains(item))
                {
                    // Items.Contains skips templates that are not in this list, and a null
                    // container means the item is not realized and keeps no flag.
                    ListViewItem myListBoxItem = listViewControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;

                    if (myListBoxItem != null)
                        myListBoxItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                }
            }
        }

        // set ListViewItem.Checked = false for all items
        public static void UpdateStatus(ListView lstViewControl)
        {
            // Public, so callers can reset all flags without a click; only realized containers are
            // cleared.
            foreach (var item in lstViewControl.Items)
            {
                ListViewItem myListBoxItem = lstViewControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;

                if (myListBoxItem != null)
                    myListBoxItem.SetValue(ListViewProperties.IsItemSelectedProperty, false);
            }
        }
    }

    /// <summary>
    /// Same click handling as TemplateStyleHelper, kept as a separate type whose T must be a
    /// LabelTemplate.
    /// </summary>
    public class PPTemplateStyleHelper<T> where T : LabelTemplate
    {
        /// <summary>
        /// sender must be the clicked ListViewItem; args is not read, and SelectedTemplates is only
        /// read.
        /// </summary>
        public static void ApplyStyleOnMouseDown(
            object sender,
            RoutedEventArgs args,
            ObservableCollection<T> SelectedTemplates)
        {
            // cast ListViewItem object from sender
            ListViewItem listViewItem = sender as ListViewItem;

            // get the listView control
            ListView listViewControl = VisualTreeHelpers.FindVisualParent<ListView>(listViewItem);

            if (listViewControl == null) return;

            // get the modifier keys
            var modifierKeys = Keyboard.Modifiers;

            // is any control key pressed
            bool ctrlCliked = (modifierKeys & (ModifierKeys.Control | ModifierKeys.Windows)) != 0;

            // As in TemplateStyleHelper, the modifier path runs only when the ListView already
            // holds at least one selected item.
            if (listViewControl.SelectedItems.Count > 0 &&
                ctrlCliked == true)
            {
                //change style for all selected items
                ChangeStyle(listViewControl, SelectedTemplates);

                // Same toggle: after ChangeStyle, an item in SelectedTemplates is cleared and any
                // other clicked item is flagged.
                if (!SelectedTemplates.Contains(listViewItem.Content))
                {
                    // change icon
                    listViewItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                }
                else if ((bool)listViewItem.GetValue(ListViewProperties.IsItemSelectedProperty))
                {
                    // change icon
                    listViewItem.SetValue(ListViewProperties.IsItemSelectedProperty, false);
                }
            }
            else
            {
                // if selected items has this item and
                // at the same time selected templates list has this item do nothing
                if (listViewControl.SelectedItems.Contains(listViewItem.Content))
                {
                    foreach (var item in listViewControl.SelectedItems)
                    {
                        var selectedItem = listViewControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                        if (selectedItem != null) selectedItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                    }
                }
                else if (!SelectedTemplates.Contains(listViewItem.Content) ||
                    !listViewControl.SelectedItems.Contains(listViewItem.Content))
                {
                    // update status for all items
                    UpdateStatus(listViewControl);
                }
            }
        }

        // set ListViewItem.Checked = true only for selected templates
        private static void ChangeStyle(object listBoxControl, ObservableCollection<T> SelectedTemplates)
        {
            // Must be a ListView; only templates that are present in its Items and realized on
            // screen get flagged.
            ListView listViewControl = listBoxControl as ListView;
            foreach (T item in SelectedTemplates)
            {
                // until items generate their content this loop is useless,
                // because ItemContainerGenerator.ContainerFromItem(item) will return null
                if (listViewControl.Items.Contains(item))
                {
                    ListViewItem myListBoxItem = listViewControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;

                    if (myListBoxItem != null)
                        myListBoxItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                }
            }
        }

        // set ListViewItem.Checked = false for all items
        public static void UpdateStatus(ListView lstViewControl)
        {
            // Clears the flag on every realized container of the list.
            foreach (var item in lstViewControl.Items)
            {
                ListViewItem myListBoxItem = lstViewControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;

                if (myListBoxItem != null)
                    myListBoxItem.SetValue(ListViewProperties.IsItemSelectedProperty, false);
            }
        }
    }

    /// <summary>
    /// Variant for job file lists, where the caller passes the ListView, the clicked container and
    /// its own collection of selected objects.
    /// </summary>
    public static class JobFileImageStyleHelper
    {
        public static void ApplyStyleOnMouseDown(ListView lstControl,
            ListViewItem currentItem, System.Collections.Generic.IEnumerable<object> selectedItems)
        {
            var modifierKeys = Keyboard.Modifiers;
            // Unlike the template helpers, Shift also counts here and the Windows key does not.
            bool ctrlCliked = (modifierKeys & (ModifierKeys.Control | ModifierKeys.Shift)) != 0;

            // Any non-null selectedItems enables the modifier path, even an empty one, since no
            // count is checked. Contains here is the LINQ extension with default equality.
            if (selectedItems != null &&
                ctrlCliked == true)
            {
                //change style for all selected items
                ChangeStyle(lstControl, selectedItems);

                // ChangeStyle has flagged every item of selectedItems, so the clicked item is
                // cleared if it is among them and flagged otherwise.
                if (!selectedItems.Contains(currentItem.Content))
                {
                    // change icon
                    currentItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                }
                else if ((bool)currentItem.GetValue(ListViewProperties.IsItemSelectedProperty))
                {
                    // change icon
                    currentItem.SetValue(ListViewProperties.IsItemSelectedProperty, false);
                }
            }
            else
            {
                // Without a modifier, a click on an item the ListView selects flags all of its
                // selected items, and any other click clears every realized item's flag inline.
                if (lstControl.SelectedItems.Contains(currentItem.Content))
                {
                    foreach (var item in lstControl.SelectedItems)
                    {
                        var selectedItem = lstControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                        if (selectedItem != null) selectedItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                    }
                }
                else if (!selectedItems.Contains(currentItem.Content) ||
                    !lstControl.SelectedItems.Contains(currentItem.Content))
                {
                    // update status for all items
                    foreach (var item in lstControl.Items)
                    {
                        var listViewitem = lstControl.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                        if (listViewitem != null) listViewitem.SetValue(ListViewProperties.IsItemSelectedProperty, false);
                    }
                }
            }
        }

        /// <summary>
        /// Flags each member of selectedFiles that this ListView contains and has a realized
        /// container for.
        /// </summary>
        private static void ChangeStyle(ListView lv, System.Collections.Generic.IEnumerable<object> selectedFiles)
        {
            foreach (var item in selectedFiles)
            {
                // until items generate their content this loop is useless,
                // because ItemContainerGenerator.ContainerFromItem(item) will return null
                if (lv.Items.Contains(item))
                {
                    var myListBoxItem = lv.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                    if (myListBoxItem != null)
                        myListBoxItem.SetValue(ListViewProperties.IsItemSelectedProperty, true);
                }
            }
        }
    }
}
