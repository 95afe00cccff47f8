/*
 * Creates and seeds local database tables when the stored app version differs from the current
 * one, or when a rebuild is asked for. Building a SeedDB runs that check at once. When it fires,
 * tables are created first, then share-link settings, menu items and frequent buttons are written,
 * and the version is stored last. The DAL and service members are properties that call
 * ServiceFactory.Resolve on each access. Menu rows are replaced outright, while frequent buttons
 * keep any higher click count from stored rows. CheckDBsHaveData tells whether three of the seeded
 * stores hold rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Employment.Mobile.MIVELIA.Portable.LocalDB;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.MIVELIA.Portable.Models.OIDC;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable.Models;
using Serilog;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class SeedDB
    {
        /// <summary>
        /// Expression-bodied, so each use resolves the service again instead of keeping one
        /// instance.
        /// </summary>
        IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();
        IStoreReviewService _storeReviewService => ServiceFactory.Resolve<IStoreReviewService>();
        FrequentButtonsDAL _frequentButtonsDAL => ServiceFactory.Resolve<FrequentButtonsDAL>();
        MenuDAL _menuDAL => ServiceFactory.Resolve<MenuDAL>();
        KeyValueDAL _keyValueDAL => ServiceFactory.Resolve<KeyValueDAL>();

        /// <summary>
        /// Calls InitiliseDBs with recreateDBs false, so seeding runs at construction only when the
        /// stored version differs from the current one.
        /// </summary>
        public SeedDB()
        {
            InitiliseDBs();
        }

        /// <summary>
        /// Pass true to force all seeding steps even when the versions match.
        /// </summary>
        public void InitiliseDBs(bool recreateDBs = false)
        {
            // With recreateDBs false and both versions equal, nothing runs; any difference in the
            // stored value, including an unset one, triggers the full sequence.
            if (recreateDBs || Settings.InstalledAppVersion != AppMetaData.Current.ApplicationVersionForHydra)
            {
                Log.Verbose($"SeedDB.InitiliseDBs: Db's need to be created and initilised " +
                    $"recreateDBs:{recreateDBs}, InstalledAppVer:{Settings.InstalledAppVersion}, HydraAppVer:{AppMetaData.Current.ApplicationVersionForHydra}");
                // Tables are created before any step writes rows into them.
                CreateTables();
                AddDefaultAppSettings();
                AddMenuItems();
                AddFrequentButtons();
                // Stored only after every step returns, so if a step throws, the versions still
                // differ and the next call seeds again.
                Settings.InstalledAppVersion = AppMetaData.Current.ApplicationVersionForHydra;
            }
        }

        /// <summary>
        /// Each DAL is asked to create the table for its own model type; the key-value and
        /// frequent-button DALs come through the resolving properties.
        /// </summary>
        private void CreateTables()
        {
            Log.Verbose("SeedDB.CreateTables: Creating any tables that don't exist");
            ServiceFactory.Resolve<ActivitySearchCriteriaDAL>().CreateTable<ActivitySearchCriteria>();
            ServiceFactory.Resolve<JobSearchCriteriaDAL>().CreateTable<JobSearchCriteria>();
            ServiceFactory.Resolve<FavouriteDAL>().CreateTable<FavouriteItem>();
            ServiceFactory.Resolve<MenuDAL>().CreateTable<LinkItem>();
            ServiceFactory.Resolve<AppointmentDAL>().CreateTable<Appointment>();
            ServiceFactory.Resolve<DownloadFileDAL>().CreateTable<DownloadFile>();
            ServiceFactory.Resolve<ContactMyProviderDAL>().CreateTable<ContactMyProvider>();
            ServiceFactory.Resolve<EppDAL>().CreateTable<Epp>();
            _keyValueDAL.CreateTable<KeyValue>();
            _frequentButtonsDAL.CreateTable<FrequentButton>();
            ServiceFactory.Resolve<OIDCDAL>().CreateTable<EncryptedToken>();
        }

        private void AddDefaultAppSettings()
        {
            Log.Verbose("SeedDB.AddDefaultAppSettings: Setting default KeyValue Db settings");
            _appSettingsService.Set("ShareJobDetails", $"https://{AppMetaData.Current.JobActiveUrl}/Job/View/Details/{{0}}");
            _appSettingsService.Set("ShareProviderDetails", $"https://{AppMetaData.Current.JobActiveUrl}/ServiceProviders/Provider?siteCode={{0}}&providerType={{1}}&specialtyType={{2}}");
        }

        /// <summary>
        /// Rebuilds the whole menu table from the list below on every seeding run.
        /// </summary>
        private void AddMenuItems()
        {
            Log.Verbose("SeedDB.AddMenuItems: Setting default Menu items");
            // Items fall into three groups by MenuType (None, MobileNonAuthenticatedUser,
            // MobileAuthenticatedUser), each with its own links, headers and support entries.
            // Header rows have ItemType Header and an empty action. The URLs holding
            // {{AppMetaData.Current.JobActiveUrl}} are plain strings, not interpolated, so that
            // text is stored as written. The Rate this App URL is fetched from the store review
            // service while this list is built.
            var menuItems = new[]
            {
                new LinkItem("Harvest Trail Services", "https://{{AppMetaData.Current.JobActiveUrl}}/harvest", MenuType.None, false),
                new LinkItem("ABOUT THIS APP", string.Empty, MenuType.None, false) { ItemType = ListItemType.Header },
                new LinkItem("About jobactive Job Seeker", "WebView", string.Empty, MenuType.None, "aboutus.html"),
                new LinkItem("Privacy and conditions", "https://{{AppMetaData.Current.JobActiveUrl}}/privacy-and-conditions", MenuType.None, false),
                new LinkItem("Contact Us", "WebView", string.Empty, MenuType.None, "contactus.html"),
                new LinkItem("USEFUL LINKS", string.Empty, MenuType.None, false) { ItemType = ListItemType.Header },
                new LinkItem("Visit jobactive.gov.au", "https://{{AppMetaData.Current.JobActiveUrl}}/", MenuType.None, false),
                new LinkItem("Visit joboutlook.gov.au", "http://joboutlook.gov.au/", MenuType.None, false),
                new LinkItem("Visit dese.gov.au", "http://dese.gov.au/", MenuType.None, false),
                new LinkItem("SUPPORT", string.Empty, MenuType.None, false) { ItemType = ListItemType.Header },
                new LinkItem("Rate this App", _storeReviewService.GetAppReviewPageUrl(), MenuType.None, false),
                new LinkItem("System Information", "SystemInformation", MenuType.None, false),
                new LinkItem("Settings", "Settings", "fa-cog", MenuType.None, "", "", true),
                #region Authenticated Menu Items

                new LinkItem("Dashboard", "JobSeekerDashboard", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Job Search", "JobsAdvancedSearch", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Tasks To Do", "ToDoList", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Participation History", "ParticipationHistory", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Internships", "InternshipSearch", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Job Plan", "EppList", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("My Provider", "MyProviderDetails", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Transfer Provider", "ProviderTransferSummary", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("JobAccess", "https://jobaccess.gov.au", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Profile", "CareerProfile", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Resumes and Cover Letters", "ResumeAndCoverLetterList", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("My Job Search Effort", "JobSearchEffort", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Inbox", "InboxMessages", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Activities", "ActivitySearch", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Did You Know?", "NudgesList", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Interview Practice", "InterviewPractice", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Important Notices", "JobseekerMessageList", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Harvest Trail Services", "https://{{AppMetaData.Current.JobActiveUrl}}/harvest", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("SUPPORT", string.Empty, MenuType.MobileNonAuthenticatedUser, false) { ItemType = ListItemType.Header },
                new LinkItem("Rate this App", _storeReviewService.GetAppReviewPageUrl(), MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("System Information", "SystemInformation", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Settings", "Settings", "fa-cog", MenuType.MobileNonAuthenticatedUser, "", "", true),

                #endregion

                new LinkItem("ABOUT THIS APP", string.Empty, MenuType.MobileNonAuthenticatedUser, false) { ItemType = ListItemType.Header },
                new LinkItem("About jobactive Job Seeker", "WebView", string.Empty, MenuType.MobileNonAuthenticatedUser, "aboutus.html"),
                new LinkItem("Privacy and conditions", "https://{{AppMetaData.Current.JobActiveUrl}}/privacy-and-conditions", MenuType.MobileNonAuthenticatedUser, false),
                new LinkItem("Contact Us", "WebView", string.Empty, MenuType.MobileNonAuthenticatedUser, "contactus.html"),

                new LinkItem("Dashboard", "JobSeekerDashboard", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Job Search", "JobsAdvancedSearch", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Profile", "CareerProfile", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Resumes and Cover Letters", "ResumeAndCoverLetterList", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("My Job Search Effort", "JobSearchEffort", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Inbox", "InboxMessages", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Did you know?", "NudgesList", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Interview Practice", "InterviewPractice", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Important Notices", "JobseekerMessageList", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Harvest Trail Services", "https://{{AppMetaData.Current.JobActiveUrl}}/harvest", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("SUPPORT", string.Empty, MenuType.MobileAuthenticatedUser, false) { ItemType = ListItemType.Header },
                new LinkItem("Rate this App", _storeReviewService.GetAppReviewPageUrl(), MenuType.MobileAuthenticatedUser, false),
                new LinkItem("System Information", "SystemInformation", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Settings", "Settings", "fa-cog", MenuType.MobileAuthenticatedUser, "", "", true),
                new LinkItem("ABOUT THIS APP", string.Empty, MenuType.MobileAuthenticatedUser, false) { ItemType = ListItemType.Header },
                new LinkItem("About jobactive Job Seeker", "WebView", string.Empty, MenuType.MobileAuthenticatedUser, "aboutus.html"),
                new LinkItem("Privacy and conditions", "https://{{AppMetaData.Current.JobActiveUrl}}/privacy-and-conditions", MenuType.MobileAuthenticatedUser, false),
                new LinkItem("Contact Us", "WebView", string.Empty, MenuType.MobileAuthenticatedUser, "contactus.html")
            };
            // Clearing first means items dropped from the list do not linger after an upgrade.
            _menuDAL.DeleteAll<LinkItem>();
            // Items are saved one at a time, in array order.
            foreach (var item in menuItems)
            {
                _menuDAL.Save(item);
            }
        }

        /// <summary>
        /// Seeds the frequent-use buttons, carrying over click counts that are higher than the
        /// defaults.
        /// </summary>
        private void AddFrequentButtons()
        {
            Log.Verbose("SeedDB.AddFrequentButtons: Adding default Frequent use buttons");
            // The defaults carry falling Clicks values from 500 down to 1. JobSeekerType uses the
            // List values of MenuType, not the Mobile values the menu uses. A \n in a Name splits
            // its label over two lines.
            var defaultBottomNavMenuItems = new List<FrequentButton>
            {
                new FrequentButton
				{
					// Starting count only; the merge below keeps a stored count for the same name
					// when it is larger.
					Clicks = 500,
					Name = "JobAccess",
					Action="https://jobaccess.gov.au",
					Color = "#006399",
					IconCode = "\uf29a",
					JobSeekerType = MenuType.ListNonAuthenticatedUser
				},
                new FrequentButton
				{
					Clicks = 250,
					Name = "Transfer\nProvider",
					Action="ProviderTransferSummary",
					Color = "#006399",
					IconCode = "\uf0ec",
					JobSeekerType = MenuType.ListNonAuthenticatedUser
				},
                new FrequentButton
                {
                    Clicks = 200,
                    Name = "Participation\nHistory",
                    Action="ParticipationHistory",
                    Color = "#006399",
                    IconCode = "\uf1da",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 61,
                    Name = "Job\nSearch",
                    Action="JobsAdvancedSearch",
                    Color = "#006399",
                    IconCode = "\uf002",
                    JobSeekerType = MenuType.ListAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 56,
                    Name = "Job Plan",
                    Action="EppList",
                    Color = "#006399",
                    IconCode = "\uf0f6",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 51,
                    Name = "Appoint-\nments",
                    Action="ListAppointment",
                    Color = "#006399",
                    IconCode = "\uf03a",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 46,
                    Name = "Find a\nProvider",
                    Action="ProviderSearch",
                    Color = "#006399",
                    IconCode = "\uf095",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 41,
                    Name = "My\nProvider",
                    Action="MyProviderDetails",
                    Color = "#006399",
                    IconCode = "\uf0c0",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 36,
                    Name = "Internships",
                    Action="InternshipSearch",
                    Color = "#006399",
                    IconCode = "\uf002",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 31,
                    Name = "Activities",
                    Action="ActivitySearch",
                    Color = "#006399",
                    IconCode = "\uf1b3",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 26,
                    Name = "Did You\nKnow?",
                    Action="NudgesList",
                    Color = "#006399",
                    IconCode = "\uf129",
                    JobSeekerType = MenuType.ListAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 21,
                    Name = "Interview\nPractice",
                    Action="InterviewPractice",
                    Color = "#006399",
                    IconCode = "\uf167",
                    JobSeekerType = MenuType.ListAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 16,
                    Name = "Tips and\nAdvice",
                    Action="TipsAndAdviceList",
                    Color = "#006399",
                    IconCode = "\uf08e",
                    JobSeekerType = MenuType.ListNonAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 11,
                    Name = "News\nList",
                    Action="NewsList",
                    Color = "#006399",
                    IconCode = "\uf1ea",
                    JobSeekerType = MenuType.ListAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 6,
                    Name = "Harvest\nTrail",
                    Action="https://{{AppMetaData.Current.JobActiveUrl}}/harvest",
                    Color = "#006399",
                    IconCode = "\uf1bb",
                    JobSeekerType = MenuType.ListAuthenticatedUser
                },
                new FrequentButton
                {
                    Clicks = 1,
                    Name = "Settings",
                    Action="Settings",
                    Color = "#006399",
                    IconCode = "\uf013",
                    JobSeekerType = MenuType.ListAuthenticatedUser
                }
            };

            //Backed-up clicks and current clicks taken into account
            var existingButtons = _frequentButtonsDAL.GetAll<FrequentButton>();
            // The stored rows are read before DeleteAll below, as the merge needs them; when the
            // table is empty or null, the defaults are saved unchanged.
            if (existingButtons != null && existingButtons.Any())
            {
                foreach (var favourite in defaultBottomNavMenuItems)
                {
                    // Buttons are matched by Name alone, and when two stored rows share a name,
                    // only the first is used.
                    var favToBeUpdated = existingButtons.FirstOrDefault(a => a.Name.IsEqual(favourite.Name, true));
                    if (favToBeUpdated != null)
                    {
                        Log.Verbose($"SeedDB.AddFrequentButtons: Restoring backed up record {favourite.Name} has {favToBeUpdated.Clicks} instead of {favourite.Clicks}");
                        // Keeps the larger count: a stored Job Search with 80 clicks stays at 80,
                        // while one with 20 goes back to the default 61.
                        favourite.Clicks = favToBeUpdated.Clicks > favourite.Clicks ? favToBeUpdated.Clicks : favourite.Clicks;
                    }
                }
            }

            // Stored buttons whose names are not among the defaults are dropped here along with
            // the rest.
            _frequentButtonsDAL.DeleteAll<FrequentButton>();
            _frequentButtonsDAL.SaveAll(defaultBottomNavMenuItems);
        }

        /// <summary>
        /// Checks the key-value, menu and frequent-button stores only; the other tables made in
        /// CreateTables are not looked at.
        /// </summary>
        public bool CheckDBsHaveData()
        {
            Log.Verbose("SeedDB.CheckDBsHaveData: Checking if Db's have requried data");
            // The && chain stops at the first store with no records and returns false.
            var result = _keyValueDAL.HasRecords<KeyValue>() &&
            _menuDAL.HasRecords<LinkItem>() &&
            _frequentButtonsDAL.HasRecords<FrequentButton>();
            return result;
        }
    }
}
