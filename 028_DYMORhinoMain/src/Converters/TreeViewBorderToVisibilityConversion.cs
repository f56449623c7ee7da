/*
 * Gives Visible for every tree item except the first top-level container, which stays Collapsed.
 * Bad casts are swallowed and also give Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DYMO.Rhino.Main.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class TreeViewBorderToVisibilityConversion : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Visibility.Collapsed;
            try
            {
                var treeView = (TreeView)values[0];
                var listItem = (TreeViewItem)values[1];
                // Before containers are generated, ContainerFromIndex returns null. The item then
                // differs from it and is shown.
                if (treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem != listItem)
                {
                    visibility = Visibility.Visible;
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
