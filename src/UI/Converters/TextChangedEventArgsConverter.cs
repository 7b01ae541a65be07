/*
 * Turns the args of a text change into the new text alone, so whatever binds through this
 * converter receives a string rather than the event object.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace VistingDoctor.UI.Converters
{
    public class TextChangedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and any other type are rejected with an exception instead of being passed
            // through.
            if (!(value is TextChangedEventArgs textChanged))
            {
                throw new ArgumentException("Expected value to be of type TextChangedEventArgs", "value");
            }

            return textChanged.NewTextValue;
        }

        /// <summary>
        /// Conversion is one way only, so converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
