/*
 * Scales a percentage in values[0] to a width where 100 maps to 223. For example, 50 gives 50 /
 * 100 * 223 = 111.5.
 */
using System;
using System.Windows.Data;

namespace DYMO.Rhino.Main.Converters
{
    public class TemplateFileUsageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double width = 0;
            
            // Text that does not parse gives 0; a null values[0] throws on ToString.
            if (double.TryParse(values[0].ToString(), out var templateSize))
            {
                width = templateSize / 100 * 223;
            }
            
            return width;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
