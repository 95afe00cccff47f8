/*
 * Code-behind for an internship search view's location AutoSuggestBox: typing fetches suggestions
 * from the view model, and choosing or typing keeps VM.Location equal to the box text. Every
 * handler does nothing unless the BindingContext is an InternshipSearchViewVM.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dotMorten.Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.Internships;

namespace Employment.Mobile.MIVELIA.XForms.Views.Internships
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InternshipSearchView : ContentView
    {
        /// <summary>
        /// Null when BindingContext is unset or of another type.
        /// </summary>
        public InternshipSearchViewVM VM => BindingContext as InternshipSearchViewVM;

        public InternshipSearchView()
        {
            InitializeComponent();
        }

        void Location_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            if (VM != null)
            {
                // A null selection gives empty text, which is also copied to Location.
                sender.Text = args.SelectedItem?.ToString() ?? string.Empty;
                VM.Location = sender.Text;
            }
        }

        async void Location_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Text set from code counts as a non-user change, so it fetches no suggestions.
            if (VM != null && args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                List<string> suggestions = await VM.GetLocationSuggestions(sender.Text);
                sender.ItemsSource = suggestions;
                // This runs after the await, so it stores the box text as it stands when the
                // suggestions return.
                VM.Location = sender.Text;
            }
        }

        void Location_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            if (VM != null)
            {
                // A non-empty chosen suggestion wins over the typed query; for example, 101
                // characters sets the error message, and 100 does not.
                string searchText = string.IsNullOrEmpty(args.ChosenSuggestion?.ToString()) ? args.QueryText : args.ChosenSuggestion.ToString();
                if (!string.IsNullOrEmpty(searchText) && searchText.Length > 100)
                {
                    VM.LocationErrorMessage = "The location field is limited to 100 characters";
                }
            }
        }

        void OnClearLocationTap(object sender, EventArgs e)
        {
            if (VM != null)
            {
                VM.OnClearLocation();
                asbLocation.Text = string.Empty;
            }
        }
    }
}
