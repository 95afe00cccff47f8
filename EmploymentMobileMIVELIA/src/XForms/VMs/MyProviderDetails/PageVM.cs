/*
 * Three view models drive the provider screens. PageVM loads the job seeker's providers through
 * IJobSeekerService in Init and selects the first one. Its commands then open either a contact
 * screen, passing the selected SiteCode, or a map page, passing the provider's location as JSON.
 * ProviderContactVM loads providers and reason codes, checks that at least one reason and a
 * provider are chosen, and blocks a request that matches a locally saved one for the same
 * jobseeker, site and date. It then asks for confirmation, submits, saves the request locally and
 * returns to the dashboard. Both view models bind to ProviderPickerVM items built by
 * FromMyProvider.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using Newtonsoft.Json;
using Xamarin.Forms;
using DateTimeHelper = Employment.Mobile.SystemPortable.Helpers.DateTimeHelper;

namespace Employment.Mobile.MIVELIA.XForms.VMs.MyProviderDetails
{
    /// <summary>
    /// Backs the provider details page: Providers is the loaded list and Provider is the one the
    /// page's commands act on.
    /// </summary>
    public class PageVM: BaseViewModel
    {
        private ObservableCollection<ProviderPickerVM> _providers;

        /// <summary>
        /// Resolved from ServiceFactory on every access rather than stored in a field.
        /// </summary>
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private ProviderPickerVM _provider;

        /// <summary>
        /// Each read of these getters builds a new Command bound to the matching method.
        /// </summary>
        public ICommand ContactedProvider_Touch => new Command(ContactMyProvider);
        public ICommand ViewLocation_Touch => new Command(ViewProviderLocation);

        /// <summary>
        /// HasProviders is false when Providers is null or empty; it has no setter, so the
        /// Providers setter raises its change notification.
        /// </summary>
        public bool HasProviders => Providers?.Any() ?? false;

        public ObservableCollection<ProviderPickerVM> Providers
        {
            get { return _providers; }
            set
            {
                // HasProviders is refreshed only inside this branch, so views bound to it follow
                // Providers whenever the setter reports a change.
                if (SetProperty(ref _providers, value))
                {
                    OnPropertyChanged(nameof(HasProviders));
                }
            }
        }

        public ProviderPickerVM Provider
        {
            get { return _provider; }
            set { SetProperty(ref _provider, value); }
        }

        public PageVM()
        {
            Title = "My Provider Details";

            // At design time the list is filled with generated sample providers for the previewer;
            // at run time Providers stays null until Init assigns it.
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                var contractTypes = new List<string>
                {
                    "DES - Disablity Management Service",
                    "PNE5 - Parents Next",
                    "jobactive"
                };

                Providers = new ObservableCollection<ProviderPickerVM>();
                // The bound expression is evaluated again before every pass, so a new number is
                // drawn on each iteration rather than once.
                for (var i = 0; i < Constants.Random.Next() + 2; i++)
                {
                    Providers.Add(new ProviderPickerVM
                    {
                        ProviderName = Utilities.RandomWords(1, 4),
                        ContractType = Utilities.RandomEntryFromList(contractTypes),
                        ContactPhone = Utilities.GeneratePhone(),
                        ContactAgentFreecall = Utilities.GeneratePhone(),
                        Email = Utilities.GenerateEmail(),
                        Website = Utilities.GenerateUrl(),
                        Address = Utilities.GenerateAddress(),
                        Suburb = Utilities.GenerateWords(1),
                        State = Utilities.GenerateWords(1),
                        Postcode = Utilities.GenerateNumbers(4)
                    });
                }
            }
        }

#pragma warning disable 1998
        /// <summary>
        /// Shows a progress indicator, awaits the provider list, then hides the indicator. A null
        /// or empty result leaves Providers and Provider unchanged.
        /// </summary>
        public override async Task Init()
        {
            _messageService.ShowProgress("Loading");

            var list = await _jobSeekerService.GetMyProviders();

            // The indicator is hidden before the emptiness check, so it closes for both empty and
            // non-empty results.
            _messageService.HideProgress();
            if (list != null && list.Any())
            {
                // FromMyProvider returns null for a null source, so a null entry in the service
                // list becomes a null item here.
                Providers = new ObservableCollection<ProviderPickerVM>(list.Select(p => ProviderPickerVM.FromMyProvider(p)));

                // Selecting the first provider gives ContactMyProvider and ViewProviderLocation a
                // target without any user action.
                Provider = Providers.FirstOrDefault();
            }
        }
#pragma warning restore 1998

        /// <summary>
        /// Does nothing when no provider is selected or its SiteCode is empty; otherwise it records
        /// the event and passes the SiteCode as Data to the contact view.
        /// </summary>
        public void ContactMyProvider()
        {
            if (!string.IsNullOrEmpty(Provider?.SiteCode))
            {
                _trackService.TrackEvent("Contact provider", new Dictionary<string, string> {
                    { "screen", "MyProviderDetails" }
                });
                _navigateToScreen.StartView(new LinkItem("Contact My Provider", "ProviderContact") { Data = Provider.SiteCode });
            }
        }

        public void ViewProviderLocation()
        {
            if (Provider != null)
            {
                // Both coordinates must be present; if either is null or empty, the
                // missing-location popup is shown instead.
                if (!string.IsNullOrEmpty(Provider.GeoLat) && !string.IsNullOrEmpty(Provider.GeoLong))
                {
                    try
                    {
                        // Invariant culture makes a dot the decimal separator on every device
                        // locale, so "-33.5" parses to -33.5. Text such as "abc" throws, and the
                        // catch below reports it as invalid.
                        var lat = double.Parse(Provider.GeoLat, CultureInfo.InvariantCulture);
                        var @long = double.Parse(Provider.GeoLong, CultureInfo.InvariantCulture);
                        
                        _trackService.TrackEvent("view_on_map", new Dictionary<string, string> {
                            { "purpose", "my_provider_details" }
                        });
                        // The map view receives its location as JSON text in Data, built from a
                        // MapPage whose SelectedLocation holds the address, name and parsed
                        // coordinates.
                        _navigateToScreen.StartView(new LinkItem("Provider Map Location", "XamarinMapPage")
                        {
                            Data = JsonConvert.SerializeObject(new MapPage()
                            {
                                SelectedLocation = new Location(Provider.Address, Provider.ProviderName, lat, @long)
                            })
                        });
                    }
                    catch (System.Exception)
                    {
                        // The catch covers the whole try block, so a failure in tracking,
                        // serialization or navigation also shows this invalid-location message.
                        _messageService.DisplayPopupMessage("Provider has invalid location information");
                    }
                }
                else
                {
                    _messageService.DisplayPopupMessage("Provider is missing location information");
                }
            }
        }

        public void OnPhoneNumberTapped(string phoneNumber)
        {
            // The screen and category labels are passed along with the number for Utilities to
            // use.
            Utilities.OpenDialerOnDeviceForNumber(phoneNumber, "ProviderDetails", "Provider");
        }

        public void UrlLinkTapped(string url)
        {
            Utilities.OpenUrlOnDevice(url, "ProviderDetails", "Provider");
        }
    }

    /// <summary>
    /// Backs the contact request form. Users pick a provider and one or more reasons, and a request
    /// goes out at most once per saved date for each jobseeker and site.
    /// </summary>
    public class ProviderContactVM : BaseViewModel
    {
        private List<ProviderPickerVM> _providers;
        private ProviderPickerVM _selectedProvider;
        private ObservableCollection<Common.SelectableItemVM> _contactReasons;
        private string _checkSquare;
        private ObservableCollection<object> _selectedReasons;

        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        /// <summary>
        /// Resolved on every access; it stores the sent requests that ValidatePreviousRequest looks
        /// up.
        /// </summary>
        private ContactMyProviderDAL _contactMyProviderDAL => ServiceFactory.Resolve<ContactMyProviderDAL>();

        public string WarningText => "You must call your provider beforehand if you can’t attend an appointment or activity. Non-attendance can result in your payment being blocked or a financial penalty imposed if you don’t give prior notice of a good reason for not attending.";

        public List<ProviderPickerVM> Providers
        {
            get { return _providers; }
            set { SetProperty(ref _providers, value); }
        }

        public ProviderPickerVM SelectedProvider
        {
            get { return _selectedProvider; }
            set { SetProperty(ref _selectedProvider, value); }
        }

        public ObservableCollection<Common.SelectableItemVM> ContactReasons
        {
            get { return _contactReasons; }
            set { SetProperty(ref _contactReasons, value); }
        }

        public string CheckSquare
        {
            get { return _checkSquare; }
            set { SetProperty(ref _checkSquare, value); }
        }

        /// <summary>
        /// Entries are cast to Common.SelectableItemVM in CreateRequest and looked up in
        /// ContactReasons by ChangeSelection, so they are expected to be those same reason items.
        /// </summary>
        public ObservableCollection<object> SelectedReasons
        {
            get { return _selectedReasons; }
            set { SetProperty(ref _selectedReasons, value); }
        }

        public ICommand ChangeSelectionCommand => new Command(ChangeSelection);
        /// <summary>
        /// Wraps the async send so the button can fire it; the command does not await its
        /// completion.
        /// </summary>
        public ICommand SendContactProviderCommand => new Command(async () => await SendContactProvider());

        public ProviderContactVM()
        {
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                var list = new List<ProviderPickerVM>();
                // Next(1, 4) excludes 4, giving one to three sample providers.
                var numberOfItems = new System.Random().Next(1, 4);
                for (var i = 0; i < numberOfItems; i++)
                {
                    list.Add(new ProviderPickerVM
                    {
                        SiteCode = Utilities.GenerateCharacters(4),
                        SiteName = Utilities.GenerateWords(2),
                        Location = Utilities.GenerateWords(1),
                    });
                }
                Providers = list;
                SelectedProvider = Providers.FirstOrDefault();

                var reasons = new List<string> { Utilities.GenerateWords(2), Utilities.GenerateWords(3), Utilities.GenerateWords(4), Utilities.GenerateWords(5), Utilities.GenerateWords(6) };
                ContactReasons = new ObservableCollection<Common.SelectableItemVM>(reasons.Select(r => new Common.SelectableItemVM { Description = r, IsSelected = Utilities.RandomBool(0.5) }));
            }
        }

        /// <summary>
        /// A fresh empty SelectedReasons clears any earlier picks before loading. Reason codes are
        /// fetched only when at least one provider exists, so ContactReasons otherwise keeps its
        /// previous value.
        /// </summary>
        public override async Task Init()
        {
            SelectedReasons = new ObservableCollection<object>();

            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading data...", async () =>
            {
                var providers = await _jobSeekerService.GetMyProviders();
                // A null service result leaves Providers null, which skips the block below.
                Providers = providers?.Select(p => ProviderPickerVM.FromMyProvider(p)).ToList();

                if (Providers != null && Providers.Any())
                {
                    SelectedProvider = Providers.FirstOrDefault();

                    var Adws = await _adwService.GetAdwCodes("CNP", true);
                    // A null code list becomes an empty collection, so ContactReasons is never
                    // null after this line.
                    ContactReasons = new ObservableCollection<Common.SelectableItemVM>(Adws?.Select(a => new Common.SelectableItemVM { Description = a.Description, Code = a.Code })?.ToList() ?? new List<Common.SelectableItemVM>());
                }
            });
        }

        /// <summary>
        /// Sets each reason's IsSelected from its membership in SelectedReasons. For example,
        /// reasons A, B and C with SelectedReasons {B} end as false, true, false. A null
        /// SelectedReasons clears every flag.
        /// </summary>
        void ChangeSelection()
        {
            if (ContactReasons != null)
            {
                foreach (var item in ContactReasons)
                {
                    item.IsSelected = SelectedReasons?.Contains(item) ?? false;
                }
            }
        }

        /// <summary>
        /// The steps run in a fixed order: validate the input, build the request, check for a
        /// previous request, confirm, then submit. Invalid input therefore never triggers the
        /// jobseeker-details call in CreateRequest.
        /// </summary>
        async Task SendContactProvider()
        {
            if (ValidateDataInput())
            {
                var request = await CreateRequest();

                if (ValidatePreviousRequest(request))
                {
                    if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you would like to send the contact request?", "OK", "Cancel"))
                    {
                        try
                        {
                            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Sending ...", async () =>
                            {
                                // Only a true result saves the request locally and navigates to
                                // the dashboard; a false result leaves the form open with no
                                // message.
                                if (await _jobSeekerService.SubmitContactMyProviderAsync(request))
                                {
                                    _contactMyProviderDAL.Save(request);
                                    _navigateToScreen.StartView(new LinkItem("Dashboard", "JobSeekerDashboard"));
                                }
                            });
                        }
                        catch (System.Exception)
                        {
                            // Exceptions that propagate out of the submission are shown as this
                            // generic error, and the form stays open.
                            _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks reasons before provider, so only the first failing rule's message is shown, then
        /// returns false.
        /// </summary>
        bool ValidateDataInput()
        {
            var message = string.Empty;

            if (!(SelectedReasons?.Any() ?? false))
            {
                message = "Please select at least one contact reason.";
            }
            else if (SelectedProvider == null)
            {
                message = "Please select a provider";
            }

            if (!string.IsNullOrEmpty(message))
            {
                _messageService.DisplayAlertMessageDialog("Error", message, false);

                return false;
            }
            return true;
        }

        bool ValidatePreviousRequest(ContactMyProvider request)
        {
            var message = string.Empty;

            // A JobseekerId of 0 comes from CreateRequest when jobseeker details are unavailable.
            if (request == null || request.JobseekerId <= 0)
            {
                message = "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.";
            }

            var contact = _contactMyProviderDAL.GetByJobseekerIdAndSiteCode(request.JobseekerId, request.SiteCode);

            // Only the single record returned for this jobseeker and site is compared. An equal
            // RequestDate sets the daily-limit message, which replaces any message set above.
            if (contact != null && contact.RequestDate == request.RequestDate)
            {
                message = "You may only send one request per day to your provider.";
            }

            if (!string.IsNullOrEmpty(message))
            {
                _messageService.DisplayAlertMessageDialog("Error", message, false);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the request from the current selections plus the jobseeker id, which is fetched
        /// from the service on each call.
        /// </summary>
        async Task<ContactMyProvider> CreateRequest()
        {
            var jobseekerDetails = await _jobSeekerService.GetJobSeekerDetails();

            // ReasonCode holds each selected reason's Code in selection order. The cast throws if
            // SelectedReasons holds anything other than SelectableItemVM.
            return new ContactMyProvider
            {
                SiteCode = SelectedProvider?.SiteCode,
                ReasonCode = SelectedReasons?.Select(r => ((Common.SelectableItemVM)r).Code).ToArray(),
                JobseekerId = jobseekerDetails?.Id ?? 0,
                RequestDate = DateTimeHelper.CurrentDate,
            };
        }
    }

    /// <summary>
    /// Bindable copy of a provider's site, contact, address and coordinate fields, used by both the
    /// details list and the contact picker.
    /// </summary>
    public class ProviderPickerVM : BaseViewModel
    {
        private string _siteName;
        private string _location;
        private string _siteCode;
        private string _geoLat;
        private string _geoLong;
        private string _providerName;
        private string _contractType;
        private string _contactPhone;
        private string _contactAgentFreecall;
        private string _email;
        private string _webSite;
        private string _address;
        private string _suburb;
        private string _state;
        private string _postCode;
        private string _contractDescription;

        public string SiteName
        {
            get { return _siteName; }
            set { SetProperty(ref _siteName, value); }
        }

        public string Location
        {
            get { return _location; }
            set { SetProperty(ref _location, value); }
        }

        public string SiteCode
        {
            get { return _siteCode; }
            set { SetProperty(ref _siteCode, value); }
        }

        public string GeoLat
        {
            get { return _geoLat; }
            set { SetProperty(ref _geoLat, value); }
        }

        public string GeoLong
        {
            get { return _geoLong; }
            set { SetProperty(ref _geoLong, value); }
        }

        public string ProviderName
        {
            get { return _providerName; }
            set { SetProperty(ref _providerName, value); }
        }

        public string ContractType
        {
            get { return _contractType; }
            set { SetProperty(ref _contractType, value); }
        }

        public string ContactPhone
        {
            get { return _contactPhone; }
            set { SetProperty(ref _contactPhone, value); }
        }

        public string ContactAgentFreecall
        {
            get { return _contactAgentFreecall; }
            set { SetProperty(ref _contactAgentFreecall, value); }
        }

        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        public string Website
        {
            get { return _webSite; }
            set { SetProperty(ref _webSite, value); }
        }

        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }

        public string Suburb
        {
            get { return _suburb; }
            set { SetProperty(ref _suburb, value); }
        }

        public string State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        public string Postcode
        {
            get { return _postCode; }
            set { SetProperty(ref _postCode, value); }
        }

        public string ContractDescription
        {
            get { return _contractDescription; }
            set { SetProperty(ref _contractDescription, value); }
        }

        /// <summary>
        /// The label joins the site and location with a dash. For example, SiteName "Site A" with
        /// Location "North" gives "Site A - North", and an empty Location gives "Site A".
        /// </summary>
        public string DisplayDescription => SiteName + (string.IsNullOrEmpty(Location) ? string.Empty : " - " + Location);

        /// <summary>
        /// Copies every field of MyProvider one to one; a null source returns null instead of an
        /// empty view model.
        /// </summary>
        public static ProviderPickerVM FromMyProvider(MyProvider source)
        {
            if (source != null)
            {
                return new ProviderPickerVM()
                {
                    SiteName = source.SiteName,
                    Location = source.Location,
                    SiteCode = source.SiteCode,
                    GeoLat = source.GeoLat,
                    GeoLong = source.GeoLong,
                    ProviderName = source.ProviderName,
                    ContractType = source.ContractType,
                    ContactPhone = source.ContactPhone,
                    ContactAgentFreecall = source.ContactAgentFreecall,
                    Email = source.Email,
                    Website = source.Website,
                    Address = source.Address,
                    Suburb = source.Suburb,
                    State = source.State,
                    Postcode = source.Postcode,
                    ContractDescription = source.ContractDescription,
                };
            }

            return null;
        }
    }

    
}
