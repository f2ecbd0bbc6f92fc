namespace DynamicWallpaper.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    /// <summary>
    /// Conversion from selection mode to thickness chosen by selection state
    /// </summary>
    public class SelectionModeToThicknessConverter : IValueConverter
    {
        /// <summary>
        /// value must be a SelectionMode, or the cast throws. Any mode other than Single gets a 3
        /// pixel border. Any target type other than Thickness throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //check targettype
            if (targetType == typeof(Thickness))
            {
                //Single -> 0 pixel border, multi -> 3 pixel border
                SelectionMode mode = (SelectionMode)value;
                return mode == SelectionMode.Single ? new Thickness(0) : new Thickness(3);
            }

            // Handle invalid scenarios
            throw new InvalidOperationException("Converter can only convert to value of type Visibility.");
        }

        // Doesn't convert back
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("Converter cannot convert back.");
        }
    }
}
