/*
 * Shows a job seeker's points-reporting progress on a dashboard card, bound to the view through
 * change-notifying properties. SetPBASJobSearchEffort copies either the regular effort figures or
 * the re-engagement figures into those properties. Each effort setter that changes a value raises
 * notifications for the text that depends on it and sets a shared changed flag.
 * SetPBASJobSearchEffort then uses that flag to decide whether to redraw three view-supplied
 * progress bars. Commands let the user open the full effort screen, read a banked-points tip, or
 * load a points breakdown into a popup web page.
 */
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Models;
using Rg.Plugins.Popup.Services;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    public class PBASJobSearchEffortVM : DashboardBaseVM
    {
        #region services

        /// <summary>
        /// Both services are resolved from the factory on every access rather than being cached in
        /// a field.
        /// </summary>
        private IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();
        private IPointsService _pointsService => ServiceFactory.Resolve<IPointsService>();

        #endregion

        #region model object bindings

        /// <summary>
        /// Backing fields for the bound properties below, written through SetProperty so the view
        /// is notified only on change.
        /// </summary>
        private string _effortPeriod;
        private int _daysLeft;
        private int _effortSubmitted;
        private int _effortRemaining;
        private int _effortTotal;
        private bool _previousPeriodOpen;
        private int _bankedPoints;
        private int _bankedPointsTotal;
        private int _reEngagementPoints;
        private int _reEngagementPointsTotal;
        private bool _isPastPeriod;
        private string _noLongerRequiredText;
        private ReEngagement _reEngagement;
        #endregion

        /// <summary>
        /// The view must assign all three bars before SetPBASJobSearchEffort runs with changed
        /// data, because that method uses them directly.
        /// </summary>
        public ProgressBar PointsEffortProgressBar { get; set; }
        public ProgressBar BankedPointsProgressBar { get; set; }
        public ProgressBar ReEngagementPointsProgressBar { get; set; }
        public bool CanNavigateToJobSearchEffort { get; set; } = true;
        public JobseekerEffort JobseekerEffort { get; set; }

        #region commands

        /// <summary>
        /// Each read of a command property builds a new Command instance.
        /// </summary>
        public ICommand Touch_NavigateCommand => new Command(NavigateToJobSearchEffort);

        public ICommand Touch_BankedPointsInfo => new Command(BankedPointsInfo);

        public ICommand Touch_PointsBreakdown => new Command(async () => await DisplayPointsBreakdown());
        #endregion

        #region model object bindings functions
        public string HowYourPointsAreCalculated => $"<a href='https://{AppMetaData.Current?.JobActiveUrl}/CalculatingPoints'>How your points are calculated</a>";

        public string AboutEarningPoints => $"<a href='https://{AppMetaData.Current?.JobActiveUrl}/points-information'>Learn more about points reporting</a>";

        public string MaxBankedPointsText => $"{BankedPointsTotal} points maximum";

        public bool HasBankedPoints => BankedPoints > 0;

        /// <summary>
        /// Always false for a past period, and false when ReEngagement is null.
        /// </summary>
        public bool HasReEngagement => IsPastPeriod ? false : (ReEngagement?.HasCurrentReengagementRequirement ?? false);

        public bool HasReEngagementPoints => ReEngagementPoints > 0;

        #region points remaining

        public bool NoPointsRequirement => !string.IsNullOrEmpty(NoLongerRequiredText);

        /// <summary>
        /// Clamped at zero, so over-reporting never shows a negative number: a total of 30 with 35
        /// points gives 0, not -5.
        /// </summary>
        public int ReEngagementPointsRemaining => Math.Max(ReEngagementPointsTotal - ReEngagementPoints, 0);

        /// <summary>
        /// The "keep getting" wording needs a ReEngagement whose SuspensionConfirmed equals false;
        /// a null ReEngagement falls to the "get back" wording.
        /// </summary>
        public string SuspensionConfirmedText => ReEngagement?.SuspensionConfirmed == false
            ? " to keep getting your payment." : " to get your payment back.";

        #endregion

        /// <summary>
        /// Builds HTML-marked text for the card, and the setters of every input it reads notify it.
        /// </summary>
        public string PointsTextRemaining
        {
            get
            {
                var result = string.Empty;
                // A past period gets an empty string, so no countdown is shown.
                if (!IsPastPeriod)
                {
                    // An open previous period takes precedence over the day count and the banking
                    // cases.
                    if (PreviousPeriodOpen)
                    {
                        result = $"You have <strong>until next business day</strong> to report <strong>{EffortRemaining}</strong> points.";
                    }
                    else
                    {
                        // The suffix is chosen in order: points still owed, then room left in the
                        // bank, then neither. For example, DaysLeft 5, EffortRemaining 0 and
                        // BankedPoints 10 of 25 give "You have 5 days left to bank points."
                        result = $"You have <strong>{DaysLeft} days</strong> left";
                        if (EffortRemaining > 0)
                        {
                            result += $" to report <strong>{EffortRemaining}</strong> points.";
                        }
                        else if (BankedPoints < BankedPointsTotal)
                        {
                            result += " to bank points.";
                        }
                        else
                        {
                            result += " till reporting period end.";
                        }
                    }
                }
                return result;
            }
        }

        public string EffortPeriod
        {
            get => _effortPeriod;
            set => SetProperty(ref _effortPeriod, value);
        }

        public int DaysLeft
        {
            get => _daysLeft;
            set
            {
                // Besides its own notification, the setter refreshes the countdown text and marks
                // the effort data as changed so the bars are redrawn.
                if (SetProperty(ref _daysLeft, value))
                {
                    OnPropertyChanged(nameof(PointsTextRemaining));
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public int EffortSubmitted
        {
            get => _effortSubmitted;
            set
            {
                if (SetProperty(ref _effortSubmitted, value))
                {
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public int EffortRemaining
        {
            get => _effortRemaining;
            set
            {
                if (SetProperty(ref _effortRemaining, value))
                {
                    OnPropertyChanged(nameof(PointsTextRemaining));
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public int EffortTotal
        {
            get => _effortTotal;
            set
            {
                if (SetProperty(ref _effortTotal, value))
                {
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public bool PreviousPeriodOpen
        {
            get => _previousPeriodOpen;
            set
            {
                if (SetProperty(ref _previousPeriodOpen, value))
                {
                    OnPropertyChanged(nameof(PointsTextRemaining));
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public int BankedPoints
        {
            get => _bankedPoints;
            set
            {
                if (SetProperty(ref _bankedPoints, value))
                {
                    OnPropertyChanged(nameof(HasBankedPoints));
                    OnPropertyChanged(nameof(PointsTextRemaining));
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public int BankedPointsTotal
        {
            get => _bankedPointsTotal;
            set
            {
                if (SetProperty(ref _bankedPointsTotal, value))
                {
                    OnPropertyChanged(nameof(MaxBankedPointsText));
                    OnPropertyChanged(nameof(PointsTextRemaining));
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public int ReEngagementPoints
        {
            get => _reEngagementPoints;
            set
            {
                if (SetProperty(ref _reEngagementPoints, value))
                {
                    OnPropertyChanged(nameof(HasReEngagementPoints));
                    OnPropertyChanged(nameof(ReEngagementPointsRemaining));
                    _jobSearchEffortChanged = true;
                }
            }
        }

        public int ReEngagementPointsTotal
        {
            get => _reEngagementPointsTotal;
            set
            {
                if (SetProperty(ref _reEngagementPointsTotal, value))
                {
                    OnPropertyChanged(nameof(ReEngagementPointsRemaining));
                    _jobSearchEffortChanged = true;
                }
            }
        }

        /// <summary>
        /// Changing the period kind refreshes the text and the re-engagement flag but does not set
        /// the changed flag, so it alone does not redraw the bars.
        /// </summary>
        public bool IsPastPeriod
        {
            get => _isPastPeriod;
            set
            {
                if (SetProperty(ref _isPastPeriod, value))
                {
                    OnPropertyChanged(nameof(PointsTextRemaining));
                    OnPropertyChanged(nameof(HasReEngagement));
                }
            }
        }

        public string NoLongerRequiredText
        {
            get => _noLongerRequiredText;
            set
            {
                if (SetProperty(ref _noLongerRequiredText, value))
                    OnPropertyChanged(nameof(NoPointsRequirement));
            }
        }

        public ReEngagement ReEngagement
        {
            get => _reEngagement;
            set
            {
                if (SetProperty(ref _reEngagement, value))
                {
                    OnPropertyChanged(nameof(HasReEngagement));
                    OnPropertyChanged(nameof(SuspensionConfirmedText));
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts true so the first SetPBASJobSearchEffort call with effort data always draws the
        /// bars.
        /// </summary>
        protected bool _jobSearchEffortChanged = true;

        public PBASJobSearchEffortVM()
        {
            // Fills the properties with random sample data only for the designer, and at run time
            // the constructor leaves everything at defaults.
            if (DesignMode.IsDesignModeEnabled)
            {
                DaysLeft = Constants.Random.Next(0, 31);
                EffortSubmitted = Constants.Random.Next(0, 75);
                EffortTotal = Constants.Random.Next(60, 100);
                // EffortTotal is 60 to 99, so BankedPointsTotal is 30 to 49, which keeps the next
                // line's Next(1, BankedPointsTotal) range non-empty.
                BankedPointsTotal = EffortTotal / 2;
                BankedPoints = Utilities.RandomBool(0.7) ? Constants.Random.Next(1, BankedPointsTotal) : 0;
                EffortRemaining = Math.Max(0, (EffortTotal - EffortSubmitted));
                PreviousPeriodOpen = Utilities.RandomBool(0.3);
                EffortPeriod = $"{Utilities.RandomDateTime().ToString("dd MMM yyyy")} to {Utilities.RandomDateTime().ToString("dd MMM yyyy")}";
                IsPastPeriod = Utilities.RandomBool(0.5);
                // ReEngagement is set before HasReEngagement is read on the next two lines, and
                // IsPastPeriod is already set, so both inputs of that flag are in place.
                ReEngagement = Utilities.RandomBool(0.4) ? new ReEngagement { HasCurrentReengagementRequirement = true } : null;
                ReEngagementPoints = HasReEngagement ? Constants.Random.Next(0, 20) : 0;
                ReEngagementPointsTotal = HasReEngagement ? Constants.Random.Next(20, 41) : 0;
                NoLongerRequiredText = Utilities.RandomBool(0.2) ? Utilities.GenerateSentences(2, "<br/>") : string.Empty;
            }
        }

        /// <summary>
        /// Returns only after any bar animations finish, because they are awaited one after
        /// another.
        /// </summary>
        public async Task SetPBASJobSearchEffort(JobseekerEffort jobseekerEffort, ReEngagement reEngagement, bool isPastPeriod = false)
        {

            // ReEngagement and IsPastPeriod are assigned first because the branch below reads them
            // through the properties.
            JobseekerEffort = jobseekerEffort;
            ReEngagement = reEngagement;
            IsPastPeriod = isPastPeriod;

            // With null effort data, only the three assignments above take effect and every other
            // value keeps its previous state.
            if (jobseekerEffort != null)
            {
                EffortPeriod = $"{jobseekerEffort.StartDate.ToString("dd MMM yyyy")} to {jobseekerEffort.EndDate.ToString("dd MMM yyyy")}";
                // An active re-engagement requirement in a current period replaces the regular
                // figures, and the countdown is zeroed.
                if (!IsPastPeriod && (ReEngagement?.HasCurrentReengagementRequirement ?? false))
                {
                    DaysLeft = 0;
                    // Chained assignments put the same value into the general effort property and
                    // the re-engagement property. For example, a requirement of 40 with 15 met
                    // gives submitted 15, total 40 and remaining 25.
                    EffortSubmitted = ReEngagementPoints = ReEngagement.ReengagementMet;
                    EffortTotal = ReEngagementPointsTotal = ReEngagement.ReengagementRequirement;
                    // Banked points are not touched in this branch, so they keep whatever values
                    // were set earlier.
                    EffortRemaining = Math.Max(0, (ReEngagement.ReengagementRequirement - ReEngagement.ReengagementMet));
                }
                else
                {
                    // Past periods show zero days left whatever DaysRemaining holds.
                    DaysLeft = IsPastPeriod ? 0 : jobseekerEffort.DaysRemaining;
                    EffortSubmitted = jobseekerEffort.EffortAppliedFor;
                    EffortTotal = jobseekerEffort.EffortTarget;
                    EffortRemaining = jobseekerEffort.EffortRemaining;
                    BankedPoints = jobseekerEffort.BankedPoints;
                    BankedPointsTotal = jobseekerEffort.BankedPointsTotal;
                }

                PreviousPeriodOpen = jobseekerEffort.PreviousPeriodOpen;
                // The text is passed through ConvertHtmlToPhoneNumberLinks before it is stored,
                // and a non-empty result turns NoPointsRequirement on.
                NoLongerRequiredText = Utilities.ConvertHtmlToPhoneNumberLinks(jobseekerEffort.NoLongerRequiredText);

                if (_jobSearchEffortChanged)
                {
                    // The flag is cleared before the awaits, so a call made during the animation
                    // redraws only if it changes a value again.
                    _jobSearchEffortChanged = false;

                    // Nothing owed, or submitted at or above the target, fills the bar. Otherwise
                    // the bar shows the fraction, for example 30 of 60 gives 0.5.
                    var effortProgress = EffortRemaining <= 0 ? 100d :
                        EffortSubmitted >= EffortTotal ? 100d : (double)EffortSubmitted / EffortTotal;

                    // A bank total of zero or less fills the bar instead of dividing by zero.
                    var bankPercentage = BankedPointsTotal <= 0 ? 100d : (double)BankedPoints / BankedPointsTotal;

                    // The setting defaults to true when it has not been stored.
                    if (_appSettingsService.Get("AppAnimationsEnabled", true))
                    {
                        // The three 1100 ms animations run one after another, and the
                        // re-engagement bar reuses the effort fraction.
                        await PointsEffortProgressBar.ProgressTo(effortProgress, 1100, Easing.Linear);
                        await BankedPointsProgressBar.ProgressTo(bankPercentage, 1100, Easing.Linear);
                        await ReEngagementPointsProgressBar.ProgressTo(effortProgress, 1100, Easing.Linear);
                    }
                    else
                    {
                        // Without animation the same values are set at once.
                        PointsEffortProgressBar.Progress = effortProgress;
                        BankedPointsProgressBar.Progress = bankPercentage;
                        ReEngagementPointsProgressBar.Progress = effortProgress;
                    }
                }
            }
        }

        private void NavigateToJobSearchEffort()
        {
            // Ignored while the dashboard is refreshing or when navigation has been turned off for
            // this card.
            if (_busyRefreshing || !CanNavigateToJobSearchEffort) return;
            Log.Verbose("JobSearchEffortVM.NavigateToJobSearchEffort");
            _trackService.TrackEvent("Open_JobSearchEffort", new Dictionary<string, string> { { "screen", "PBASJobSearchEffort" } });
            // The link title is prefixed with Constants.TrackingOnly and the target view is
            // "JobSearchEffort".
            _navigateToScreen.StartView(new LinkItem($"{Constants.TrackingOnly}Job Search Effort", "JobSearchEffort"));
        }

        private void BankedPointsInfo()
        {
            // Like the other commands, it does nothing during a refresh. Otherwise it shows a
            // fixed tip with an empty title.
            if (_busyRefreshing) return;
            Log.Verbose("JobSearchEffortVM.BankedPointsInfo");
            _trackService.TrackEvent("Open_BankedPointsInfo", new Dictionary<string, string> { { "screen", "PBASJobSearchEffort" } });
            _messageService.DisplayAlertMessageDialog("", "Fill your reported points bar and you can start banking.", false);
        }

        private async Task DisplayPointsBreakdown()
        {
            if (_busyRefreshing) return;

            Log.Verbose("JobSearchEffortVM.PointBreakdown");
            // The progress indicator is shown before the fetch and hidden after it, whatever the
            // result.
            _messageService.ShowProgress("Loading data...");

            var html = string.Empty;
            // Without effort data no request is made, so the empty string leads to the error
            // dialog.
            if (JobseekerEffort != null)
            {
                html = await _pointsService.GetPointsBreakdown(JobseekerEffort.StartDate);
            }

            _messageService.HideProgress();
            // Any non-empty HTML counts as success, and only then is the breakdown shown.
            var success = !string.IsNullOrEmpty(html);

            if (success)
            {
                // The fetched HTML is loaded straight into the modal's web view and pushed as a
                // popup.
                var modal = new ModalWebPage();
                modal.VM.HtmlWebViewSource = new HtmlWebViewSource { Html = html };
                await PopupNavigation.Instance.PushAsync(modal);
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", $"Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.");
            }

            // The event is recorded on both paths, with the result value telling the outcome.
            _trackService.TrackEvent("Open_PointsBreakdown", new Dictionary<string, string>
            {
               { "action", "view_points_breakdown" },
               { "result", success ? "viewed_successfully" : "failed_to_retrieve_html" }
            });
        }
    }
}
