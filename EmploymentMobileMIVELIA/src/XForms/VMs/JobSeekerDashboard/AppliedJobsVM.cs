/*
 * Backs a dashboard tile that shows how many jobs the job seeker applied for in the last month.
 * Tapping the tile records a tracking event and opens the job search effort screen. Changing
 * NumberOfJobs also refreshes the caption bound beside the count.
 */
namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Employment.Mobile.MIVELIA.Portable.Models;
    using Employment.Mobile.MIVELIA.XForms.VMs.Common;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.SystemPortable;
    using Serilog;
    using Xamarin.Forms;

    public class AppliedJobsVM : DashboardBaseVM
    {
        private int _numberOfJobs;

        public ICommand TileTapped => new Command(() => this.NavigateToJobSearchEffort());

        public int NumberOfJobs
        {
            get { return this._numberOfJobs; }
            set
            {
                // NumberOfJobsText is computed from the count, so its change is raised here as
                // well, and only when SetProperty reports that the count actually changed.
                if (this.SetProperty(ref this._numberOfJobs, value, nameof(this.NumberOfJobs)))
                {
                    OnPropertyChanged(nameof(this.NumberOfJobsText));
                }
            }
        }

        /// <summary>
        /// Only a count of exactly 1 takes the singular wording; 0, 2 or any other value uses the
        /// plural "jobs applied for" text.
        /// </summary>
        public string NumberOfJobsText => this.NumberOfJobs != 1 ? "jobs applied for in the last month" : "job applied for in the last month";

        public void NavigateToJobSearchEffort()
        {
            // Taps are ignored while a refresh is running, so no event is tracked and no screen is
            // opened.
            if (_busyRefreshing)
            {
                return;
            }

            Log.Verbose($"JobSearchEffortVM.{nameof(NavigateToJobSearchEffort)}");

            this._trackService.TrackEvent($"Open_JobSearchEffort", new Dictionary<string, string>
                {
                    { "screen", $"{nameof(AppliedJobsVM)}" }
                });

            this._navigateToScreen.StartView(new LinkItem($"{Constants.TrackingOnly}Job Search Effort", "JobSearchEffort"));
        }
    }
}
