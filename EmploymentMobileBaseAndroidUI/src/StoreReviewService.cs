/*
 * Decides on app start whether to ask the user to rate the app in the Play Store. The decision is
 * based on a launch counter kept in app settings. Nothing happens unless the
 * EnableGooglePlayRatingPrompt setting is true, and the check runs at most once per instance. On
 * the 5th launch and every 20th launch, a dialog is shown. Accepting it starts a market: intent,
 * with an https Play Store URL as fallback. Track events record whether a prompt was shown and
 * whether the store was launched.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Services;
using System.Collections.Generic;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI
{
	public class StoreReviewService : IStoreReviewService
	{
		/// <summary>
		/// With these values, prompts fall on launch counts 5, 20, 40, 60 and so on.
		/// </summary>
		private const int FirstAttemptCount = 5;
		private const int ConsequentAttemptCount = 20;

		ITrackService _trackService
		{
			get
			{
				// Resolved anew on every access, not held in a field.
				return IoC.ServiceFactory.Resolve<ITrackService>();
			}
		}

		public string StoreId
		{
			get;
			set;
		}

		/// <summary>
		/// Both services are resolved when the instance is constructed, so they must already be
		/// registered by then.
		/// </summary>
		IAppSettingsService _appSettingsService = IoC.ServiceFactory.Resolve<IAppSettingsService>();
		IMessageService _messageService = IoC.ServiceFactory.Resolve<IMessageService>();
		private bool alreadyCheckedInCurrentSession;

		public StoreReviewService()
		{
		}

		public string GetAppReviewPageUrl()
		{
			// Returns null when StoreId is null or empty.
			if (!string.IsNullOrEmpty(StoreId))
			{
				return $"market://details?id={StoreId}";
			}

			return null;
		}

		private Intent GetRateIntent(string url)
		{
			// Builds a VIEW intent for the given URL. The API-level check below chooses
			// NewDocument on 21 and above and ClearWhenTaskReset on older versions.
			var rateIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));

			// Fix for unique document issue as per - https://stackoverflow.com/questions/36470561/android-5-and-lollipop-how-to-fix-the-request-failed-because-there-were-too-man
			//CreateNewDocument is depricated in API 21, so make sure API level is supported when using it.
			rateIntent.AddFlags(ActivityFlags.MultipleTask);
			rateIntent.AddFlags(ActivityFlags.NoHistory);

			// To count with Play market backstack, After pressing back button, to taken back to our application, we need to add following flags to intent.
			if ((int)Build.VERSION.SdkInt >= 21)
			{
				rateIntent.AddFlags(ActivityFlags.NewDocument);
			}
			else
			{
				rateIntent.AddFlags(ActivityFlags.ClearWhenTaskReset);
			}

			rateIntent.SetFlags(ActivityFlags.ClearTop);
			rateIntent.SetFlags(ActivityFlags.NewTask);
			return rateIntent;
		}

		public async Task AskForReviewAsync()
		{
			if (!_appSettingsService.Get<bool>("EnableGooglePlayRatingPrompt"))
			{
				// Default behaviour means we should never prompt
				Log.Verbose("AskForReviewAsync: EnableGooglePlayRatingPrompt is false - skipping");
				return;
			}

			// The flag lives on the instance, so a singleton registration limits the check to once
			// per process.
			if (alreadyCheckedInCurrentSession)
			{
				Log.Verbose("AskForReviewAsync: already checked in current session - skipping");
				return;
			}

			// Set before any await, so a second call made while the dialog is open returns early.
			alreadyCheckedInCurrentSession = true;

			// The counter is incremented and saved before any prompt, so every checked launch
			// counts whether or not the user answers.
			var noOfAppLaunches = _appSettingsService.Get<int>("NumberOfAppLaunches");
			noOfAppLaunches++;
			
			Log.Verbose($"AskForReview, NumberOfAppLaunches: {noOfAppLaunches}");
			_appSettingsService.Set("NumberOfAppLaunches", noOfAppLaunches);

			// For example, a stored count of 19 becomes 20, and 20 % 20 == 0 shows the prompt; a
			// count of 10 does not.
			if (noOfAppLaunches > 0)
			{
				//ShowStoreReviewPopUp
				if (noOfAppLaunches == FirstAttemptCount || noOfAppLaunches % ConsequentAttemptCount == 0)
				{
					var title = $"Enjoying jobactive Job Seeker?";
					var message = "Would you mind taking a moment to rate our app? It won't take more than a minute. Thank you for your support!";

					_trackService.TrackEvent("Asked for rating", new Dictionary<string, string> { { "action", "rate_it" } });

					// True means the user chose OK.
					var result = await _messageService.DisplayAlertMessageDialogForResult(
						title,
						message,
						"OK",
						"Cancel", false);

					if (result)
					{
						var url = "market://details?id=" + StoreId;

						try
						{
							Intent rateIntent = GetRateIntent(url);
							Application.Context.StartActivity(rateIntent);
							_trackService.TrackEvent("Launched app store", new Dictionary<string, string> { { "action", "rate_it" } });
						}
						catch (Exception ex)
						{
							Log.Error("Unable to launch app store: " + ex.Message);
							// Any failure to start the market: intent falls back to the web store
							// URL for the same StoreId.
							url = "https://play.google.com/store/apps/details?id=" + StoreId;

							try
							{
								Intent rateIntent = GetRateIntent(url);
								Application.Context.StartActivity(rateIntent);
							}
							catch (Exception nex)
							{
								// A second failure is only logged; the method still completes
								// normally.
								Log.Error("Unable to launch app store: " + nex.Message);
							}
						}
					}
					else
					{
						_trackService.TrackEvent("Did not launch app store", new Dictionary<string, string> { { "action", "rate_it" } });
					}
				}
			}
		}
	}
}
