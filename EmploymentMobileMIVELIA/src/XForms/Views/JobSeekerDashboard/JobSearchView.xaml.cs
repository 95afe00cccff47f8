/*
 * Connects the job keyword AutoSuggestBox to the JobSearchVM bound as BindingContext, fetching
 * suggestions from it as the user types and copying the typed or chosen text into its
 * JobTitleOrKeywords. Both handlers do nothing when the binding context is not a JobSearchVM.
 */
using System;
using dotMorten.Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobSearchView : ContentView
    {
        public JobSearchView()
        {
            InitializeComponent();
        }

        public JobSearchVM VM => BindingContext as JobSearchVM;

        private void JobKeyword_SuggestionChosen(AutoSuggestBox sender,
            AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            if (VM == null)
                return;

            // A null selection leaves the box empty rather than showing "null".
            sender.Text = args.SelectedItem?.ToString() ?? string.Empty;
            VM.JobTitleOrKeywords = sender.Text;
        }

        private async void JobKeyword_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Only typing triggers a lookup, so changing the text from code, as the
            // SuggestionChosen handler does, does not query again.
            if (VM == null || args.Reason != AutoSuggestionBoxTextChangeReason.UserInput)
                return;

            // Text under three characters clears the list: "ab" shows nothing, while "abc" is sent
            // to the view model.
            if (String.IsNullOrEmpty(sender.Text) || sender.Text.Length < 3)
            {
                sender.ItemsSource = null;
            }
            else
            {
                var results = await VM.JobKeywordSuggestions(sender.Text);
                sender.ItemsSource = results;
            }

            // When a lookup runs, this happens only after the suggestions arrive.
            VM.JobTitleOrKeywords = sender.Text;
        }
    }
}
