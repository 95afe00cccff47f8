using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Converters
{
    /// <summary>
    /// Converts ItemTappedEventArgs object to the Item property value.
    /// This allows binding a control with ItemTapped to a VM command directly.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Allowed to implement interfaces without using all members.")]
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or any other type fails the check below and throws, so this converter only
            // suits ItemTapped event bindings.
            var eventArgs = value as ItemTappedEventArgs;
            if (!(value is ItemTappedEventArgs))
            {
                throw new ArgumentException("Expected TappedEventArgs as value", nameof(value));
            }

            return eventArgs.Item;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
