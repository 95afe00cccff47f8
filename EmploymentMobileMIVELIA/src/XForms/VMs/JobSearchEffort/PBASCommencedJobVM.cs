/*
 * Backs the form for viewing, adding or editing a commenced job. It fills its bindable fields from
 * a loaded CommencedJob, loads the job type, tenure and work type lists, and on save rebuilds a
 * CommencedJob from those fields and sends it to the points service. Init should run before a job
 * is loaded, because the loaded job's codes can only be matched once the three lists exist. Saving
 * needs the declaration, a whole number of hours and a passing validation. Success flags the
 * dashboard cache, broadcasts a jobs-changed message and closes the view. Address suggestions are
 * looked up online and kept in a size-capped cache.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Models.LocationSearch;
using Employment.Mobile.MIVELIA.Portable.Services;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASCommencedJobVM : BaseViewModel
    {
        #region Privates

        /// <summary>
        /// Both services are resolved from the factory on every access rather than held in a field.
        /// </summary>
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IPointsService _pointsService => ServiceFactory.Resolve<IPointsService>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Used to rendering in the search location view Model GetAddressSuggestions
        /// </summary>
        private readonly int _maxCacheSize = 50;

        /// <summary>
        /// Used to rendering in the search location view Model GetAddressSuggestions
        /// </summary>
        private readonly int _cullCacheSize = 15;

        /// <summary>
        /// The occupation picker is a child view model; its selected industry and occupation codes
        /// feed SelectedOccupationCategory and SelectedSpecificOccupation.
        /// </summary>
        public OccupationSelectorVM OccupationSelector { get; set; } = new OccupationSelectorVM();

        public string DatePickerFormat => "dd MMM yyyy";

        public string EmailAddressRegex => "^\\w+[\\w-\\.]*\\@\\w+((-\\w+)|(\\w*))\\.[a-z]{2,3}$";

        /// <summary>
        /// Not editable gives the view title; otherwise IsInsert picks between add and edit.
        /// IsEditable and IsInsert both raise a change for this property, because it is computed.
        /// </summary>
        public string Title => !IsEditable ? "View Commenced job"
            : $"{(IsInsert ? "Add" : "Edit")} commenced job";

        /// <summary>
        /// HTML shown as the declaration text; on iOS the device viewport meta tag is put in front
        /// of it.
        /// </summary>
        public string DeclarationText =>
            $"{(Device.RuntimePlatform == Device.iOS ? HtmlHelper.DeviceViewportMetaTag : string.Empty)}\r\n" +
            "I declare that:\r\n" +
            "<ul>\r\n" +
            "    <li>The information I have recorded is true and correct.</li>\r\n" +
            "    <li>I understand that if the information I have recorded is not true and correct, my payment may be held up, reduced or cancelled.</li>\r\n" +
            "    <li>This is a new job for me.</li>\r\n" +
            "    <li>To the best of my knowledge, the job pays at least the relevant award rate (information on award rates can be found at <a href='https://fairwork.gov.au/pay'>https://fairwork.gov.au/pay</a> or <a href='https://fairwork.gov.au/awards-and-agreements'>https://fairwork.gov.au/awards-and-agreements</a>.</li>\r\n" +
            "    <li>I understand that I must declare my income to Services Australia</li>\r\n" +
            "</ul>";

        /// <summary>
        /// A new Command is built on each read. Its canExecute reads SaveCommandEnabled, which is a
        /// plain field that raises no change notification and which Init sets to true after loading
        /// the lists.
        /// </summary>
        public ICommand TouchSaveJobCommand => new Command(async () => await SaveJob(), () => SaveCommandEnabled);

        public ICommand TouchCancelJobCommand => new Command(CloseView);

        /// <summary>
        /// Tapping the label flips the acceptance, so it works like tapping the checkbox itself.
        /// </summary>
        public ICommand AcceptedDeclarationDisclaimerLabelTouchCommand => new Command(
            () => { AcceptedDeclaration = !AcceptedDeclaration; });

        public ICommand OnClearLocationCommand => new Command(() => { ClearLocation(); });

        /// <summary>
        /// Null when no industry or occupation is selected; ValidateCommencedJob rejects a save
        /// with no specific occupation.
        /// </summary>
        public string SelectedOccupationCategory => OccupationSelector?.SelectedIndustry?.Code;

        public string SelectedSpecificOccupation => OccupationSelector?.SelectedOccupation?.Code;

        private CommencedJob _commencedJob;

        public CommencedJob CommencedJob
        {
            get => _commencedJob;
            set
            {
                // The fields are repopulated only when a different instance is assigned, because
                // SetProperty reports no change for the same reference.
                if (SetProperty(ref _commencedJob, value))
                {
                    // Setting null, as CloseView does, resets the form: today's date, an empty
                    // title and null lookups.
                    StartDate = _commencedJob?.CommencementDate ?? DateTimeHelper.CurrentDate;
                    JobTitle = _commencedJob?.JobTitle ?? string.Empty;
                    // Matching goes by code against the loaded lists. If Init has not filled
                    // JobTypes yet, the ?. leaves the selection null.
                    SelectedJobType = JobTypes?.FirstOrDefault(a => a.Code == _commencedJob?.VacancyTypeCode);

                    OccupationSelector.DefaultIndustryCode = _commencedJob?.OccupationCategory;
                    OccupationSelector.SetDefaultOccupation(_commencedJob?.OccupationDescription, _commencedJob?.OccupationCode);

                    // An Address object is always created here, even with a null job, so after
                    // this setter Address is non-null with possibly all-null parts.
                    Address = new Address
                    {
                        Line1 = _commencedJob?.AddressLine1,
                        Line2 = _commencedJob?.AddressLine2,
                        Suburb = _commencedJob?.Locality,
                        State = _commencedJob?.StateCode,
                        Postcode = _commencedJob?.PostCode
                    };
                    // The display text is the string form of the Address built just above.
                    AddressText = $"{Address}";
                    SelectedTenure = Tenures?.FirstOrDefault(a => a.Code == _commencedJob?.TenureTypeCode);
                    SelectedWorkType = WorkTypes?.FirstOrDefault(a => a.Code == _commencedJob?.WorkTypeCode);
                    HoursPerWeek = $"{_commencedJob?.HoursPerWeek}";

                    EmployerName = _commencedJob?.EmployerName;
                    EmployerABN = _commencedJob?.Abn;
                    ContactName = _commencedJob?.ContactName;
                    ContactPhone = _commencedJob?.ContactPhone;
                    ContactEmail = _commencedJob?.ContactEmail;
                    EmployerWebsite = _commencedJob?.Website;
                    // Every newly loaded job starts with the declaration unaccepted, so each save
                    // needs a fresh acceptance.
                    AcceptedDeclaration = false;

                    // True only for a positive requirement id; null or zero gives false.
                    AssignedToReEngagement = _commencedJob?.ReengagementRequirementId != null && _commencedJob.ReengagementRequirementId > 0;
                }
            }
        }

        private DateTime _startDate;

        public DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        private DateTime _minimumStartDate;

        public DateTime MinimumStartDate
        {
            get => _minimumStartDate;
            set => SetProperty(ref _minimumStartDate, value);
        }

        private DateTime _maximumStartDate;

        public DateTime MaximumStartDate
        {
            get => _maximumStartDate;
            set => SetProperty(ref _maximumStartDate, value);
        }

        /// <summary>
        /// Starts false, so the save command cannot run until Init has finished loading the lists.
        /// </summary>
        public bool SaveCommandEnabled;

        private string _createdByUser;

        public string CreatedByUser
        {
            get => _createdByUser;
            set => SetProperty(ref _createdByUser, value);
        }

        private string _nLRZeroPointExplanation;

        public string NLRZeroPointExplanation
        {
            get => _nLRZeroPointExplanation;
            set => SetProperty(ref _nLRZeroPointExplanation, value);
        }

        private string _jobTitle;

        public string JobTitle
        {
            get => _jobTitle;
            set => SetProperty(ref _jobTitle, value);
        }

        private ObservableCollection<AdwCode> _jobTypes;

        public ObservableCollection<AdwCode> JobTypes
        {
            get => _jobTypes;
            set => SetProperty(ref _jobTypes, value);
        }

        private AdwCode _selectedJobType;

        public AdwCode SelectedJobType
        {
            get => _selectedJobType;
            set => SetProperty(ref _selectedJobType, value);
        }

        private string _addressText;

        public string AddressText
        {
            get => _addressText;
            set => SetProperty(ref _addressText, value);
        }

        private Address _address;

        public Address Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        private ObservableCollection<AdwCode> _tenures;

        public ObservableCollection<AdwCode> Tenures
        {
            get => _tenures;
            set => SetProperty(ref _tenures, value);
        }

        private AdwCode _selectedTenure;

        public AdwCode SelectedTenure
        {
            get => _selectedTenure;
            set => SetProperty(ref _selectedTenure, value);
        }

        private ObservableCollection<AdwCode> workTypes;

        public ObservableCollection<AdwCode> WorkTypes
        {
            get => workTypes;
            set => SetProperty(ref workTypes, value);
        }

        private AdwCode _selectedWorkType;

        public AdwCode SelectedWorkType
        {
            get => _selectedWorkType;
            set => SetProperty(ref _selectedWorkType, value);
        }

        private string _hoursPerWeek;

        public string HoursPerWeek
        {
            get => _hoursPerWeek;
            set => SetProperty(ref _hoursPerWeek, value);
        }

        private string _employerName;

        public string EmployerName
        {
            get => _employerName;
            set => SetProperty(ref _employerName, value);
        }

        private string _employerABN;

        public string EmployerABN
        {
            get => _employerABN;
            set => SetProperty(ref _employerABN, value);
        }

        private string _contactName;

        public string ContactName
        {
            get => _contactName;
            set => SetProperty(ref _contactName, value);
        }

        private string _contactPhone;

        public string ContactPhone
        {
            get => _contactPhone;
            set => SetProperty(ref _contactPhone, value);
        }

        private string _contactEmail;

        public string ContactEmail
        {
            get => _contactEmail;
            set => SetProperty(ref _contactEmail, value);
        }

        private string _employerWebsite;

        public string EmployerWebsite
        {
            get => _employerWebsite;
            set => SetProperty(ref _employerWebsite, value);
        }

        private bool _acceptedDeclaration;

        public bool AcceptedDeclaration
        {
            get => _acceptedDeclaration;
            set => SetProperty(ref _acceptedDeclaration, value);
        }

        private bool _isEditable;

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (SetProperty(ref _isEditable, value))
                {
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        private bool _isInsert;

        public bool IsInsert
        {
            get => _isInsert;
            set
            {
                if (SetProperty(ref _isInsert, value))
                {
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        private bool _assignedToReEngagement;

        public bool AssignedToReEngagement
        {
            get => _assignedToReEngagement;
            set => SetProperty(ref _assignedToReEngagement, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The start-date range is one month either side of the current date when the view model is
        /// built. For example, built on 15 March, it allows 15 February to 15 April.
        /// </summary>
        public PBASCommencedJobVM()
        {
            // Allow adding of commenced jobs for +/- 1 month 
            MinimumStartDate = DateTimeHelper.CurrentDate.AddMonths(-1);
            MaximumStartDate = DateTimeHelper.CurrentDate.AddMonths(1);

            // Design mode fills the fields with random sample values for the previewer; at run
            // time they stay empty until a CommencedJob is assigned.
            if (DesignMode.IsDesignModeEnabled)
            {
                StartDate = Utilities.RandomDateTime();
                JobTitle = Utilities.RandomWords(2, 5);
                SelectedJobType = new AdwCode { Description = Utilities.RandomWords(1, 3) };
                HoursPerWeek = Utilities.GenerateNumbers(2);
                EmployerName = Utilities.RandomWords(1, 3);
                EmployerABN = Utilities.GenerateNumbers(10);
                ContactName = Utilities.RandomWords(1, 2);
                ContactPhone = Utilities.GeneratePhone();
                CreatedByUser = Utilities.RandomBool(0.5) ? $"Added by {Utilities.GenerateWords(1)}" : string.Empty;
                ContactEmail = Utilities.GenerateEmail();
                EmployerWebsite = Utilities.GenerateUrl();
                AcceptedDeclaration = Utilities.RandomBool(0.5);
                AddressText = Utilities.GenerateAddress();
                AssignedToReEngagement = Utilities.RandomBool(0.5);
            }
        }

        #endregion

        public override async Task Init()
        {
            // The selector settings are set before AddAndInitVMPage, so the child initialises with
            // them. Both pickers are marked required.
            OccupationSelector.OccupationSelector = new Portable.Models.Forms.OccupationSelector
            {
                DisplayInstructions = false,
                LabelColor = "#191919",
                LabelTextSize = 14,
                DisplayFieldsInVerticalConfiguration = false,
                OccupationPickerPlaceholderText = "Select an occupation",
                IndustryPickerPlaceholderText = "Select an industry",
                MarkIndustryFieldAsRequired = true,
                MarkOccupationFieldAsRequired = true
            };

            await AddAndInitVMPage(OccupationSelector, true);

            // The three lists are fetched one after another and replace the collections, so
            // bindings see new instances. The lookups in the CommencedJob setter depend on these
            // being filled.
            List<AdwCode> list;
            list = await _adwService.GetAdwCodes("CJT", true, true);
            JobTypes = new ObservableCollection<AdwCode>(list);
            list = await _adwService.GetAdwCodes("TNU", true, true);
            Tenures = new ObservableCollection<AdwCode>(list);
            list = await _adwService.GetAdwCodes("TFP", true, true);
            WorkTypes = new ObservableCollection<AdwCode>(list);

            // Only set after all three lists load; if any fetch throws, saving stays disabled.
            SaveCommandEnabled = true;
        }

        // Saves a Commenced Job to P-BAS
        public async Task SaveJob()
        {
            // Without the declaration nothing is sent and no progress dialog is shown, only the
            // alert.
            if (AcceptedDeclaration)
            {
                await _messageService.ExecuteTaskWithProgressDialogAsync("Saving", "", async () =>
                {
                    Log.Verbose($"{nameof(PBASCommencedJobVM)}.{nameof(SaveJob)}");

                    // Empty input saves as 0 hours. Non-numeric, fractional, negative or above-255
                    // input is rejected with a message.
                    byte parsedHoursPerWeek = 0;
                    // Empty or whitespace input skips parsing and keeps 0. For example, "38"
                    // parses to 38, while "37.5" or "300" shows the alert and returns from the
                    // dialog task without saving.
                    if (!string.IsNullOrWhiteSpace(HoursPerWeek) && !byte.TryParse(HoursPerWeek, out parsedHoursPerWeek))
                    {
                        _messageService.DisplayAlertMessageDialog("Error", "Please enter a valid whole number of hours per week", true);
                        return;
                    }

                    // The payload is built fresh from the form fields. The id, status,
                    // re-engagement id, effective date and version are carried over from the
                    // loaded job, and the id falls back to 0 when no job is loaded.
                    var commencedJob = new CommencedJob
                    {
                        Abn = EmployerABN,
                        CommencementDate = StartDate,
                        ContactEmail = ContactEmail,
                        ContactName = ContactName,
                        ContactPhone = ContactPhone,
                        EmployerName = EmployerName,
                        Website = EmployerWebsite,
                        HoursPerWeek = parsedHoursPerWeek,
                        JobTitle = JobTitle,
                        TenureTypeCode = SelectedTenure?.Code,
                        Tenure = SelectedTenure?.Code,
                        OccupationCategory = SelectedOccupationCategory,
                        OccupationCode = SelectedSpecificOccupation,
                        WorkTypeCode = SelectedWorkType?.Code,
                        VacancyTypeCode = SelectedJobType?.Code,
                        AddressLine1 = Address?.Line1,
                        AddressLine2 = Address?.Line2,
                        Locality = Address?.Suburb,
                        StateCode = Address?.State,
                        PostCode = Address?.Postcode,
                        CommencedJobId = CommencedJob?.CommencedJobId ?? 0,
                        StatusCode = CommencedJob?.StatusCode,
                        ReengagementRequirementId = CommencedJob?.ReengagementRequirementId,
                        EffectiveDate = CommencedJob?.EffectiveDate,
                        Version = CommencedJob?.Version
                    };

                    // The service is called only when validation returns an empty message.
                    var errorMessage = ValidateCommencedJob(commencedJob);
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        var result = await _pointsService.CreateOrUpdateCommencedJob(commencedJob);
                        // A null result or a non-positive id fails this lifted comparison. The
                        // view then stays open and no message is shown.
                        if (result?.CommencedJobId > 0)
                        {
                            // The dashboard cache flag is set before the broadcast, so listeners
                            // that refresh on the jobs-changed message see it.
                            _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;
                            MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.JobsChanged");
                            // Closing nulls CommencedJob, which runs its setter and resets the
                            // form fields.
                            CloseView();
                        }
                    }

                    // A message here can only come from validation, since a successful save leaves
                    // errorMessage empty.
                    if (!string.IsNullOrWhiteSpace(errorMessage))
                    {
                        _messageService.DisplayAlertMessageDialog("Error", errorMessage, true);
                    }
                });
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please indicate that you accept the declaration",
                    true);
            }
        }

        public async Task<List<Address>> GetAddressSuggestions(string textEntered = "")
        {
            // The text is normalised so cache keys ignore case and surrounding spaces. For
            // example, "  Main St " becomes "main st", seven characters, which is long enough to
            // search.
            textEntered = textEntered.Trim().ToLower();

            var result = new List<Address>();

            // Three characters or fewer skips both the cache and the online search. The empty list
            // then passes through CacheAndReturnSearchResults without being cached.
            if (textEntered.Length > 3)
            {
                var cachedSearchResults = _cacheProvider.Get<List<CachedSearchResult>>("PreviousSearchResults_FullAddress", CacheClassification.LocationSearch);

                if (cachedSearchResults != null)
                {
                    // A cache hit returns the stored results at once and does not re-add them, so
                    // their CachedAt age is unchanged.
                    if (cachedSearchResults.Any(a => a.SearchKey.Equals(textEntered)) == true)
                    {
                        // return search from cache
                        return cachedSearchResults.FirstOrDefault(a => a.SearchKey.Equals(textEntered))?.AddressResults;
                    }
                }

                // search for new results online
                result = await LocationHelper.GetMatchedAddresses(textEntered);
            }

            return CacheAndReturnSearchResults(textEntered, result);
        }

        /// <summary>
        /// Appends a non-empty result set to the shared cached list under the trimmed, lower-case
        /// key and writes the list back. Null becomes an empty list, and empty results are returned
        /// without caching.
        /// </summary>
        private List<Address> CacheAndReturnSearchResults(string key, List<Address> searchResults)
        {
            if (searchResults == null)
                return new List<Address>();

            if (searchResults.Any() == true)
            {
                var cachedSearchResult = _cacheProvider.Get<List<CachedSearchResult>>("PreviousSearchResults_FullAddress", CacheClassification.LocationSearch)
                    ?? new List<CachedSearchResult>();

                cachedSearchResult.Add(new CachedSearchResult
                {
                    LocationSearchFieldType = LocationSearchFieldType.Address,
                    SearchKey = key,
                    AddressResults = searchResults,
                    CachedAt = DateTimeHelper.CurrentDateTime
                });

                // The cull runs once the list passes 50 entries. For example, at 51 entries it
                // sorts oldest first by CachedAt and drops the first 15, keeping 36.
                if (cachedSearchResult.Count > _maxCacheSize)
                {
                    Log.Verbose($"{nameof(PBASCommencedJobVM)}: Max cache size {_maxCacheSize} exceeded, removing {_cullCacheSize} items from cache");
                    cachedSearchResult = cachedSearchResult.OrderBy(a => a.CachedAt).Skip(_cullCacheSize).ToList();
                }

                // The whole list is written back under the same key and classification it was read
                // from, with the provider's one-day expiry.
                _cacheProvider.Set("PreviousSearchResults_FullAddress", cachedSearchResult, _cacheProvider.OneDay, CacheClassification.LocationSearch);
            }

            return searchResults;
        }

        // Enforce Contact email or phone to be recorded
        private string ValidateCommencedJob(CommencedJob commencedJob)
        {
            var errorMessage = string.Empty;

            if (string.IsNullOrEmpty(commencedJob.ContactEmail) && string.IsNullOrEmpty(commencedJob.ContactPhone))
            {
                errorMessage = "You must supply either a contact email or phone number";
            }

            // This checks the view model's Address, not the payload. Within this class Address
            // becomes null only through ClearLocation, because the CommencedJob setter always
            // builds one.
            if (Address == null)
            {
                errorMessage = "Please enter a valid address";
            }

            if (string.IsNullOrEmpty(SelectedSpecificOccupation))
            {
                errorMessage = "Please select an occupation";
            }

            return errorMessage;
        }

        private void ClearLocation()
        {
            // After clearing, ValidateCommencedJob reports the address message until a new Address
            // is assigned.
            Address = null;
            AddressText = string.Empty;
        }

        private void CloseView()
        {
            // Nulling the job runs the setter's reset of the form fields and the declaration
            // before the close message is sent.
            if (CommencedJob != null)
            {
                CommencedJob = null;
            }

            // The view is closed by the subscriber to this message, not by the view model itself.
            MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.ClosePBASCommencedJob");
        }
    }
}
