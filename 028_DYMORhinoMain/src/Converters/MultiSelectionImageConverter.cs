/*
 * Shows the first selected image item as a bitmap, or a bundled placeholder image when the
 * selection is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using DYMO.Rhino.Main.ViewModels.HomePage;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.Main.Converters
{
    public class MultiSelectionImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selected = (IEnumerable<ImageListItem>)value;
            var firstFile = selected?.FirstOrDefault();
            // The pack URI loads the placeholder from the application's embedded resources, not
            // from disk.
            return ImageSourceHelper.CreateBitmapImage(firstFile != null? firstFile.ImageUri : new Uri("pack://application:,,,/WELLADEX;component/Resources/Images/FileManagementImages/placeholder_imageObject.png"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
