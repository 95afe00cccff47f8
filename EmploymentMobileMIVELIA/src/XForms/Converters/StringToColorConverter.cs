using Employment.Mobile.Base.Portable.Helpers;
using Serilog;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Converters
{
    /// <summary>
    /// A string to Xamarin.Forms.Color converter.
    /// Wrapper for ColorTypeConverter which adds additional supported on hex formats with no preceding # and returning Transparency on failure
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Allowed to implement interfaces without using all members.")]
    public class StringToColorConverter : IValueConverter
    {
        /// <inheritdoc />
        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute", Justification = "Checked beforehand.")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null becomes an empty string, which the parser rejects and ends as Transparent.
            string raw = value?.ToString() ?? string.Empty;
            string parsableColor = raw;

            // Hex without a hash gets one, e.g. "FF0000" becomes "#FF0000"; named colours such as
            // "Red" pass through as they are.
            if (!string.IsNullOrEmpty(parsableColor) && parsableColor.IsHex() && !parsableColor.StartsWith("#", StringComparison.Ordinal))
            {
                parsableColor = $"#{parsableColor}";
            }
            try
            {
                var color = new ColorTypeConverter();
                return color.ConvertFromInvariantString(parsableColor);
            }
            catch (Exception ex)
            {

                string message = $"StringToColorConverter.Convert: Couldn't parse color:{parsableColor} original value:{value}, Message:{ex.Message}";
                // Parse errors are logged and swallowed so a bad colour never breaks the screen.
                Log.Error(new Exception(message), message);
            }

            // if colour is not parsable, let them see a light unintrusive colour which can be corrected
            return Color.Transparent;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
