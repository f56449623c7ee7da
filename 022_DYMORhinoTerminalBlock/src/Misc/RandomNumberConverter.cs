/*
 * Binding converter that turns a "min-max" parameter string into a random whole number returned as
 * text; ConvertBack is not supported.
 */
using System;
using System.Windows.Data;

namespace DYMO.Rhino.TerminalBlock.Misc;

public class RandomNumberConverter : IValueConverter
{
    private readonly Random _random = new Random();

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        var range = parameter.ToString().Split('-');
        int min = int.Parse(range[0]);
        int max = int.Parse(range[1]);

        // Random.Next excludes max, so "1-10" yields a value from 1 to 9.
        return _random.Next(min, max).ToString();
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
