using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using dotMorten.Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.Models;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Converters
{
    /// <summary>
    /// Converts AutoSuggestionBox events to what we need to know in our view models
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Allowed to implement interfaces without using all members.")]
    public class AsbEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //model doesn't need to know about ASB, it has a little plugin model which is easier for us here
            var result = new AsbVMCommandParameter();
            // The box itself must be passed as the converter parameter; without it TextEntered is
            // null.
            var asb = parameter as AutoSuggestBox;
            
            if (value is AutoSuggestBoxTextChangedEventArgs)
            {
                var textChangedArgs = value as AutoSuggestBoxTextChangedEventArgs;
                result = new AsbVMCommandParameter
                {
                    TextEntered = asb?.Text,
                    UpdateReason = textChangedArgs?.Reason ?? AutoSuggestionBoxTextChangeReason.ProgrammaticChange
                };
            }
            else if (value is AutoSuggestBoxSuggestionChosenEventArgs)
            {
                var suggestionChosenArgs = value as AutoSuggestBoxSuggestionChosenEventArgs;
                result = new AsbVMCommandParameter
                {
                    TextEntered = asb?.Text,
                    SelectedItem = suggestionChosenArgs?.SelectedItem
                };
            }
            // Any other event gives an empty parameter object, never null.
            return result;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
