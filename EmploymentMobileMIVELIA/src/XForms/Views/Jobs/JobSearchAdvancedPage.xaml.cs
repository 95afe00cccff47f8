using System;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    /// <summary>
    /// This page allows users to perform a job search by keyword.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobSearchAdvancedPage : BaseContentPage
    {
        public JobSearchAdvancedVM VM => BindingContext as JobSearchAdvancedVM;

        /// <summary>
        /// Builds the layout (InitializeComponent, in code); named elements are only usable after
        /// this call.
        /// </summary>
        public JobSearchAdvancedPage()
        {
            // Must run before any code touches the named controls.
            InitializeComponent();
        }

        void JobKeyword_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            // A null chosen item becomes an empty string, so the box and the VM never hold null.
            // The VM is set here because TextChanged ignores changes that were not typed by the
            // user.
            sender.Text = args.SelectedItem?.ToString() ?? String.Empty;
            VM.JobTitleOrKeywords = sender.Text;
        }

        async void JobKeyword_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            //if the reason for the text change is user input (we don't want to call this method if the user selected something from the suggestion list)
            if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                //As the user is typing in the control, change the suggestion list to match their input.
                if (String.IsNullOrEmpty(sender.Text) || (sender.Text.Length < 3))
                    sender.ItemsSource = null;
                else
                    sender.ItemsSource = await VM.JobKeywordSuggestions(sender.Text);

                //Set the VM qualification based on the control input.
                VM.JobTitleOrKeywords = sender.Text;
            }
        }

        void JobKeyword_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            // A non-empty chosen suggestion wins over the typed query text. An empty suggestion
            // falls back to the query text.
            var keywords = String.IsNullOrEmpty(args.ChosenSuggestion?.ToString()) ? args.QueryText : args.ChosenSuggestion.ToString();
            // An empty submission leaves the search button in whatever state it was already in.
            if (!String.IsNullOrEmpty(keywords))
            {
                // The limit is inclusive: 150 characters enables the button, 151 disables it.
                if (keywords.Length > 150)
                {
                    VM.JobTitleOrKeywordsErrorMessage = "The keyword field is limited to 150 characters";
                    btnJobSearch.IsEnabled = false;
                }
                else
                    btnJobSearch.IsEnabled = true;
            }
        }

        void Location_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            var location = String.IsNullOrEmpty(args.ChosenSuggestion?.ToString()) ? args.QueryText : args.ChosenSuggestion.ToString();
            if (!String.IsNullOrEmpty(location))
            {
                // The limit is inclusive: 100 characters passes, 101 disables the button.
                if (location.Length > 100)
                {
                    VM.LocationErrorMessage = "The location field is limited to 100 characters";
                    btnJobSearch.IsEnabled = false;
                }
                else
                    btnJobSearch.IsEnabled = true;
            }
        }

        void OnClearKeywordsTap(object sender, EventArgs e)
        {
            // The VM is cleared here because setting Text from code is not user input, so
            // TextChanged will not update JobTitleOrKeywords.
            VM.OnClearKeywords();
            asbJobKeywords.Text = string.Empty;
        }
    }
}
