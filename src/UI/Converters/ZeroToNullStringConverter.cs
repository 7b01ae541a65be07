using System;
using System.Globalization;
using Xamarin.Forms;

namespace VistingDoctor.UI.Converters
{
    /// <summary>
    /// Shows numeric zero as blank text for bindings. Null gives an empty string, and decimal or
    /// int zero also give an empty string; for example 0m gives "", while 2.50m gives "2.50".
    /// </summary>
    public class ZeroToNullStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            if (value is decimal d)
            {
                // d.ToString() uses the current thread culture, not the culture argument.
                return d == 0 ? "" : d.ToString();
            }
            if (value is int i)
            {
                return i == 0 ? "" : i.ToString();
            }
            // Other numeric types are not blanked, so a double 0.0 or a long 0 still shows "0".
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values pass back unchanged, so a cleared field returns the empty string, not zero.
            return value;
        }
    }
}
