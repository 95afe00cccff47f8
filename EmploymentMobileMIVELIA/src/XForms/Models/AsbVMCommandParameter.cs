/*
 * Bundles an auto-suggest box's entered text, the reason it changed and any selected item into one
 * command parameter.
 */
using dotMorten.Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class AsbVMCommandParameter
    {
        public string TextEntered { get; set; }
        public AutoSuggestionBoxTextChangeReason UpdateReason { get; set; }
        public object SelectedItem { get; set; }
    }
}
