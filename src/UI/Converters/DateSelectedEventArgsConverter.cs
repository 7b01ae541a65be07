/*
 * Turns the args of a date change into just the new date, so whatever binds through this converter
 * receives a DateTime rather than the event object.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace VistingDoctor.UI.Converters
{
    public class DateSelectedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and any other type are rejected with an exception instead of being passed
            // through.
            if (!(value is DateChangedEventArgs dateEvent))
            {
                throw new ArgumentException("Expected value to be of type DateChangedEventArgs", "value");
            }

            return dateEvent.NewDate;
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
