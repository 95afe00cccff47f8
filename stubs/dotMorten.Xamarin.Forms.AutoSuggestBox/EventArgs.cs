// Stands in for dotMorten.Xamarin.Forms.AutoSuggestBox's event-args types and AutoSuggestionBoxTextChangeReason.
using System;

namespace dotMorten.Xamarin.Forms
{
    /// <summary>
    /// Each event-args type only holds the values it is constructed with, read back through
    /// get-only properties.
    /// </summary>
    public enum AutoSuggestionBoxTextChangeReason
    {
        UserInput,
        ProgrammaticChange,
        SuggestionChosen
    }

    public class AutoSuggestBoxTextChangedEventArgs : EventArgs
    {
        public AutoSuggestBoxTextChangedEventArgs(AutoSuggestionBoxTextChangeReason reason) => Reason = reason;
        public AutoSuggestionBoxTextChangeReason Reason { get; }
    }

    public class AutoSuggestBoxSuggestionChosenEventArgs : EventArgs
    {
        public AutoSuggestBoxSuggestionChosenEventArgs(object selectedItem) => SelectedItem = selectedItem;
        public object SelectedItem { get; }
    }

    public class AutoSuggestBoxQuerySubmittedEventArgs : EventArgs
    {
        public AutoSuggestBoxQuerySubmittedEventArgs(string queryText, object chosenSuggestion)
        {
            QueryText = queryText;
            ChosenSuggestion = chosenSuggestion;
        }

        public string QueryText { get; }
        /// <summary>The suggestion picked from the list; null when the typed text was submitted.</summary>
        public object ChosenSuggestion { get; }
    }
}
