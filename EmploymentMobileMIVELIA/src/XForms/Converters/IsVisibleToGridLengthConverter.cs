using Employment.Mobile.Base.Portable.Helpers;
using Serilog;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Converters
{
    /// <summary>
    /// Converts an IsVisible Boolean value into an absolute GridLength for a grid row or column, or returns null if value not bool.
    /// The parameter gives the size to use when visible; when not visible the size is 0.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Allowed to implement interfaces without using all members.")]
    public class IsVisibleToGridLengthConverter : IValueConverter
    {
        /// <inheritdoc />        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no parameter, or a non-numeric one, the visible size is 0, so the row stays
            // collapsed either way.
            var optionalValueWhenVisible = 0;
            if (parameter is string optionalValueWhenVisibleParam && !string.IsNullOrEmpty(optionalValueWhenVisibleParam))
            {
                try
                {
                    if (optionalValueWhenVisibleParam.IsNumber())
                    {
                        // Whole numbers only; a value too large for int is caught and logged,
                        // keeping 0.
                        optionalValueWhenVisible = int.Parse(optionalValueWhenVisibleParam);
                    }
                }
                catch (Exception ex)
                {
                    var message = $"IsVisibleToGridLengthConverter.Convert: failed to convert {optionalValueWhenVisibleParam} to a int";
                    Log.Error(ex, message);
                }
            }

            if (value is bool)
            {
                var val = (bool)value;
                return new GridLength((val ? optionalValueWhenVisible : 0), GridUnitType.Absolute);
            }

            // Non-bool values give null rather than a GridLength.
            return null;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the GridLength back unchanged; it is not turned back into a bool.
            return value;
        }
    }
}
