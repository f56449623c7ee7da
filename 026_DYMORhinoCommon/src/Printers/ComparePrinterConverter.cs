/*
 * Multi-binding converter that returns true when a selected printer string equals the Model of the
 * OfficePrinterDescriptor shown in a ListViewItem; converting back throws NotSupportedException.
 */
using System;

using System.Windows;
using System.Windows.Data;
using DYMO.CrossPlatform.Services.ServiceImplementations.LoggerService;


namespace DYMO.Rhino.Common.Printers
{
    [ValueConversion(typeof(String), typeof(OfficePrinterDescriptor))]
    public class ComparePrinterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The casts throw InvalidCastException when values[0] is not a string or null, when
            // values[1] is not a ListViewItem, or when the item's Content is not an
            // OfficePrinterDescriptor.
            var selectedPrinter = (string)values[0];
            var isSelected = (System.Windows.Controls.ListViewItem)values[1];
            var content = ((OfficePrinterDescriptor)isSelected.Content).Model;
            return selectedPrinter == content;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
