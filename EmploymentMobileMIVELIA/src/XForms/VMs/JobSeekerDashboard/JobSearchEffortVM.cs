/*
 * Drives the dashboard job search effort card and its progress ring. SetJobSearchEffort copies the
 * effort figures into bindable properties, or the re-engagement figures when a current requirement
 * applies. Each setter that changes a value marks the card dirty, and only a dirty card rebuilds
 * the ring's ProgressModel. The same figures feed a spoken accessibility label. Tapping the card
 * tracks the event and opens the Job Search Effort screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable;
using Serilog;
using Xamarin.Forms;

namespace  Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
	public class JobSearchEffortVM : DashboardBaseVM
	{
		IAppSettingsService _appSettingsService => IoC.ServiceFactory.Resolve<IAppSettingsService>();

		bool _showTitle = false;
		int _daysLeft = 0;
		int _effortSubmitted = 0;
		int _effortTotal = 0;
		bool _previousPeriodOpen = false;

		public JobseekerEffort JobseekerEffort { get; set; }
		public ReEngagement ReEngagement { get; set; }
		public bool IsPastPeriod { get; set; }
		public bool CanNavigateToJobSearchEffort { get; set; } = true;
		public SkiaProgressBar SkiaProgressBar { get; set; }

		/// <summary>
		/// Starts true so the first SetJobSearchEffort draws the ring. It is cleared even when
		/// SkiaProgressBar is null, so the bar should be assigned before that first call.
		/// </summary>
		protected bool _jobSearchEffortChanged = true;

		/// <summary>
		/// Determines if whole click with initiate the navigation
		/// </summary>
		public ICommand Touch_NavigateCommand => new Command(NavigateToJobSearchEffort);
		public bool ShowTitle { get => _showTitle; set => SetProperty(ref _showTitle, value); }

		public int DaysLeft
		{
			get => _daysLeft;
			set 
			{
				if (SetProperty(ref _daysLeft, value))
				{
					OnPropertyChanged(nameof(AccessabilityLabelForJobseekerEffort));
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
					OnPropertyChanged(nameof(AccessabilityLabelForJobseekerEffort));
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
					OnPropertyChanged(nameof(AccessabilityLabelForJobseekerEffort));
					_jobSearchEffortChanged = true;
				}
			}
		}

		/// <summary>
		/// Unlike the other figures, this does not refresh the accessibility label, which never
		/// reads it.
		/// </summary>
		public bool PreviousPeriodOpen
		{
			get => _previousPeriodOpen;
			set 
			{
				if (SetProperty(ref _previousPeriodOpen, value))
				{
					_jobSearchEffortChanged = true;
				}
			}
		}

		public string AccessabilityLabelForJobseekerEffort
		{
			get
			{
				var effort = string.Empty;
				// Example: 3 applied of 10, with 1 day left in the current period and no
				// re-engagement, reads "...applied for 3 of 10 jobs with 1 day remaining". With no
				// target, only the applied count is spoken.
				if (EffortTotal > 0)
				{
					effort = string.Format(" of {0}", EffortTotal);
				}

				var accessabilityLabel = $"My job search effort, you have applied for {EffortSubmitted}{effort} jobs";
				if (!IsPastPeriod && EffortTotal > 0)
				{
					accessabilityLabel += string.Format(" with {0} {1} remaining", DaysLeft, DaysLeft == 1 ? "day" : "days");
				}

				if (!IsPastPeriod)
				{
					// A current re-engagement requirement replaces the whole label; past periods
					// never use it.
					var hasReengagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
					if (hasReengagement)
					{
						accessabilityLabel = string.Format("My ReEngagement requirement, you have met {0} of {1} jobs.", EffortSubmitted, EffortTotal);
					}
				}

				return accessabilityLabel;
			}
		}

		public JobSearchEffortVM()
		{
			ShowTitle = true;

			if (DesignMode.IsDesignModeEnabled)
			{
				DaysLeft = Constants.Random.Next(0, 31);
				EffortSubmitted = Constants.Random.Next(0, 20);
				EffortTotal = Constants.Random.Next(10) + 10;
				PreviousPeriodOpen = Utilities.RandomBool(0.3);
			}
		}

		/// <summary>
		/// Stops the ring animation when the view goes away, and does nothing if no bar was
		/// attached.
		/// </summary>
		public override async Task OnDisappearing()
		{
			SkiaProgressBar?.StopAnimating();
		}

		public void SetJobSearchEffort(JobseekerEffort jobseekerEffort, ReEngagement reEngagement, bool isPastPeriod = false)
		{
			JobseekerEffort = jobseekerEffort;
			ReEngagement = reEngagement;
			IsPastPeriod = isPastPeriod;

			// A null effort leaves all figures and the ring untouched, even when reEngagement has
			// a current requirement.
			if (jobseekerEffort != null)
			{
				if (!IsPastPeriod)
				{
					var hasReengagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
					if (hasReengagement)
					{
						// A DaysLeft of -1 means no day count applies, so the ring shows no
						// days-remaining text.
						DaysLeft = -1;
						EffortSubmitted = ReEngagement.ReengagementMet;
						EffortTotal = ReEngagement.ReengagementRequirement;
					}
					else
					{
						DaysLeft = IsPastPeriod ? -1 : jobseekerEffort.DaysRemaining;
						EffortSubmitted = jobseekerEffort.EffortAppliedFor;
						EffortTotal = jobseekerEffort.EffortTarget;
					}
				}
				else
				{
					// IsPastPeriod is true in this branch, so DaysLeft is always -1 here.
					DaysLeft = IsPastPeriod ? -1 : jobseekerEffort.DaysRemaining;
					EffortSubmitted = jobseekerEffort.EffortAppliedFor;
					EffortTotal = jobseekerEffort.EffortTarget;
				}

				PreviousPeriodOpen = jobseekerEffort.PreviousPeriodOpen;

				// Redraws only when a setter above reported a change, so repeated calls with the
				// same figures skip the ring.
				if (_jobSearchEffortChanged)
				{
					_jobSearchEffortChanged = false;
					SetJobSearchEffortProgress();
				}
			}
		}

		private void SetJobSearchEffortProgress()
		{
			if (SkiaProgressBar != null)
			{
				var haveEffortTotal = EffortTotal > 0;

				// Example: 5 applied with no target gives the center title "5" and a full ring of
				// 5 over 5; 3 of 10 gives "3/10".
				var progressModel = new ProgressModel
				{
					Animated = _appSettingsService.Get("AppAnimationsEnabled", true),
					CenterTitle = haveEffortTotal ? $"{EffortSubmitted}/{EffortTotal}" : $"{EffortSubmitted}",
					CurrentValue = EffortSubmitted,
					MaxValue = haveEffortTotal ? EffortTotal : EffortSubmitted // avoid ogrey ring in dialchart when just applications
				};

				progressModel.CenterSubHeading = "Jobs applied for";
				// Re-engagement text takes priority in the current period. Otherwise, days
				// remaining appear only when DaysLeft is 0 or more and a target exists.
				if (!IsPastPeriod)
				{
					var hasReengagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
					if (hasReengagement)
					{
						progressModel.CenterSubHeading = "Re-Engagement";
						progressModel.CenterContent = "requirements";
						progressModel.BottomContent = "met";
						progressModel.CenterContentColor = progressModel.BottomContentColor = "#555555";
					}
					else if (DaysLeft >= 0 && haveEffortTotal)
					{
						// Normal!
						progressModel.CenterContent = $"{DaysLeft} days";
						progressModel.BottomContent = "remaining";
					}
				}
				else if (DaysLeft >= 0 && haveEffortTotal)
				{
					progressModel.CenterContent = $"{DaysLeft} days";
					progressModel.BottomContent = "remaining";
				}

				// For non current job search effort, show....
				if (PreviousPeriodOpen && !IsPastPeriod)
				{
					// An open previous period overrides any center and bottom text chosen above,
					// re-engagement included, but only for the current period.
					progressModel.CenterContent = "Due before next";
					progressModel.BottomContent = "business day";
				}

				SkiaProgressBar.SetProgressModel(progressModel, DaysLeft);
			}
		}

		private void NavigateToJobSearchEffort()
		{
			if (_busyRefreshing || !CanNavigateToJobSearchEffort)
			{
				return;
			}

			Log.Verbose("JobSearchEffortVM.NavigateToJobSearchEffort");

			_trackService.TrackEvent("Open_JobSearchEffort", new Dictionary<string, string> { { "screen", "JobSearchEffort" } });
			_navigateToScreen.StartView(new LinkItem(Constants.TrackingOnly + "Job Search Effort", "JobSearchEffort"));
		}
	}
}
