/*
 * Backs a terms-and-conditions screen. When the model arrives, its filename and accept message are
 * copied and the HTML for that file is loaded into Source. The accept command only lets the user
 * through when IsAgreed is set: it then broadcasts an acceptance message and navigates back;
 * otherwise it shows AcceptMessage in an alert.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

using Employment.Mobile.MIVELIA.Portable.Models;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;

using Serilog;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class TermsConditionsVM : BaseViewModel<TermsAndConditions>
    {
        /// <summary>
        /// Expression-bodied, so each use creates a new controller.
        /// </summary>
        WebViewController controller => new WebViewController();

        private bool _isAgreed;
        public bool IsAgreed {
            get { return _isAgreed; }
            set { SetProperty(ref _isAgreed, value); }
        }

        private string _source;
        public string Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }

        private string _filename;
        public string Filename
        {
            get { return _filename; }
            set { SetProperty(ref _filename, value); }
        }

        private string _acceptMessage;
        public string AcceptMessage
        {
            get { return _acceptMessage; }
            set { SetProperty(ref _acceptMessage, value); }
        }

        public ICommand AcceptCommand
        {
            // Each read of the property returns a new Command wrapping DoAccept.
            get { return new Command(DoAccept); }
        }

        private void DoAccept()
        {
            Log.Verbose("TermsConditionsVM.DoAccept");

			if (IsAgreed)
			{
			    // Listeners must subscribe with a string sender type and this message name to
			    // learn of the acceptance; the message is sent before navigating back.
			    MessagingCenter.Send<string>("GenericStringSource", "TermsAndConditions_Accepted");

			    _navigateToScreen.GoBack();
			}
			else
			{
				// The alert has an empty title, so the model's AcceptMessage is the only text the
				// user sees.
				_messageService.DisplayAlertMessageDialog("", AcceptMessage, false);
			}
        }

        public TermsConditionsVM() : base()
        {
            // Fills the screen with random sample content only inside the designer.
            if (DesignMode.IsDesignModeEnabled == true)
            {
                IsAgreed = Utilities.RandomBool();
                AcceptMessage = Utilities.GenerateSentences(1);
                Source = Utilities.GenerateHtml(3);
            }
        }

        protected override async System.Threading.Tasks.Task ModelUpdated()
        {
            if (Model != null)
            {
                Filename = Model.Filename;
                AcceptMessage = Model.AcceptMessage;

                // An empty or missing filename leaves Source unchanged, so no HTML is loaded.
                if (!string.IsNullOrEmpty(Filename))
                {
                    Source = await controller.LoadHtmlContent(Filename);
                }
            }
        }   
    }
}
