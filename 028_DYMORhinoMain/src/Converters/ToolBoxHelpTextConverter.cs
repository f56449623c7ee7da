/*
 * Picks the toolbox's in-context help text from a label type's toolbox item flags, depending only
 * on whether the Barcode flag is set. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.Common;
using DYMO.Rhino.Main.Resources.LocalizationResources;

namespace DYMO.Rhino.Main.Converters
{
    /// <summary>The toolbox's in-context help for a label type's toolbox items: with or without a barcode.</summary>
    [ValueConversion(typeof(ToolBoxItems), typeof(string))]
    public class ToolBoxHelpTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or one that is not ToolBoxItems, gets the no-barcode text.
            return value is ToolBoxItems items && items.HasFlag(ToolBoxItems.Barcode) ? MainWindowLoc.ToolBoxICHelp : MainWindowLoc.ToolBoxICHelpNoBarcode;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
