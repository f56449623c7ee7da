/*
 * Turns a file name into its label type's editor icon. When the extension matches no label type,
 * it loads the file itself as a bitmap.
 */
using System;
using System.Globalization;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.Main.Converters
{
    public class JobOrImageNameConverter : BaseLabelTypeConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fileName = value as string;
            if (fileName == null)
            {
                return null;
            }

            var icon = GetLabelType(fileName)?.EditorIcon;
            if (icon != null)
            {
                return icon;
            }
            // new Uri needs an absolute path or URI here; a relative name throws
            // UriFormatException.
            var imageSource = ImageSourceHelper.CreateBitmapImage(new Uri(fileName));
            return imageSource;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
