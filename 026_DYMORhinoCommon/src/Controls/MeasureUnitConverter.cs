/*
 * Multi-binding converter that shows a stored length in a measure unit and parses typed text back.
 * Convert takes both the length and the unit from the bindings. ConvertBack receives only the
 * text, so it reads the unit from the application settings instead.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Settings;

namespace DYMO.Rhino.Common.Controls
{
    public class MeasureUnitConverter : IMultiValueConverter
    {
        private readonly Lazy<IApplicationSettings> _settings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or a value of the wrong type such as an unset binding, gives
            // an empty string.
            if (values.Length < 2 || !(values[0] is double length) || !(values[1] is MeasureUnits unit))
            {
                return string.Empty;
            }

            // With the parameter "Dips" in any case, the length is in device-independent pixels
            // and is turned into twips first; otherwise it is already twips.
            double twips = IsDips(parameter) ? LengthConverters.DipsToTwips(length) : length;
            // Inches keep up to two decimals, other units one, so 1.234 inches shows as 1.23.
            return LengthConverters.FromTWIPS(twips, unit).ToString(unit == MeasureUnits.Inches ? "0.##" : "0.#", culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (!double.TryParse(value as string, NumberStyles.Float, culture, out double length))
            {
                // Text that does not parse changes neither source.
                return new[] { Binding.DoNothing, Binding.DoNothing };
            }

            double twips = LengthConverters.ToTWIPS(length, _settings.Value.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT));
            // Only the length source gets a value; the unit source is left alone.
            return new object[] { IsDips(parameter) ? LengthConverters.TwipsToDips(twips) : twips, Binding.DoNothing };
        }

        private static bool IsDips(object parameter)
        {
            return "Dips".Equals(parameter as string, StringComparison.OrdinalIgnoreCase);
        }
    }
}
