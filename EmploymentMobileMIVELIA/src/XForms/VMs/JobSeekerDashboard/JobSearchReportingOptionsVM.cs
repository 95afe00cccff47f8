/*
 * Holds the reporting period and evidence options shown for the job seeker's job search effort,
 * and routes the add-job and upload-evidence actions to the job search effort screen.
 * SetReportingOptions fills the displayed period, the current-period flag and the upload
 * permission from an effort record. Both actions navigate to the same screen and then use a
 * one-time MessagingCenter subscription to ask it, once it reports that it has loaded, to open the
 * matching sub-view.
 */
namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    using System;
    using Employment.Mobile.MIVELIA.Portable;
    using Employment.Mobile.MIVELIA.Portable.Models;
    using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
    using Employment.Mobile.MIVELIA.Portable.Services.Interface;
    using Employment.Mobile.MIVELIA.XForms.VMs.Common;
    using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.Helpers;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.SystemPortable;
    using Serilog;
    using Xamarin.Forms;

    public class JobSearchReportingOptionsVM : JobEffortOptionsVM
    {
        #region Constructor

        public JobSearchReportingOptionsVM() : base()
        {
            // In the designer, random dates, a random count from 1 to 49 and a coin-flip upload
            // flag fill the bindings so the layout can be previewed without real data.
            if (DesignMode.IsDesignModeEnabled)
            {
                EffortPeriod = $"{Utilities.RandomDateTime().ToString("dd MMM yyyy")} to {Utilities.RandomDateTime().ToString("dd MMM yyyy")}";
                ExamplePointsToComplete = $"e.g. <strong>{Constants.Random.Next(1, 50)}</strong> job applications";
                CanUploadEvidence = Utilities.RandomBool(0.5);
            }
        }

        #endregion

        #region "Fields"
        private string _effortPeriod;
        private string _examplePointsToComplete;
        #endregion

        #region "Properties"

        public string EffortPeriod
        {
            get { return this._effortPeriod; }
            set { this.SetProperty(ref this._effortPeriod, value, nameof(EffortPeriod)); }
        }

        public string ExamplePointsToComplete
        {
            get { return this._examplePointsToComplete; }
            set { this.SetProperty(ref this._examplePointsToComplete, value, nameof(ExamplePointsToComplete)); }
        }

        #endregion

        #region "Methods"

        public void SetReportingOptions(JobseekerEffort jobseekerEffort, ReEngagement reEngagement)
        {
            // A null effort leaves the period, the current-period flag and the upload permission
            // at their previous values.
            if (jobseekerEffort != null)
            {
                // Both dates are formatted as a two-digit day, abbreviated month name and
                // four-digit year, joined by " to ".
                this.EffortPeriod = jobseekerEffort.StartDate.ToString("dd MMM yyyy") + " to " + jobseekerEffort.EndDate.ToString("dd MMM yyyy");
                this.IsCurrentApplicationPeriod = jobseekerEffort.IsCurrentApplicationPeriod;
                // Evidence upload is allowed only for the Private profile type.
                this.CanUploadEvidence = MiveliaAuthenticationController.JobSeekerProfile == Portable.Models.JobSeekerProfileType.Private;
            }
        }

        protected override void AddAManualJob()
        {
            // Ignored while a refresh is running, so no subscription is left waiting for a screen
            // that never opens.
            if (_busyRefreshing)
            {
                return;
            }

            // The subscription is made before navigating so the handler is in place when the
            // opened screen sends its loaded message. The handler then asks that screen to open
            // the external job application form and unsubscribes itself, so later loads of the
            // screen do not reopen the form.
            MessagingCenter.Subscribe<PageVM>(this, "JobSearchEffort.Loaded", _ =>
            {
                Log.Verbose($"{nameof(PageVM)}.OpenJobSearchEffort_ExternalJob: JobSearchEffort.Loaded event.");
                MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.OpenExternalJobApplication");
                MessagingCenter.Unsubscribe<PageVM>(this, "JobSearchEffort.Loaded");
            });

            this._navigateToScreen.StartView(new LinkItem($"{Constants.TrackingOnly}My Job Search Effort", "JobSearchEffort"));
        }

        protected override void UploadEvidence()
        {
            if (_busyRefreshing)
            {
                return;
            }

            // Uses the same one-shot pattern as AddAManualJob, but the request sent after loading
            // opens evidence upload instead of the external job form.
            MessagingCenter.Subscribe<PageVM>(this, "JobSearchEffort.Loaded", _ =>
            {
                Log.Verbose($"{nameof(PageVM)}.OpenJobSearchEffort_UploadEvidence: JobSearchEffort.Loaded event.");
                MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.OpenUploadEvidence");
                MessagingCenter.Unsubscribe<PageVM>(this, "JobSearchEffort.Loaded");
            });

            this._navigateToScreen.StartView(new LinkItem($"{Constants.TrackingOnly}My Job Search Effort", "JobSearchEffort"));
        }
        #endregion
    }
}
