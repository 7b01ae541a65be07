/*
 * Passes the value through unchanged, of any type and including null, while converting back always
 * throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace VistingDoctor.UI.Converters
{
    public class WebviewEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
