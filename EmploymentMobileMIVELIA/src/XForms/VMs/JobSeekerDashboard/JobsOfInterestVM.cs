/*
 * Backs one job-of-interest card on the dashboard, built around a single VacancySearchModel.
 * Tapping the card opens the vacancy. Dismissing it records a seven-day dismissal with the
 * dismissal service and then broadcasts this card so listeners can react. Init builds the job type
 * line from lookups of the work type and tenure codes.
 */
namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Employment.Mobile.MIVELIA.Portable.Models;
    using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
    using Employment.Mobile.MIVELIA.Portable.Services.Interface;
    using Employment.Mobile.MIVELIA.XForms.VMs.Common;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.SystemPortable.Helpers;
    using Serilog;
    using Xamarin.Forms;

    public class JobsOfInterestVM : DashboardBaseVM
    {
        private IDismissalService _dismissalService => ServiceFactory.Resolve<IDismissalService>();

        private string _jobType;

        public VacancySearchModel VacancySearchModel { get; set; }

        /// <summary>
        /// Reads 0 when no vacancy model is set.
        /// </summary>
        public long ID => this.VacancySearchModel?.VacancyId ?? 0;

        public string JobTitle => this.VacancySearchModel?.VacancyTitle;

        /// <summary>
        /// When no model is set this reads ", ", because each null part concatenates as an empty
        /// string.
        /// </summary>
        public string Location => this.VacancySearchModel?.StateCode + ", " + this.VacancySearchModel?.VacancySuburb;

        public Command PerformJobOfInterestTapped => new Command(() => this.ViewDetails());

        public Command PerformJobOfInterestDismissed => new Command(async () => await this.RemoveJobOfInterest());

        public string JobType
        {
            get { return this._jobType; }
            set { this.SetProperty(ref this._jobType, value, nameof(this.JobType)); }
        }

        public JobsOfInterestVM(VacancySearchModel job)
        {
            this.VacancySearchModel = job;
        }

        public JobsOfInterestVM() : base()
        {
        }

        public void ViewDetails()
        {
            if (_busyRefreshing)
            {
                return;
            }

            Log.Verbose($"JobsOfIntrestVM.{nameof(ViewDetails)}: Opening job: {this.JobTitle}");

            this._trackService.TrackEvent("Open job of interest", new Dictionary<string, string>
            {
                { "screen", "JobsOfInterest" }
            });

            // The vacancy model itself is handed to the navigator, which decides which screen to
            // open for it.
            this._navigateToScreen.OpenScreen(this.VacancySearchModel);
        }

        public async Task RemoveJobOfInterest()
        {
            if (_busyRefreshing)
            {
                return;
            }

            Log.Verbose($"{nameof(JobsOfInterestVM)}.{nameof(RemoveJobOfInterest)}: Removing job : {this.JobTitle}");

            this._trackService.TrackEvent("Job Of Interest Dismissed", new Dictionary<string, string>
            {
                { "screen", "JobsOfInterest" }
            });

            // The dismissal uses the model's Id and expires seven days after the current time
            // taken from DateTimeHelper.
            await this._dismissalService.CreateDismissal(new Dismissal
            {
                DismissalType = "JobOfInterest",
                ResourceId = this.VacancySearchModel.Id,
                DismissedUntil = DateTimeHelper.CurrentDateTime.Add(TimeSpan.FromDays(7)),
            });

            // The card sends itself as the sender, so a subscriber can tell which card was
            // dismissed.
            MessagingCenter.Send(this, "JobsOfInterest.OnDismissed");
        }

        /// <summary>
        /// VacancySearchModel must already be set, because its properties are read without a null
        /// check.
        /// </summary>
        public async override Task Init()
        {
            string workTypeDescription = string.Empty;
            string tenureDescription = string.Empty;

            if (!string.IsNullOrEmpty(this.VacancySearchModel.WorkType))
            {
                // Every occurrence of " position" is stripped from the looked-up description so
                // the short form fits on the card.
                workTypeDescription = await this._adwService.GetAdwDescription("TFP", this.VacancySearchModel.WorkType.Trim(), false);
                workTypeDescription = workTypeDescription.Replace(" position", string.Empty);
            }

            if (!string.IsNullOrEmpty(this.VacancySearchModel.Tenure))
            {
                tenureDescription = await this._adwService.GetAdwDescription("TNU", this.VacancySearchModel.Tenure.Trim(), false);
                tenureDescription = tenureDescription.Replace(" position", string.Empty);
            }

            // The two parts are always joined with " | ", so a vacancy with neither code set shows
            // only " | ".
            this.JobType = workTypeDescription + " | " + tenureDescription;
        }
    }
}
