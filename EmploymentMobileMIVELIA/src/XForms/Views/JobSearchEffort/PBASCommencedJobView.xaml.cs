/*
 * Code-behind for an address-entry autosuggest box that keeps the bound view model's typed text
 * and chosen Address in step: typing clears the chosen address and loads suggestions, while
 * picking a suggestion sets both.
 */
using System;
using System.Collections.Generic;
using dotMorten.Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Employment.Mobile.Base.Portable;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class PBASCommencedJobView : ContentView
    {
        public PBASCommencedJobVM VM => BindingContext as PBASCommencedJobVM;

        public PBASCommencedJobView()
        {
            InitializeComponent();
        }

        void Location_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            if (this.VM != null)
            {
                sender.Text = args.SelectedItem?.ToString() ?? string.Empty;
                this.VM.AddressText = sender.Text;
                // Non-Address items update only the text.
                if (args.SelectedItem is Address)
                {
                    this.VM.Address = (Address)args.SelectedItem;
                }
            }
        }

        async void Location_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Only user typing counts, so setting the text in the chosen-suggestion handler does
            // not clear Address or refetch.
            if (this.VM != null && args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                // Cleared first so edited text never keeps a stale chosen address.
                this.VM.Address = null;
                List<Address> suggestions = await this.VM.GetAddressSuggestions(sender.Text);
                sender.ItemsSource = suggestions;
                this.VM.AddressText = sender.Text;
            }
        }
    }
}
