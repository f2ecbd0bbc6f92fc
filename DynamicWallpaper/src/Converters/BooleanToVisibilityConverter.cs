/*
 * Converts a boolean to Visible or Collapsed. Passing "inverted" as the converter parameter swaps
 * the result, so true collapses the element. Conversion back maps Collapsed to false and any other
 * visibility to true. Target types other than Visibility, or bool when converting back, throw
 * InvalidOperationException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DynamicWallpaper.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool invert = false;
            if (parameter != null)
            {
                // The match is exact and case-sensitive. Any other parameter text leaves the
                // result uninverted.
                if (parameter.ToString().Equals("inverted"))
                {
                    invert = true;
                }
            }

            if (targetType == typeof(Visibility))
            {
                // A null value reads as false, so it collapses the element unless the parameter is
                // "inverted", which makes it visible.
                bool input = System.Convert.ToBoolean(value, culture);
                if (invert)
                {
                    input = !input;
                }

                return input ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                throw new InvalidOperationException("Converter can only convert to value of type Visibility.");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(bool))
            {
                // The value must be a boxed Visibility or the cast throws. The parameter is not
                // read here, so Collapsed always maps to false.
                Visibility visibility = (Visibility)value;

                return visibility == Visibility.Collapsed ? false : true;
            }
            else
            {
                throw new InvalidOperationException("Converter cannot convert back.");
            }
        }
    }
}
