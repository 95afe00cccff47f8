using dotMorten.Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Landing
{
    public partial class JobSearchView : ContentView
    {
        public JobSearchVM VM => BindingContext as JobSearchVM;

        public JobSearchView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the selected item from the AutoSuggestionBox. We'll use this to set the search term.
        /// </summary>
        void JobKeyword_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            if (VM != null)
            {
                // Setting Text from code raises TextChanged with a non-UserInput reason, so no
                // suggestion lookup is triggered for the chosen value.
                sender.Text = args.SelectedItem?.ToString() ?? string.Empty;
                VM.JobTitleOrKeywords = sender.Text;
            }
        }

        /// <summary>
        /// Gets the updated list of suggestions based on the current search string.
        /// </summary>
        async void JobKeyword_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // We only want to get results when it was a user typing, otherwise we assume the value got filled in by TextMemberPath
            // or the handler for SuggestionChosen.
            if (VM != null && args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                // If the search field is blank, or less than 3 characters we won't display any suggestions.
                if (string.IsNullOrEmpty(sender.Text) || sender.Text.Length < 3)
                {
                    sender.ItemsSource = null;
                }
                else
                {
                    // Other text changes can arrive while this await is pending. Results are
                    // applied when they return, so a slow earlier lookup can replace the list for
                    // newer text.
                    var suggestions = await VM.JobKeywordSuggestions(sender.Text);

                    // Set the ItemsSource to be your filtered dataset
                    sender.ItemsSource = suggestions;
                }
                // This runs after the await, so the view model gets the text as it is when the
                // lookup finishes, not as it was when the change was raised.
                VM.JobTitleOrKeywords = sender.Text;
            }
        }

        /// <summary>
        /// Handle the submit from the AutoSuggestionBox. Uses the chosen suggestion if there is one, otherwise the
        /// query text, and enables the search button only when it is within the keyword length limit.
        /// </summary>
        void JobKeyword_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            if (VM != null)
            {
                // A chosen suggestion that is null or renders as empty falls back to the typed
                // query text.
                string searchText = string.IsNullOrEmpty(args.ChosenSuggestion?.ToString()) ? args.QueryText : args.ChosenSuggestion.ToString();
                if (!string.IsNullOrEmpty(searchText))
                {
                    // 150 is the same limit quoted in the error text, so change both together.
                    // Empty text returns early without touching the button, so a button disabled
                    // by an earlier long query stays disabled.
                    if (searchText.Length > 150)
                    {
                        VM.JobTitleOrKeywordsErrorMessage = "The keyword field is limited to 150 characters";
                        btnJobSearch.IsEnabled = false;
                        return;
                    }
                    else
                    {
                        btnJobSearch.IsEnabled = true;
                    }
                }
            }
        }

        void OnClearKeywordsTap(object sender, EventArgs e)
        {
            VM?.OnClearKeywords();
            // Clearing the box from code raises TextChanged with a programmatic reason, so the
            // suggestion list is not reset here.
            asbJobKeywords.Text = string.Empty;
        }
    }
}
