/*
 * Turns a file name string into the editor icon of its label type. It returns null for non-string
 * values and for unknown extensions. Conversion runs one way only.
 */
using System;
using System.Globalization;

namespace DYMO.Rhino.Main.Converters
{
    public class JobFileImageConverter : BaseLabelTypeConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fileName = value as string;
            if (fileName == null)
            {
                return null;
            }

            var labelType = GetLabelType(fileName);
            return labelType?.EditorIcon;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
