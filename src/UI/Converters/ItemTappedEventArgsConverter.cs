/*
 * Turns the args of a list tap into the tapped item itself, so whatever binds through this
 * converter gets the data object rather than the event args.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace VistingDoctor.UI.Converters
{
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and any other type are rejected with an exception instead of being passed
            // through.
            if (!(value is ItemTappedEventArgs itemTappedEventArgs))
            {
                throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", "value");
            }

            return itemTappedEventArgs.Item;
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
