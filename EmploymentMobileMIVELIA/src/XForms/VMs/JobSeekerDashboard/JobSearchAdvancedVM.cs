/*
 * Backs the advanced job search form by adding lists and selections for work type, tenure, salary,
 * job age and special vacancy type to the basic search view model, along with an
 * industry/occupation selector, a job number and several exclusion and matching flags. In design
 * mode the constructor fills these fields with sample data. At runtime Init runs the base
 * initialisation, then configures the occupation selector and adds it as a child page, and loads
 * the five lists one after another, putting an "All" or "Please select" entry first in each list
 * that comes back non-empty. The overrides ValidateSearchCriteria and GetSearchCriteria check the
 * job number and repair a bad job age, then map the current selections onto a
 * VacancySearchCriteria, turning empty codes into absent filters and sorting industry and
 * occupation codes into occupation levels by their length.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models.Addresses;
using Location = Employment.Mobile.Base.Portable.Models.Addresses.Location;
using Employment.Mobile.Base.Portable.Models.CMS;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    /// <summary>
    /// Advanced job search: adds the work type, tenure, salary, job age, special vacancy,
    /// industry/occupation, job number and exclusion filters to the basic search.
    /// </summary>
    public class JobSearchAdvancedVM : JobSearchVM
    {
        /// <summary>
        /// Created inline, so SelectedIndustry and SelectedOccupation can read it before Init runs;
        /// Init later gives it its display settings and adds it as a child page.
        /// </summary>
        public OccupationSelectorVM OccupationSelector { get; set; } = new OccupationSelectorVM();

        /// <summary>
        /// Both codes are null until an industry or occupation has been picked in the selector.
        /// </summary>
        public string SelectedIndustry => OccupationSelector?.SelectedIndustry?.Code;

        /// <summary>
        /// This code is passed through as Occupation and is also the source for OccupationLevel2
        /// and OccupationLevel4 in GetSearchCriteria.
        /// </summary>
        public string SelectedOccupation => OccupationSelector?.SelectedOccupation?.Code;

        /// <summary>
        /// Free text from the form; an empty value means no job number filter (null), and any other
        /// value has to parse as a long to pass validation.
        /// </summary>
        private string _jobId;
        public string JobId
        {
            get => _jobId;
            set
            {
                SetProperty(ref _jobId, value);
            }
        }

        /// <summary>
        /// Passed straight into the criteria; Init sets it to true, which replaces any value set
        /// before, including the random design-mode one.
        /// </summary>
        private bool _excludeBusiness;
        public bool ExcludeBusiness
        {
            get => _excludeBusiness;
            set
            {
                SetProperty(ref _excludeBusiness, value);
            }
        }

        /// <summary>
        /// Like ExcludeBusiness, Init turns this on after the lists have loaded.
        /// </summary>
        private bool _excludeCommission;
        public bool ExcludeCommission
        {
            get => _excludeCommission;
            set
            {
                SetProperty(ref _excludeCommission, value);
            }
        }

        /// <summary>
        /// Stays false unless the user sets it, and is passed into the criteria unchanged.
        /// </summary>
        private bool _excludeExternal;
        public bool ExcludeExternal
        {
            get => _excludeExternal;
            set
            {
                SetProperty(ref _excludeExternal, value);
            }
        }

        /// <summary>
        /// Stays false unless the user sets it, and is passed into the criteria unchanged.
        /// </summary>
        private bool _excludeSimilar;
        public bool ExcludeSimilar
        {
            get => _excludeSimilar;
            set
            {
                SetProperty(ref _excludeSimilar, value);
            }
        }

        /// <summary>
        /// Sent as ExactWords, alongside the keywords that come from the base search.
        /// </summary>
        private bool _exactWords;
        public bool ExactWords
        {
            get => _exactWords;
            set
            {
                SetProperty(ref _exactWords, value);
            }
        }

        /// <summary>
        /// A null selection or one with an empty code, such as the "All work types" entry, leaves
        /// WorkType null in the criteria.
        /// </summary>
        private AdwCode _selectedWorkType;
        public AdwCode SelectedWorkType
        {
            get => _selectedWorkType;
            set
            {
                SetProperty(ref _selectedWorkType, value);
            }
        }

        private ObservableCollection<AdwCode> _workTypes;
        public ObservableCollection<AdwCode> WorkTypes
        {
            get => _workTypes;
            set
            {
                SetProperty(ref _workTypes, value);
            }
        }

        /// <summary>
        /// Handled like the work type: an empty or missing code sends no tenure filter.
        /// </summary>
        private AdwCode _selectedTenureType;
        public AdwCode SelectedTenureType
        {
            get => _selectedTenureType;
            set
            {
                SetProperty(ref _selectedTenureType, value);
            }
        }

        private ObservableCollection<AdwCode> _tenureTypes;
        public ObservableCollection<AdwCode> TenureTypes
        {
            get => _tenureTypes;
            set
            {
                SetProperty(ref _tenureTypes, value);
            }
        }

        /// <summary>
        /// Handled like the work type: an empty or missing code sends no salary filter.
        /// </summary>
        private AdwCode _selectedSalaryType;
        public AdwCode SelectedSalaryType
        {
            get => _selectedSalaryType;
            set
            {
                SetProperty(ref _selectedSalaryType, value);
            }
        }

        private ObservableCollection<AdwCode> _salaryTypes;
        public ObservableCollection<AdwCode> SalaryTypes
        {
            get => _salaryTypes;
            set
            {
                SetProperty(ref _salaryTypes, value);
            }
        }

        /// <summary>
        /// Read through Value rather than Code, and it sets either the generic SpecialVacancyType
        /// array or one of the Is*Job flags.
        /// </summary>
        private PublishedListItem _selectedSpecialVacancyType;
        public PublishedListItem SelectedSpecialVacancyType
        {
            get => _selectedSpecialVacancyType;
            set
            {
                SetProperty(ref _selectedSpecialVacancyType, value);
            }
        }

        private ObservableCollection<PublishedListItem> _specialVacancyTypes;
        public ObservableCollection<PublishedListItem> SpecialVacancyTypes
        {
            get => _specialVacancyTypes;
            set
            {
                SetProperty(ref _specialVacancyTypes, value);
            }
        }

        /// <summary>
        /// ValidateSearchCriteria falls back to the first entry here when the selected job age code
        /// is not an integer.
        /// </summary>
        private ObservableCollection<AdwCode> _jobAges;
        public ObservableCollection<AdwCode> JobAges
        {
            get => _jobAges;
            set
            {
                SetProperty(ref _jobAges, value);
            }
        }

        /// <summary>
        /// Its code must be an integer string; GetSearchCriteria converts it to JobAge and uses 0
        /// for an empty or non-integer code.
        /// </summary>
        private AdwCode _selectedJobAge;
        public AdwCode SelectedJobAge
        {
            get => _selectedJobAge;
            set
            {
                SetProperty(ref _selectedJobAge, value);
            }
        }

        /// <summary>
        /// Outside design mode the constructor sets nothing, so the lists stay null until Init
        /// fills them.
        /// </summary>
        public JobSearchAdvancedVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                // Sample keywords are either a few random words or empty, so the designer shows
                // both states.
                JobTitleOrKeywords = Utilities.RandomBool(0.5) ? Utilities.RandomWords(1, 5) : string.Empty;

                SelectedLocation = new Location() { DisplayLabel = Utilities.RandomWords(1, 6) };

                var tenures = new List<string>()
                                {
                                    "All tenures",
                                    "Contract position",
                                    "Permanant position",
                                    "Temporary position"
                                };

                // Sample codes are random numbers turned into strings, and the descriptions come
                // from the list above.
                TenureTypes = new ObservableCollection<AdwCode>(tenures.Select(a => new AdwCode() { Code = Utilities.RandomDouble(0, 1, 2).ToString(), Description = a }));
                SelectedTenureType = Utilities.RandomEntryFromList(TenureTypes);

                var salaryTypes = new List<string>()
                                {
                                    "$10,000 - $20,000",
                                    "$20,001 - $40,000",
                                    "Hourly rate",
                                    "Commision",
                                    "less than $10,000"
                                };

                SalaryTypes = new ObservableCollection<AdwCode>(salaryTypes.Select(a => new AdwCode() { Code = Utilities.RandomDouble(0, 1, 2).ToString(), Description = a }));
                // About half the time no salary is selected, which previews the empty state.
                SelectedSalaryType = Utilities.RandomBool(0.5) ? Utilities.RandomEntryFromList(SalaryTypes) : null;

                var industries = new List<string>()
                                    {
                                        "Select an industry",
                                        "Accounting",
                                        "Programming",
                                        "Floating",
                                        "Rotating",
                                        "Circling"
                                    };

                var occupations = new List<string>()
                                    {
                                        "Select specific occupation",
                                        "Signwriters",
                                        "Gophers",
                                        "Cats",
                                        "Syrup",
                                        "Weasels"
                                    };

                var workTypes = new List<string>()
                                {
                                    "All work types",
                                    "Casual position",
                                    "Full time position",
                                    "Part time position"
                                };

                // Work types are built the same way as the tenures.
                WorkTypes = new ObservableCollection<AdwCode>(workTypes.Select(a => new AdwCode() { Code = Utilities.RandomDouble(0, 1, 2).ToString(), Description = a }));
                SelectedWorkType = Utilities.RandomEntryFromList(WorkTypes);

                var jobAges = new List<string>()
                                {
                                    "All job ages",
                                    "Past 3 days",
                                    "Past week",
                                    "Past fortnight"
                                };

                JobAges = new ObservableCollection<AdwCode>(jobAges.Select(a => new AdwCode() { Code = Utilities.RandomDouble(0, 1, 2).ToString(), Description = a }));
                SelectedJobAge = Utilities.RandomEntryFromList(JobAges);

                var specialVacancyTypes = new List<string>()
                                {
                                    "Appenterships",
                                    "CDP Vacancy",
                                    "Fly in, Fly out",
                                    "Government jobs",
                                    "Harvest jobs",
                                    "Inland Rail"
                                };

                SpecialVacancyTypes = new ObservableCollection<PublishedListItem>(specialVacancyTypes.Select(a => new PublishedListItem() { Value = Utilities.RandomDouble(0, 1, 2).ToString(), Description = a }));
                // About half the time no special vacancy type is selected, as happens at runtime
                // before the user picks one.
                SelectedSpecialVacancyType = Utilities.RandomBool(0.5) ? Utilities.RandomEntryFromList(SpecialVacancyTypes) : null;

                ExactWords = Utilities.RandomBool(0.5);
                ExcludeBusiness = Utilities.RandomBool(0.5);
                ExcludeCommission = Utilities.RandomBool(0.5);
                ExcludeExternal = Utilities.RandomBool(0.5);
                ExcludeSimilar = Utilities.RandomBool(0.5);
                // The sample job number is either a string of ten digits or empty.
                JobId = Utilities.RandomBool(0.5) ? Utilities.GenerateNumbers(10) : string.Empty;
            }
        }

        /// <summary>
        /// Runs the base initialisation first, then loads the advanced filter data.
        /// </summary>
        public override async Task Init()
        {
            await base.Init();

            // Everything below runs inside the progress dialog, so the dialog stays up until every
            // list has loaded.
            await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
            {
                // Configures the selector's inner settings: autocomplete off, instructions hidden,
                // and a fixed label size, label colour and picker placeholders.
                OccupationSelector.OccupationSelector = new OccupationSelector()
                {
                    DisableAutoComplete = true,
                    DisplayInstructions = false,
                    LabelTextSize = 16,
                    LabelColor = "#191919",
                    IndustryPickerPlaceholderText = "Select an Industry",
                    OccupationPickerPlaceholderText = "Select an Occupation"
                };

                // The selector settings have to be assigned before the child page is added and
                // initialised.
                await AddAndInitVMPage(OccupationSelector, false);

                // The lists are requested one at a time, each await finishing before the next
                // request starts.
                var tenureTypes = await _adwService.GetAdwCodes("TNU", true, false);
                // When a list comes back null or empty, the existing list and selection are left
                // unchanged.
                if (tenureTypes != null && tenureTypes.Any())
                {
                    TenureTypes = new ObservableCollection<AdwCode>(tenureTypes);
                    // The "All" entry at index 0 has an empty code, and GetSearchCriteria turns an
                    // empty code into "no filter", so selecting it searches everything.
                    TenureTypes.Insert(0, new AdwCode() { Code = string.Empty, Description = "All tenures" });
                    // This picks the "All tenures" entry that was just inserted, so a fresh form
                    // applies no tenure filter.
                    SelectedTenureType = TenureTypes.FirstOrDefault();
                }

                var salaryTypes = await _adwService.GetAdwCodes("SAL", true, false);
                if (salaryTypes != null && salaryTypes.Any())
                {
                    SalaryTypes = new ObservableCollection<AdwCode>(salaryTypes);
                    // As with the tenures, the empty-code "All" entry becomes the default, so
                    // GetSearchCriteria sends Salary as null.
                    SalaryTypes.Insert(0, new AdwCode() { Code = string.Empty, Description = "All salary types" });
                    SelectedSalaryType = SalaryTypes.FirstOrDefault();
                }

                var jobAges = await _adwService.GetAdwCodes("SFD", true, false);
                if (jobAges != null && jobAges.Any())
                {
                    JobAges = new ObservableCollection<AdwCode>(jobAges);
                    // The empty code of "All job ages" turns into JobAge 0 in GetSearchCriteria.
                    JobAges.Insert(0, new AdwCode() { Code = string.Empty, Description = "All job ages" });
                    SelectedJobAge = JobAges.FirstOrDefault();
                }

                var workTypes = await _adwService.GetAdwCodes("TFP", true, false);
                if (workTypes != null && workTypes.Any())
                {
                    WorkTypes = new ObservableCollection<AdwCode>(workTypes);
                    // The default "All work types" entry sends WorkType as null.
                    WorkTypes.Insert(0, new AdwCode() { Code = string.Empty, Description = "All work types" });
                    SelectedWorkType = WorkTypes.FirstOrDefault();
                }

                // This list comes from the CMS service rather than the code service, and its items
                // hold their code in Value.
                var specialVacancyTypes = await _cmsService.GetPublishedList("SpecialVacancyTypeFilter");
                if (specialVacancyTypes != null && specialVacancyTypes.Any())
                {
                    SpecialVacancyTypes = new ObservableCollection<PublishedListItem>(specialVacancyTypes);
                    // Unlike the other lists, nothing is preselected here, so the special vacancy
                    // type stays null until the user picks one.
                    SpecialVacancyTypes.Insert(0, new PublishedListItem() { Value = string.Empty, Description = "Please select" });
                }

                // These exclusions are switched on by default whenever the form is loaded.
                ExcludeCommission = true;
                // Both flags are set after the lists load, inside the progress dialog task.
                ExcludeBusiness = true;
            });
        }

        /// <summary>
        /// Turns the filter selections into search criteria; empty codes become null so that the
        /// filter is left out.
        /// </summary>
        protected override VacancySearchCriteria GetSearchCriteria(string keywords, string location)
        {
            // JobId is converted without a guard, so ValidateSearchCriteria has to reject
            // non-numeric text before this runs. A job age that is missing or not an integer
            // becomes 0.
            VacancySearchCriteria searchCriteria = new VacancySearchCriteria
            {
                Keyword = keywords,
                Location = location,
                Tenure = string.IsNullOrEmpty(SelectedTenureType?.Code) ? null : SelectedTenureType.Code,
                Salary = string.IsNullOrEmpty(SelectedSalaryType?.Code) ? null : SelectedSalaryType.Code,
                WorkType = string.IsNullOrEmpty(SelectedWorkType?.Code) ? null : SelectedWorkType.Code,
                Industry = SelectedIndustry,
                Occupation = SelectedOccupation,
                ExactWords = ExactWords,
                ExcludeBusiness = ExcludeBusiness,
                ExcludeCommission = ExcludeCommission,
                ExcludeExternal = ExcludeExternal,
                ExcludeSimilar = ExcludeSimilar,
                JobId = !string.IsNullOrEmpty(JobId) ? Convert.ToInt64(JobId) : null as long?,
                JobAge = string.IsNullOrEmpty(SelectedJobAge?.Code) ? 0
                    : Utilities.IsInt(SelectedJobAge.Code) ? Convert.ToInt32(SelectedJobAge.Code) : 0,
                SpecialVacancyType = string.IsNullOrEmpty(SelectedSpecialVacancyType?.Value) ? null : new string[] { SelectedSpecialVacancyType.Value },
                IsApprenticeJob = SelectedSpecialVacancyType?.Value == "AP",
                IsCommissionJob = SelectedSpecialVacancyType?.Value == "CO",
                IsBusinessJob = SelectedSpecialVacancyType?.Value == "BO",
                IsGovernmentJob = SelectedSpecialVacancyType?.Value == "GO",
                IsHarvestJob = SelectedSpecialVacancyType?.Value == "HA",
                IsIndigenousJob = SelectedSpecialVacancyType?.Value == "IN",
                IsWorkExperienceJob = SelectedSpecialVacancyType?.Value == "WE"
            };

            // When the code matched one of the dedicated flags, the flag alone carries the filter
            // and the generic array is dropped.
            if (searchCriteria.IsApprenticeJob || searchCriteria.IsCommissionJob || searchCriteria.IsBusinessJob || searchCriteria.IsGovernmentJob
                || searchCriteria.IsHarvestJob || searchCriteria.IsIndigenousJob || searchCriteria.IsWorkExperienceJob)
            {
                // For example, a Value of "HA" sets IsHarvestJob and clears the array, while a
                // Value that matches no flag stays as a one-item array with every flag false; the
                // "Please select" entry with an empty Value leaves both unset.
                searchCriteria.SpecialVacancyType = null;
            }
            
            // A three-character industry code that starts with '1' is sent as the level 1
            // occupation; TryParse leaves 0 when the code is not numeric.
            if(!string.IsNullOrEmpty(SelectedIndustry) && SelectedIndustry.Length == 3 && SelectedIndustry[0] == '1')
            {
                // For example, an industry code of "150" gives OccupationLevel1 = 150, and
                // Industry still carries the raw code.
                byte.TryParse(SelectedIndustry, out byte industry);
                searchCriteria.OccupationLevel1 = industry;
            }

            // A three-character occupation code that does not start with '1' is treated as level
            // 2.
            if (!string.IsNullOrEmpty(SelectedOccupation) && SelectedOccupation.Length == 3 && SelectedOccupation[0] != '1')
            {
                // For example, "261" gives OccupationLevel2 = 261; a three-character occupation
                // code that starts with '1' sets no level at all.
                short.TryParse(SelectedOccupation, out short level2);
                searchCriteria.OccupationLevel2 = level2;
            }

            // Occupation codes of four or six characters both go to level 4; for example, "2613"
            // is sent as 2613.
            if (!string.IsNullOrEmpty(SelectedOccupation) && (SelectedOccupation.Length == 4 || SelectedOccupation.Length == 6))
            {
                // A six-character code such as "261311" gives 261311; codes of five characters, or
                // more than six, set no level.
                int.TryParse(SelectedOccupation, out int occupation);
                searchCriteria.OccupationLevel4 = occupation;
            }

            // The three level checks are independent, so a three-character industry code together
            // with a four-character occupation code sets both level 1 and level 4.
            return searchCriteria;
        }

        /// <summary>
        /// Returns true only when the base checks pass and JobId is empty or a valid long.
        /// </summary>
        protected override bool ValidateSearchCriteria()
        {
            // Starts false, so a failing base check returns false without running the checks
            // below.
            bool valid = false;

            // The job-age repair below runs even when the job number check after it fails.
            if (base.ValidateSearchCriteria())
            {
                // A job age that cannot be parsed is logged and reset to the first entry, and does
                // not fail validation.
                if (!string.IsNullOrEmpty(SelectedJobAge?.Code)
                    && !Utilities.IsInt(SelectedJobAge.Code))
                {
                    // The message includes the raw code that could not be parsed, so the bad list
                    // entry can be found in the log.
                    var msg = $"{nameof(JobSearchAdvancedVM)}.{nameof(ValidateSearchCriteria)}: JobAge could not be parsed from ADWCode" +
                        $" to int please check the value:{SelectedJobAge.Code}";

                    // The message is logged with a new, unthrown exception, and the search goes
                    // on.
                    Log.Error(new Exception(msg), msg);
                    // JobAges must not be null here, since FirstOrDefault would throw.
                    SelectedJobAge = JobAges.FirstOrDefault();
                }
                // A non-numeric job number shows an alert and fails validation, which keeps
                // Convert.ToInt64 in GetSearchCriteria from throwing.
                if(!string.IsNullOrEmpty(JobId) && !Utilities.IsLong(JobId))
                {
                    // An alert is all the user sees, and JobId is left as it is, so the user has
                    // to fix or clear it.
                    _messageService.DisplayAlertMessageDialog("Error", "Job Id must only contain numbers or please clear the field", false);
                }
                else
                {
                    // Reached when JobId is empty or parses as a long; a job age that was reset
                    // above still counts as valid.
                    valid = true;
                }
            }

            // True only when the base checks pass and the job number check passes.
            return valid;
        }
    }
}
