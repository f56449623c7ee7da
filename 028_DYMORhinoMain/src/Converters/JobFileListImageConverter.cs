/*
 * Shows the editor icon of the first file in a list of file items; only the first item's extension
 * decides the icon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DYMO.Rhino.Main.ViewModels.HomePage;

namespace DYMO.Rhino.Main.Converters
{
    public class JobFileListImageConverter : BaseLabelTypeConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws for values of any other type; a null value or an empty list
            // gives null.
            var fileNames = (IEnumerable<FileListItem>)value;
            var firstFile = fileNames?.FirstOrDefault();
            if (firstFile == null)
            {
                return null;
            }
            var labelType = GetLabelType(firstFile.FileName);
            return labelType?.EditorIcon;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
