/*
 * Shows an element only on the tree item whose header is the printer descriptor passed in
 * values[2]. It expects a TreeView in values[0] and a TreeViewItem in values[1], and it searches
 * the tree's top-level CollectionViewGroup items. XTL descriptors are tried first, then Rhino
 * descriptors. Any other value leaves the result Collapsed. Cast, format and range exceptions are
 * swallowed, and they also give Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DYMO.Rhino.Common.Printers;

namespace DYMO.Rhino.Main.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class ListItemToVisibilityConversion : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Visibility.Collapsed;
            try
            {
                var treeView = (TreeView)values[0];
                var listItem = (TreeViewItem)values[1];
                var val = values[2];
                var xtlPD = val as XTLPrinterDescriptor;
                if (xtlPD != null)
                {
                    // Only groups that contain this item's header are checked, so ungrouped items
                    // never show the element.
                    foreach (var group in treeView.Items.OfType<CollectionViewGroup>())
                    {
                        if (group.Items.Contains(listItem.Header))
                        {
                            // Both comparisons are reference equality: the header must be the very
                            // same object as the descriptor in values[2].
                            if (group.Items.OfType<XTLPrinterDescriptor>().Any(v => v == listItem.Header && v == xtlPD))
                            {
                                return Visibility.Visible;
                            }
                        }
                    }
                }
                else
                {
                    // This is reached only when values[2] is not an XTL descriptor; it follows the
                    // same group search for Rhino descriptors.
                    var r6kPD = val as RhinoPrinterDescriptor;
                    if (r6kPD != null)
                    {
                        foreach (var group in treeView.Items.OfType<CollectionViewGroup>())
                        {
                            if (group.Items.Contains(listItem.Header))
                            {
                                if (group.Items.OfType<RhinoPrinterDescriptor>().Any(v => v == listItem.Header && v == r6kPD))
                                {
                                    return Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }
            catch (FormatException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidCastException) { }
            return visibility;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
