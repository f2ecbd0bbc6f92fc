/*
 * Converts a boolean binding into a uniform border thickness of 3 when true and 0 when false, for
 * one-way bindings only. Any target type other than Thickness, and any attempt to convert back,
 * throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DynamicWallpaper.Converters
{
    public class BooleanToThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(Thickness))
            {
                // A null value converts to false, giving no border. A string value must parse as a
                // boolean or the conversion throws.
                bool input = System.Convert.ToBoolean(value, culture);
                return input ? new Thickness(3) : new Thickness(0);
            }
            else
            {
                throw new InvalidOperationException("Converter can only convert to value of type Thickness.");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("Converter cannot convert back.");
        }
    }
}
