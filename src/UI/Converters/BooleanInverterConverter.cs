/*
 * Flips a bound bool in both directions, so a two-way binding through it returns the original
 * value to its source.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace VistingDoctor.UI.Converters
{
    public class BooleanInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value fails this unboxing cast and throws.
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }
    }
}
