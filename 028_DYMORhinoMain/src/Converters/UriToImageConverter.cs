/*
 * Loads a bitmap from a URI for image bindings. Conversion runs one way only.
 */
using System;
using System.Windows.Data;
using DYMO.WPFCommon.HelperClasses;
namespace DYMO.Rhino.Main.Converters
{
    [ValueConversion(typeof(String), typeof(System.Windows.Media.Imaging.BitmapSource))]
    public class UriToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a Uri or null, or the cast throws; null gives no image.
            var uri = (Uri)value;
            return uri == null ? null : ImageSourceHelper.CreateBitmapImage(uri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }   
}
