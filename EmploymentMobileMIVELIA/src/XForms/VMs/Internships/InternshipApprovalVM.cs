/*
 * Popup view model for confirming approval of an internship agreement. It exposes fixed HTML
 * agreement text and two commands: one closes the popup, and the other submits approval for
 * InternshipAgreementID through the internship service inside a progress dialog. On failure it
 * shows an error alert. On success it broadcasts a message that hides a PDF toggle button. The
 * popup is then closed in both cases, so InternshipAgreementID must be set before the approve
 * command runs.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Internships
{
    public class InternshipApprovalVM : BaseViewModel
    {
        private IInternshipService _internshipService = ServiceFactory.Resolve<IInternshipService>();

        /// <summary>
        /// Both command properties build a new Command on every read, so a binding gets a fresh
        /// instance each time it reads them.
        /// </summary>
        public ICommand CancelCommand => new Command(async() => await ClosePopup());
        public ICommand ApproveInternshipCommand => new Command(async() => await ApproveInternship());

        /// <summary>
        /// The HTML fragment is built from constant strings, so every read returns the same markup.
        /// </summary>
        public string AgreementText => "<p>By approving, I declare that:</p> " +
                                       "<ul><li>I agree to the terms and conditions in this agreement.</li>" +
                                       "<li>I am not an employee of the host organisation during the internship.</li>" +
                                       "<li>I understand the conditions of the internship.</li></ul>";

        public string InternshipAgreementID { get; set; }

        public async Task ClosePopup()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        public async Task ApproveInternship()
        {
            bool success = false;
            await _messageService.ExecuteTaskWithProgressDialogAsync("Saving", "Submitting approval ...", async () =>
            {
                // A null result from the service is treated the same as false, so it counts as a
                // failed approval.
                success = await _internshipService.ApproveInternshipAgreement(InternshipAgreementID) ?? false;
            });

            if (!success)
            {
                _messageService.DisplayAlertMessageDialog("Error", "We were unable to approve the internship at this time. Please try again later");
            }
            else
            {
                // Sent only after a confirmed approval, with string as the sender type and false
                // as the argument.
                MessagingCenter.Send<string, bool>("GenericStringSource", "Pdf.ToggleButtonVisibility", false);
            }

            // Runs after the alert has been raised or the message sent, so the popup closes
            // whether or not approval succeeded.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
