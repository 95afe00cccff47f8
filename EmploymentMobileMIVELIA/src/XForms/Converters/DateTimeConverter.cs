using System;
using System.Globalization;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Converters
{
    /// <summary>
    /// Shows a date and time as text, e.g. "12 Mar 2024 9:05 AM"; a string parameter gives another
    /// format. Null and non-dates give an empty string.
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        private const string DefaultFormat = "d MMM yyyy h:mm tt";

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = parameter as string ?? DefaultFormat;
            switch (value)
            {
                case DateTime dateTime:
                    return dateTime.ToString(format, CultureInfo.InvariantCulture);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.LocalDateTime.ToString(format, CultureInfo.InvariantCulture);
                default:
                    return string.Empty;
            }
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.TryParse(value as string, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result) ? result : (object)null;
        }
    }
}
