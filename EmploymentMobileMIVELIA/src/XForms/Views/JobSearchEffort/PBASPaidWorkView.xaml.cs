/*
 * A Xamarin.Forms view whose handlers pass employer-name autocomplete input, a clear tap and a
 * validity switch to the PBASPaidWorkVM held in its BindingContext. Each handler does nothing
 * while the binding context is not that VM type.
 */
using System;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PBASPaidWorkView : ContentView
    {
        /// <summary>
        /// Evaluated on each access, so it stays null until BindingContext becomes a
        /// PBASPaidWorkVM.
        /// </summary>
        public PBASPaidWorkVM VM => BindingContext as PBASPaidWorkVM;

        public PBASPaidWorkView()
        {
            InitializeComponent();
        }

        private void EmployerName_SuggestionChosen(dotMorten.Xamarin.Forms.AutoSuggestBox sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            if (VM != null)
            {
                // A null selection becomes empty text, and the VM then receives exactly the text
                // shown in the box.
                sender.Text = args.SelectedItem?.ToString() ?? string.Empty;
                VM.EmployerName = sender.Text;
            }
        }

        private async void EmployerName_TextChanged(dotMorten.Xamarin.Forms.AutoSuggestBox sender,
                                                    dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs args)
        {
            // Only typed input fetches suggestions; text set from code is skipped here.
            if (VM != null && args.Reason == dotMorten.Xamarin.Forms.AutoSuggestionBoxTextChangeReason.UserInput)
            {
                var suggestions = await VM.GetEmployerSuggestions(sender.Text);
                sender.ItemsSource = suggestions;
                // Read after the await, so EmployerName gets the box's current text, including
                // anything typed during the lookup.
                VM.EmployerName = sender.Text;
            }
        }

        private void OnClearEmployerNameTap(object sender, EventArgs e)
        {
            if (VM != null)
            {
                VM.EmployerName = string.Empty;
                // The VM and the box are cleared separately, since this handler does not rely on
                // either one updating the other.
                asbEmployerName.Text = string.Empty;
            }
        }

        private void isFormValidSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Passes the switch's new on or off state to the VM.
            VM?.ValidationChanged(e.Value);
        }
    }
}
