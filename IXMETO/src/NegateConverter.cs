using System;
using System.Globalization;
using Xamarin.Forms;

namespace IXMETO
{
    /// <summary>
    /// Turns a bool binding into its opposite, e.g. to hide a view for a premium account.
    /// </summary>
    public class NegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
