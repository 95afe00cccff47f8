/*
 * Drives the dashboard compliance card. AssignComplianceBanner takes the compliance status, the
 * banner, re-engagement data and digital info. From them it sets the image, heading, margin and
 * background. It also builds the HTML detail text, adding a follow-up link chosen by compliance
 * zone, and an estimated card height. A dismissed banner is shown in a compact subdued form with
 * no heading. The close button runs DismissCommand, which only tracks the event and publishes a
 * message for others to act on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models.Digital;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Models;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
	public class ComplianceVM : DashboardBaseVM
	{
		IParticipationHistoryService _participationService => IoC.ServiceFactory.Resolve<IParticipationHistoryService>();

		bool _canSubdue;
		string _imageFileName;
		string _detail;
		string _heading;

		/// <summary>
		/// Recomputed on each read; the Detail setter raises its change notification so the spoken
		/// text follows new detail.
		/// </summary>
		public string AccessabilityLabelForCompliance => "Compliance, " + Detail;

        /// <summary>
        /// Invoked when close button dismisses the card
        /// </summary>
        public ICommand DismissCommand => new Command(SubdueCompliance);

        /// <summary>
        /// Has no change notification of its own, but HeadingHeight reads it, so it must be set
        /// before the height is computed.
        /// </summary>
        public bool SubduedMode { get; set; } = false;
		public bool CanSubdue { get => _canSubdue; set => SetProperty(ref _canSubdue, value); }
		public int ViewHeight { get => _viewHeight; set => SetProperty(ref _viewHeight, value); }
		public int ImageMargin { get => _imageMargin; set => SetProperty(ref _imageMargin, value); }
		public string ViewBackgroundColor { get => _viewBackgroundColor; set => SetProperty(ref _viewBackgroundColor, value); }

		public string ImageFileName
		{
			get => _imageFileName;
			set => SetProperty(ref _imageFileName, value);
		}

		private static int _viewHeightPerLine = 15;
		private static int _viewHeightTitle = 32;

		/// <summary>
		/// Starts at one title line plus one message line, 32 + 15 = 47, until
		/// AssignComplianceBanner recomputes it.
		/// </summary>
		private int _viewHeight = _viewHeightPerLine + _viewHeightTitle;
		private int _imageMargin = 10;
		private string _viewBackgroundColor = "#F9F0DF";

		public string Detail
		{
			get => _detail;

			set
			{
				if (SetProperty(ref _detail, value))
				{
					OnPropertyChanged(nameof(AccessabilityLabelForCompliance));
				}
			}
		}

		public string Heading
		{
			get => _heading;

			set => SetProperty(ref _heading, value);
		}

		public ComplianceVM()
		{
			if (DesignMode.IsDesignModeEnabled)
			{
				ImageFileName = Utilities.RandomResourceImage();
				Heading = Utilities.RandomWords(1, 10);
				Detail = Utilities.GenerateSentences(1, " ");
				SubduedMode = Utilities.RandomBool(0.5);
				CanSubdue = SubduedMode ? false : Utilities.RandomBool(0.5);
			}
		}

		public void AssignComplianceBanner(ComplianceStatus complianceStatus, ComplianceBanner complianceBanner, ReEngagement reEngagement, DigitalJobSeekerInfo digitalJobSeekerInfo)
		{
			ImageFileName = _participationService.GetComplianceBannerImage(complianceStatus);
			// Only a banner that is not yet dismissed and is allowed to be dismissed can be
			// subdued. A dismissed one gets an empty heading, a margin of 2 instead of 10 and a
			// different background.
			CanSubdue = !complianceBanner.IsDismissed && complianceBanner.CanDismiss;
			SubduedMode = complianceBanner.IsDismissed;
			Heading = SubduedMode ? string.Empty : complianceBanner.Title;
			ImageMargin = SubduedMode ? 2 : 10;
			ViewBackgroundColor = SubduedMode ? "#00FFFFFF" : "#F9F0DF";

			var message = complianceBanner.Message ?? string.Empty;

			// Linking?
			var additionalLink = string.Empty;
			// Zones are tested in order: PreStart, then FirstAppointmentCompleted, then any other
			// pre-compliance zone except NA, which gets the meeting link. Only when the
			// pre-compliance zone is NA and the compliance zone is Compliant is reEngagement read.
			if (complianceStatus.JobSeekerPreComplianceZone == JobSeekerPreComplianceZone.PreStart) // "Before your first meeting" jobactive
			{
				// Employment or Transition digital job seekers are sent to the external website;
				// anyone else, including a null digitalJobSeekerInfo, gets the in-app Job Plan
				// link.
				if ((digitalJobSeekerInfo != null && digitalJobSeekerInfo.DigitalType == DigitalType.Employment) ||
					(digitalJobSeekerInfo != null && digitalJobSeekerInfo.DigitalType == DigitalType.Transition))
				{
					additionalLink = $"<br/><br/>Go to the <a href='https://{AppMetaData.Current.JobActiveUrl}/jobseekers'>jobactive website</a> to create your Job Plan.";
				}
				else
				{
					additionalLink = $"<br/><br/>Go to <a href='{Constants.HtmlAppPageNavigationPreface}EppList'>Job Plan</a>";
				}
			}
			else if (complianceStatus.JobSeekerPreComplianceZone == JobSeekerPreComplianceZone.FirstAppointmentCompleted) // "After first meeting" jobactive.
			{
				additionalLink = $"<br/><br/>Go to <a href='{Constants.HtmlAppPageNavigationPreface}EppList'>Job Plan</a> to know what next.";
			}
			else if (complianceStatus.JobSeekerPreComplianceZone != JobSeekerPreComplianceZone.NA &&
					complianceStatus.JobSeekerPreComplianceZone != JobSeekerPreComplianceZone.FirstAppointmentCompleted)
			{
				// DJ
				additionalLink = $"<br/><br/>Go to <a href='{Constants.HtmlAppPageNavigationPreface}CreateSchedulePage'>Schedule Meeting</a> to set up a jobactive meeting.";
			}
			else if (complianceStatus.JobSeekerComplianceZone == JobSeekerComplianceZone.Compliant) // Compliant
			{
				if (reEngagement.HasCurrentReengagementRequirement || complianceStatus.IsStudy || complianceStatus.IsContactRequired)
				{
					additionalLink = "Check your tasks to do.";
				}
				else
				{
					// When nothing left appenad this note ("Weekly Contact", "Monthly Contact", "KPI Status ack", etc )
					additionalLink = $"<br/><br/>View details in <a href='{Constants.HtmlAppPageNavigationPreface}ParticipationHistory'>Participation history</a>";
				}
			}
			
			// The space is added only between a non-empty message and the link; a null message
			// with no matching zone leaves Detail empty.
			Detail = message.ConvertHtmlToPhoneNumberLinks() + (string.IsNullOrEmpty(message) ? string.Empty : " ") + additionalLink;
			// Runs after Heading, SubduedMode and Detail are set, because both height helpers read
			// them.
			ViewHeight = HeadingHeight() + MessageHeight();

			Log.Verbose($"{complianceStatus.JobSeekerComplianceZone} ({complianceStatus.JobSeekerPreComplianceZone}): {ImageFileName}");
		}

		/// <summary>
		/// Ignored while refreshing or when the card cannot be subdued. Otherwise it tracks the
		/// dismissal and sends Compliance.OnSubdued; it changes no card state itself.
		/// </summary>
		void SubdueCompliance()
		{
			if (_busyRefreshing || !CanSubdue)
			{
				return;
			}

			_trackService.TrackEvent("Compliance_dismissed", new Dictionary<string, string> { { "screen", "Compliance_VM" } });
			MessagingCenter.Send(this, "Compliance.OnSubdued");
		}

		int HeadingHeight()
		{
			var viewHeight = 0;
			if (!SubduedMode)
			{
				// Aprox 4-8 words per line...
				var txtPerLine = Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet ? 12 : 4;
				var heading = Heading;
				// The word count becomes a line count against 12 words per line on a tablet or 4
				// elsewhere, and each line is 32 units high.
				var lines = heading.WordCount(" ", 8).Ceiling(txtPerLine);
				viewHeight = lines * _viewHeightTitle;
			}
			// else as this has been dismissed it can fit into one line...
			return viewHeight;
		}

		int MessageHeight()
		{
			// Aprox 8-16 words per line...
			var txtPerLine = Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet ? 16 : 8;
			var detail = Detail;
			// At least two lines are reserved, so a short or empty detail gives 2 × 15 = 30.
			var lines = Math.Max(detail.WordCount(" ", 8).Ceiling(txtPerLine), 2);
			return lines * _viewHeightPerLine;
		}
	}
}
