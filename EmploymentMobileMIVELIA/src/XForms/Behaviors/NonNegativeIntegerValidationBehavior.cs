/*
 * Keeps an attached Entry's text to digits only: whenever the text changes to a different value,
 * every non-digit character is removed and the result is written back to the Entry.
 */
using System.Text.RegularExpressions;

using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Behaviors
{
    public class NonNegativeIntegerValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Each run of non-digit characters is removed, so "-12.5a" becomes "125" and a minus sign
        /// or decimal point is dropped, not rejected.
        /// </summary>
        private static readonly Regex nonNumericMatchRegex = new Regex("[^0-9]+");

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // A null argument or text counts as empty.
            string newTextValue = args?.NewTextValue ?? string.Empty;
            string oldTextValue = args?.OldTextValue ?? string.Empty;

            // Avoid possible infinite loop: only perfom this operation when necessary.
            if (!oldTextValue.Equals(newTextValue))
            {
                // Strip out any character that is not a numeric digit.
                ((Entry)sender).Text = nonNumericMatchRegex.Replace(newTextValue, string.Empty);
            }
        }
    }
}
