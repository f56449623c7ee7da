/*
 * Gives the used share of memory scaled to a length in values[2]. With 30 used, 70 available and
 * 200 it returns 30 / 100 * 200 = 60.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DYMO.Rhino.Main.Converters
{
    [ValueConversion(typeof(Double), typeof(UInt64))]
    public class MemoryUsageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double memoryAvailable = 0;
            double memoryUsed = 0;

            // If either input is unset, both stay 0 and the result is 0. Set inputs must be boxed
            // UInt64 and values[2] a boxed double, or the casts throw.
            if (values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                memoryUsed = (UInt64)values[0] * 1.0;
                memoryAvailable = (UInt64)values[1] * 1.0;
            }

            return (memoryUsed == 0 && memoryAvailable == 0 ? 0 : memoryUsed / (memoryUsed + memoryAvailable)) * (double)values[2];
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
