/*
 * Holds one notification option's code, title and selection; a changed selection broadcasts a
 * MessagingCenter message so other code can react.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class NotificationOption : NotifiablePropertyModel
    {
        private string _title;
        private bool _isSelected;

        public string AdwCode { get; set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Sends only when SetProperty returns true, so assigning the current value again
                // sends nothing.
                if (SetProperty(ref _isSelected, value))
                {
                    // The option itself is the sender, so subscribers must use this type and this
                    // exact message string.
                    MessagingCenter.Send(this, "Settings.NotificationOptionChangedSelection");
                }
            }
        }
    }
}
