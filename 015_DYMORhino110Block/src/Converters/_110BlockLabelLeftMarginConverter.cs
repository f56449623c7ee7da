/*
 * Computes a left margin as a Thickness from three bound doubles (angle, full width, record
 * width); it is one-way, since ConvertBack throws.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace DYMO.Rhino._110Block.Converters
{
    public class _110BlockLabelLeftMarginConverter : IMultiValueConverter
    {
        //go from vector distance to label margins structure

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {

            try
            {
                Double angle = (double)values[0];
                Double fullWidth = (double)values[1];
                Double recordWidth = (double)values[2];

                // Only an angle of exactly 180 gets the negative shift. With fullWidth 100 and
                // recordWidth 20 that gives -120; any other angle gives 100 - 2 = 98. A missing or
                // non-double value makes the cast throw, and the catch returns a zero margin.
                if (angle == 180)
                {
                    return new Thickness(-(recordWidth + fullWidth), 0, 0, 0);
                }
                else
                {
                    return new Thickness(fullWidth - 2, 0, 0, 0);
                }

            }
            catch
            {
                return new Thickness(0);
            }


        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
