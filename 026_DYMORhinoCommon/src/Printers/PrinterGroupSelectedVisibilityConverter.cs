/*
 * Multi-binding converter that returns Visible when the assigned printer is in a read-only
 * collection of included printers and Collapsed otherwise; converting back throws
 * NotSupportedException.
 */
using System;

using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DYMO.CrossPlatform.Services.ServiceImplementations.LoggerService;

namespace DYMO.Rhino.Common.Printers
{
    [ValueConversion(typeof(XTLPrinterDescriptor), typeof(Visibility))]
    public class PrinterGroupSelectedVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type patterns fail for null or wrongly typed slots, so those inputs fall through
            // to Collapsed rather than throwing.
            if (values[0] is ReadOnlyObservableCollection<object> includedPrinters && values[1] is BasePrinterDescriptor assignedPrinter)
            {
                if (includedPrinters.Contains(assignedPrinter))
                    return includedPrinters.FirstOrDefault(p => p.Equals(assignedPrinter)) != null ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object values, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
