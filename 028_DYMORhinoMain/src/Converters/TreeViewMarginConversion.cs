/*
 * Gives every tree item except the first top-level container a top margin of 6; the first keeps a
 * zero margin. Bad casts are swallowed and give the zero margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DYMO.Rhino.Main.Converters
{
    [ValueConversion(typeof(object), typeof(Thickness))]
    public class TreeViewMarginConversion : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var margin = new Thickness(0, 0, 0, 0);
            try
            {
                var treeView = (TreeView)values[0];
                var listItem = (TreeViewItem)values[1];
                // A null container at index 0, before generation, counts as different, so the item
                // gets the margin.
                if (treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem != listItem)
                {
                    margin = new Thickness(0, 6, 0, 0);
                }
            }
            catch (FormatException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidCastException) { }
            return margin;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
