/*
 * Turns a bound byte array or string into an ImageSource, trying in order raw bytes, an http
 * address, an embedded resource, a file known to the file service and then a platform file. A
 * string that yields no source is logged as an error and the converter returns null.
 */
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Converters
{
    /// <summary>
    /// Converts a string or an array of bytes value into a Xamarin.Forms.ImageSource object to represent an image view in XF ui
    /// This allows sharing image strings and loading from embedded platform folders
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Allowed to implement interfaces without using all members.")]
    internal class ImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Resolved from the service factory on every access rather than stored.
        /// </summary>
        private FileService _fileService => ServiceFactory.Resolve<FileService>();

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In the designer the value is passed through untouched.
            if (DesignMode.IsDesignModeEnabled)
            {
                return value;
            }
            //handle values as a byte[]
            if (value is byte[] bytes)
            {
                // The factory makes a new MemoryStream over the same bytes each time the image
                // loads.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }

            string raw = value as string;
            if (raw == null || string.IsNullOrWhiteSpace(raw))
            {
                return null;
            }

            // The http check ignores case and also covers https addresses.
            if (raw.ToLowerInvariant().StartsWith("http", StringComparison.Ordinal))
            {
                return ImageSource.FromUri(new Uri(raw));
            }

            ImageSource source = null;
            var hasPath = raw.Contains("/");
            // Only names with no slash and more than 10 characters are tried as embedded
            // resources: "Images.logo.png" (15 characters) qualifies, but "logo.png" (8) does not.
            var shouldTryManifestRes = !hasPath && raw.Length > 10;
            if (shouldTryManifestRes)
            {
                // The resource is used only when exactly one entry in the list matches, and it is
                // loaded from the assembly that holds ActivityService.
                if (PCLManifestHelper.GetResourceList(raw).Count == 1)
                {
                    source = ImageSource.FromResource(raw, typeof(ActivityService).GetTypeInfo().Assembly);
                }
            }

            if (source == null)
            {

                if (_fileService.Exists(raw))
                {
                    bytes = _fileService.GetFileAsBytes(raw);
                    if (bytes?.Length > 0)
                    {
                        source = ImageSource.FromStream(() => new MemoryStream(bytes));
                    }
                }
                else
                {
                    // An empty result from FromFile counts as a failure, so the error below is
                    // logged.
                    source = ImageSource.FromFile(raw);
                    if (source != null)
                    {
                        if (source.IsEmpty)
                        {
                            source = null;
                        }
                    }
                }
            }

            if (source == null)
            {
                string message = $"ImageSourceConverter.Convert: Failed loading image:{raw} from manifest or local file system, please fix the reference";
                Log.Error(new Exception(message), message);
            }

            return source;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
