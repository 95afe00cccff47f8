/*
 * Connects a location AutoSuggestBox to the ExternalJobVM held in the binding context. Typed text
 * fetches suggestions from the view model, typing or picking a suggestion copies the box text into
 * VM.Location, and the clear tap resets the view model and empties the box.
 */
using dotMorten.Xamarin.Forms;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Serilog;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExternalJobPage : ContentView
    {
        /// <summary>
        /// Null when the binding context is not an ExternalJobVM.
        /// </summary>
        public ExternalJobVM VM => BindingContext as ExternalJobVM;

        public ExternalJobPage()
        {
            InitializeComponent();
        }

        void Location_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            // A null selection leaves the box empty rather than null.
            sender.Text = args.SelectedItem?.ToString() ?? string.Empty;
            VM.Location = sender.Text;
        }

        async void Location_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Only user typing starts a lookup, so text set from code, as in the other two
            // handlers, fetches nothing.
            if (args.Reason is AutoSuggestionBoxTextChangeReason.UserInput)
            {
                var values = await VM.GetLocationSuggestions(sender.Text);
                sender.ItemsSource = values;
                // Runs after the await, so Location takes the box text as it stands when the
                // suggestions arrive.
                VM.Location = sender.Text;
            }
        }

        void OnClearLocationTap(object sender, EventArgs e)
        {
            VM.OnClearLocation();
            asbLocation.Text = string.Empty;
        }
    }
}
