/*
 * Connects a location AutoSuggestBox to the bound ProviderSearchVM: typing fetches suggestions
 * from the view model, choosing or typing copies the text into VM.Location, submitting checks
 * length and toggles the search button, and the clear tap resets view model and box. Each handler
 * does nothing unless BindingContext is a ProviderSearchVM.
 */
using dotMorten.Xamarin.Forms;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.Landing;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.XForms.Views.Landing
{
    public partial class ProviderSearchView : ContentView
    {
        /// <summary>
        /// Recomputed on each access; null when BindingContext is unset or another type.
        /// </summary>
        public ProviderSearchVM VM => BindingContext as ProviderSearchVM;

        public ProviderSearchView()
        {
            InitializeComponent();
        }

        private void Location_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            if (VM == null)
                return;
            sender.Text = args.SelectedItem?.ToString() ?? string.Empty;
            VM.Location = sender.Text;
        }

        private async void Location_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Only user typing proceeds, so programmatic text sets don't refetch suggestions.
            if (VM == null || args.Reason != AutoSuggestionBoxTextChangeReason.UserInput)
                return;
            List<string> tabs = await VM.GetLocationSuggestions(sender.Text);
            sender.ItemsSource = tabs;
            VM.Location = sender.Text;
        }

        private void Location_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            if (VM == null)
                return;
            // Falls back to the typed query when no suggestion is chosen or it renders empty.
            string text = string.IsNullOrEmpty(args.ChosenSuggestion?.ToString()) ? args.QueryText : args.ChosenSuggestion.ToString();

            if (!string.IsNullOrEmpty(text))
            {
                // At 101 characters search is disabled with an error; empty text leaves the button
                // unchanged.
                if (text.Length > 100)
                {
                    VM.LocationErrorMessage = "The location field is limited to 100 characters";
                    btnProviderSearch.IsEnabled = false;
                    return;
                }
                else
                    btnProviderSearch.IsEnabled = true;
            }
        }

        private void OnClearLocationTap(object sender, EventArgs e)
        {
            if (VM == null)
                return;

            VM.OnClearLocation();
            asbLocation.Text = string.Empty;
        }
    }
}
