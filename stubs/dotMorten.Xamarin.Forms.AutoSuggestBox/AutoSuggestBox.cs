// Stands in for dotMorten.Xamarin.Forms.AutoSuggestBox: a text box that offers suggestions while the user types.
using System.Collections;
using Xamarin.Forms;

namespace dotMorten.Xamarin.Forms
{
    /// <summary>
    /// Has no native control behind it: TextChanged, SuggestionChosen and QuerySubmitted are raised
    /// only through the three Send methods or a Text change made in code.
    /// </summary>
    public delegate void AutoSuggestBoxEventHandler<TArgs>(AutoSuggestBox sender, TArgs args);

    public class AutoSuggestBox : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(AutoSuggestBox), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((AutoSuggestBox)b).OnTextChanged());
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
            nameof(PlaceholderText), typeof(string), typeof(AutoSuggestBox), string.Empty);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor), typeof(Color), typeof(AutoSuggestBox), Color.Default);
        public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(
            nameof(PlaceholderTextColor), typeof(Color), typeof(AutoSuggestBox), Color.Default);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IList), typeof(AutoSuggestBox));

        AutoSuggestionBoxTextChangeReason _changeReason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string PlaceholderText { get => (string)GetValue(PlaceholderTextProperty); set => SetValue(PlaceholderTextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color PlaceholderTextColor { get => (Color)GetValue(PlaceholderTextColorProperty); set => SetValue(PlaceholderTextColorProperty, value); }
        /// <summary>The suggestions offered under the box.</summary>
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public event AutoSuggestBoxEventHandler<AutoSuggestBoxTextChangedEventArgs> TextChanged;
        public event AutoSuggestBoxEventHandler<AutoSuggestBoxSuggestionChosenEventArgs> SuggestionChosen;
        public event AutoSuggestBoxEventHandler<AutoSuggestBoxQuerySubmittedEventArgs> QuerySubmitted;

        // The three methods below are the user's side of the box, called by the host's native
        // control (or a test): typing, picking a suggestion, submitting what was typed.

        public void SendUserInput(string text) => SetText(text, AutoSuggestionBoxTextChangeReason.UserInput);

        /// <summary>Picking a suggestion chooses it, puts its text in the box and submits it.</summary>
        public void SendSuggestionChosen(object item)
        {
            SuggestionChosen?.Invoke(this, new AutoSuggestBoxSuggestionChosenEventArgs(item));
            // The box's text becomes the item's ToString(), with no way to pick a member of the
            // item as the library's TextMemberPath does.
            SetText(item?.ToString() ?? string.Empty, AutoSuggestionBoxTextChangeReason.SuggestionChosen);
            QuerySubmitted?.Invoke(this, new AutoSuggestBoxQuerySubmittedEventArgs(Text, item));
        }

        public void SendQuerySubmitted() => QuerySubmitted?.Invoke(this, new AutoSuggestBoxQuerySubmittedEventArgs(Text, null));

        void SetText(string text, AutoSuggestionBoxTextChangeReason reason)
        {
            _changeReason = reason;
            try { Text = text; }
            finally { _changeReason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange; }
        }

        void OnTextChanged() => TextChanged?.Invoke(this, new AutoSuggestBoxTextChangedEventArgs(_changeReason));
    }
}
