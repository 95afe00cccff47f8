/*
 * Two view models drive a provider transfer. TransferSummaryVM loads how many transfers remain and
 * whether the job seeker is sensitive, and uses these to choose one of three content blocks. On
 * search it builds a provider list, serialises it to JSON and opens a generic list view.
 * TransferConfirmationVM loads the remaining count and the chosen provider by ProviderKey, submits
 * the transfer, and then returns to the dashboard. Both await authentication setup before any data
 * call, and both resolve their services from ServiceFactory on every access.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

using Serilog;

using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ProviderTransfer
{
    public class TransferSummaryVM : BaseViewModel, IAuthenticatedBaseView
    {
        /// <summary>
        /// Expression-bodied, so the service is resolved again on every access rather than cached.
        /// </summary>
        private IAuthenticationService _authenticationService => ServiceFactory.Resolve<IAuthenticationService>();
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();

        /// <summary>
        /// Required by IAuthenticatedBaseView; this class never reads it.
        /// </summary>
        public bool CircumventAuthorization { get; set; }

        private bool _loading;
        /// <summary>
        /// Loading - if the view is initialising/awaiting data to be returned
        /// </summary>
        public bool Loading
        {
            get { return _loading; }
            set { SetProperty(ref _loading, value); }
        }

        private string _transfersRemaining;
        public string TransfersRemaining
        {
            get { return _transfersRemaining; }
            set { SetProperty(ref _transfersRemaining, value); }
        }

        private string _maximumTransfersMessage;
        public string MaximumTransfersMessage
        {
            get { return _maximumTransfersMessage; }
            set { SetProperty(ref _maximumTransfersMessage, value); }
        }

        private string _contactNCSLMessage;
        public string ContactNCSLMessage
        {
            get { return _contactNCSLMessage; }
            set { SetProperty(ref _contactNCSLMessage, value); }
        }

        private bool _hasTransfers;
        public bool HasTransfers
        {
            get { return _hasTransfers; }
            set 
            {
                // The three Display properties are computed from this flag, so bindings are told
                // to read them again.
                if (SetProperty(ref _hasTransfers, value))
                {
                    OnPropertyChanged(nameof(DisplayHasTransfersRemainingContent));
                    OnPropertyChanged(nameof(DisplayNoTransfersRemainingContent));
                    OnPropertyChanged(nameof(DisplaySensitiveJobseekerContent));
                }
            }
        }

        private bool _isSensitive;
        public bool IsSensitive
        {
            get { return _isSensitive; }
            set
            {
                // Same dependent notifications as HasTransfers, because IsSensitive changes all
                // three display flags.
                if (SetProperty(ref _isSensitive, value))
                {
                    OnPropertyChanged(nameof(DisplayHasTransfersRemainingContent));
                    OnPropertyChanged(nameof(DisplayNoTransfersRemainingContent));
                    OnPropertyChanged(nameof(DisplaySensitiveJobseekerContent));
                }
            }
        }

        private string _sensitiveJobseekerMessage;
        public string SensitiveJobseekerMessage
        {
            get { return _sensitiveJobseekerMessage; }
            set { SetProperty(ref _sensitiveJobseekerMessage, value); }
        }

        /// <summary>
        /// Exactly one Display flag is true at any time. A sensitive job seeker sees only the
        /// sensitive block; otherwise HasTransfers chooses between the two transfer blocks.
        /// </summary>
        public bool DisplayHasTransfersRemainingContent
        {
            get { return HasTransfers && !IsSensitive; }
        }

        public bool DisplayNoTransfersRemainingContent
        {
            get { return !HasTransfers && !IsSensitive; }
        }

        public bool DisplaySensitiveJobseekerContent
        {
            get { return IsSensitive; }
        }

        public TransferSummaryVM() : base()
		{
            // Starts true so the view shows its loading state until OnAppearing finishes.
            Loading = true;
            Title = "Provider Transfer";

            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled == true)
            {
                Loading = false;
                HasTransfers = Utilities.RandomBool(0.3);
                TransfersRemaining = Utilities.GenerateNumbers(1);
                // Design-time sample text matching the message built in OnAppearing.
                MaximumTransfersMessage = "As a DES participant you can choose to change providers up to 5 times during your time in the service.";
            }
		}

		/// <summary>
		/// OnAppearing - either from the tabbed menu or forward navigation on the navicontroller
		/// </summary>
		public override async Task OnAppearing()
        {
            // Reset on every appearance, because each return to the screen reloads the data.
            Loading = true;

            // Awaited first so the data calls below run after authentication setup.
            await _authenticationService.OnCreate();

            _messageService.ShowProgress("Loading");

            ParticipantInitiatedTransferLimit transfers = await _jobSeekerService.GetParticipantInitiatedTransferLimit();

            var jobSeeker = await _jobSeekerService.GetJobSeekerDetails();
            // A missing job seeker counts as not sensitive.
            IsSensitive = jobSeeker?.IsSensitive ?? false;

            // If no limit comes back, TransfersRemaining and MaximumTransfersMessage keep their
            // previous values.
            if (transfers != null)
            {
                TransfersRemaining = $"{transfers.Remaining}";
                MaximumTransfersMessage = $"As a DES participant you can choose to change providers up to {transfers.MaximumAllowed} times during your time in the service.";
            }

            // need to convert the phone number into a link, otherwise it's converted in a string to the number that is displayed on the dashboard.
            SensitiveJobseekerMessage = Utilities.ConvertHtmlToPhoneNumberLinks("Please call the job seeker hotline on 13 00 00 to choose a new provider"); 
            // Lifted comparison: null transfers gives null > 0, which is false; Remaining 0 gives
            // false; Remaining 2 gives true.
            HasTransfers = transfers?.Remaining > 0;
            // Raw anchor markup, so the view must render this text as HTML for the links to work.
            ContactNCSLMessage = $"Alternatively, you can contact the NCSL on <a href='tel:1800000000'>1800 000 000</a> or email <a href='mailto:customerservice@helpline.example'>customerservice@helpline.example</a>.";

            _messageService.HideProgress();

            // Cleared last, after all properties are set, so the content shows only when complete.
            Loading = false;
        }

        /// <summary>
        /// Builds the provider list screen from the transfer list; returns without navigating or
        /// showing a message when no providers come back.
        /// </summary>
        public async Task ProviderSearch()
        {
            _trackService.TrackEvent("Provider search clicked", new Dictionary<string, string>() { { "screen", "TransferSummary" } });

            _messageService.ShowProgress("Loading");

            var providers = await _jobSeekerService.GetDESProviderTransferList();

            _messageService.HideProgress();

            if (providers != null && providers.Any())
            {
                Log.Verbose($"TransferSummaryVM.ProviderSearch: Found {providers.Count()} providers");

                _trackService.TrackEvent("Provider search found providers", new Dictionary<string, string>() { { "screen", "TransferSummary" } });

                var items = new List<GenericListItem>();

                var descriptionOfContractType = string.Empty;

                foreach (var provider in providers)
                {
                    // The contract description is looked up using the first provider's
                    // ContractTypeCode and reused for all later items. If no code matches, it
                    // stays null and the lookup runs again for the next provider.
                    if (string.IsNullOrEmpty(descriptionOfContractType))
                    {
                        // do a call to the ADW to find out the description of the contract.
                        var contractCodes = await _adwService.GetAdwCodes("CTY", true, true);
                        descriptionOfContractType = contractCodes.FirstOrDefault(a => a.Code.Equals(provider.ContractTypeCode))?.Description;
                    }

                    // A null description gives text such as " - Specialty", since null joins as an
                    // empty string.
                    items.Add(new GenericListItem 
                    { 
                        Title = provider.Description, 
                        SubTitle = provider.Locality, 
                        Description = descriptionOfContractType + " - " + provider.SiteSpecialtyDescription , 
                        UserData = provider, 
                        UserDataType = typeof(ProviderContract) 
                    });
                }

                // Sorting and separators are options for the generic list view; the items carry
                // the full provider as UserData.
                var data = new GenericList
                {
                    Title = "Provider List",
                    Description = "Select a provider from the list below to view their details. The 'Transfer to provider' button is available below the details.",
                    HasSeperator = true,
                    CanSort = true,
                    Items = items
                };

                // The list travels to the view as a JSON string in the link's Data.
                _navigateToScreen.StartView(new LinkItem("Provider List", "GenericList") { Data = JsonConvert.SerializeObject(data) });
            }
        }
    }

    public class TransferConfirmationVM : BaseViewModel, IAuthenticatedBaseView
    {
        #region Dependencies

        private IAuthenticationService _authenticationService => ServiceFactory.Resolve<IAuthenticationService>();

        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();

        #endregion

        #region Commands

        /// <summary>
        /// Returns a new Command on each read.
        /// </summary>
        public ICommand CancelTransfer_Touch => new Command(CancelTransfer);

        #endregion

        #region Properties

        /// <summary>
        /// Filled by OnAppearing and passed to the transfer call, so TransferToProvider depends on
        /// OnAppearing having run first.
        /// </summary>
        public ProviderContract ProviderContract { get; private set; }

        public bool CircumventAuthorization { get; set; }

        /// <summary>
        /// ProviderKey is passed in via the ParseParametersForView method from the GenericListItem.
        /// </summary>
        public string ProviderKey { get; set; }

        private string _transfersRemaining;
        public string TransfersRemaining
        {
            get { return _transfersRemaining; }
            set { SetProperty(ref _transfersRemaining, value); }
        }

        private string _providerName;
        public string ProviderName
        {
            get { return _providerName; }
            set { SetProperty(ref _providerName, value); }
        }

        private string _state;
        public string State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        private string _location;
        public string Location
        {
            get { return _location; }
            set { SetProperty(ref _location, value); }
        }

        private string _service;
        public string Service
        {
            get { return _service; }
            set { SetProperty(ref _service, value); }
        }

        #endregion
        /// <summary>
        /// Only the title is set at runtime; the other fields wait for OnAppearing or design mode.
        /// </summary>
        public TransferConfirmationVM() : base()
        {
            Title = "Provider Transfer Confirmation";

            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled == true)
            {
                var randomContractSites = new List<string>() { "DES - Disablity Mangement Service", "jobactive", "Transition to work", "Parents Next" };

                ProviderName = "The Salvation Army Employment Plus";
                State = Utilities.GenerateWords(1);
                Location = Utilities.GenerateAddress();
                Service = Utilities.RandomEntryFromList(randomContractSites);
                TransfersRemaining = Utilities.GenerateNumbers(1);
            }
        }
        
        /// <summary>
        /// Called each time this view is loaded either from the tabbed menu or forward navigation on the navicontroller.
        /// </summary>
        public override async Task OnAppearing()
        {
            // Authentication setup is awaited before the limit and provider calls.
            await _authenticationService.OnCreate();

            _messageService.ShowProgress("Loading");

            ParticipantInitiatedTransferLimit transfers = await _jobSeekerService.GetParticipantInitiatedTransferLimit();

            // A null limit leaves TransfersRemaining unchanged.
            if (transfers != null)
            {
                TransfersRemaining = $"{transfers.Remaining}";
            }

            // Get the provider contract data using their unique key.
            var providers = await _jobSeekerService.GetDESProviderTransferList(ProviderKey);
            // Takes the first entry returned for the key, or null when the list is null or empty.
            ProviderContract = providers?.FirstOrDefault();

            _messageService.HideProgress();

            // The error is shown but the user stays on the screen, and ProviderContract is left
            // null.
            if (ProviderContract == null)
            {
                // this literally should not really happen, if ProviderKey is empty
                await _messageService.DisplayAlertMessageDialogForResult("Error", "Failed to retrieve Provider, cannot complete transfer please try again later or contact your provider directly.", null, "OK", false);
            }
        }

        /// <summary>
        /// After a transfer request has been submitted return to the usual job seeker dashboard screen.
        /// </summary>
        public void BackToDashboard()
        {
            // Starts the dashboard view through a link rather than going back through the
            // navigation stack.
            _navigateToScreen.StartView(new LinkItem("My Dashboard", "JobSeekerDashboard"));
        }

        /// <summary>
        /// Submits the transfer for ProviderContract. Success and failure are each tracked and
        /// shown to the user; only success leaves the screen.
        /// </summary>
        public async Task TransferToProvider()
        {
            _messageService.ShowProgress("Loading");

            var isTransferToProviderSuccessful = await _jobSeekerService.DESProviderTransferTo(ProviderContract);

            _messageService.HideProgress();

            if (isTransferToProviderSuccessful)
            {
                // log the event if the requests was a success.
                _trackService.TrackEvent("DES Provider Transfer successful", new Dictionary<string, string>() { { "screen", "TransferConfirmation" } });

                // Awaited so that navigation to the dashboard waits until the user closes the
                // success dialog.
                await _messageService.DisplayAlertMessageDialogForResult("Success", "Your Transfer request has been submitted successfully. Your new Provider will contact you shortly for confirmation.", "Ok", null, true);

                BackToDashboard();
            }
            else
            {
                _trackService.TrackEvent("DES Provider Transfer failed", new Dictionary<string, string>() { { "screen", "TransferConfirmation" } });

                // After a failure the user stays on the confirmation screen and can try again.
                await _messageService.DisplayAlertMessageDialogForResult("Error", "Your Transfer request was not successful. Please try again or contact the new Provider directly.", "Ok", null, true);
            }
        }

        /// <summary>
        /// Cancelling sends no request; it tracks the event and goes to the dashboard.
        /// </summary>
        private void CancelTransfer()
        {
            _trackService.TrackEvent("DES Provider Transfer canceled", new Dictionary<string, string>() { { "screen", "TransferConfirmation" } });

            BackToDashboard();
        }
    }
}
