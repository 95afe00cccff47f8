/*
 * Drives the landing screen: it auto-scrolls a news carousel, starts sign-in through the OIDC
 * service, and opens settings, news, favourites and the dashboard. OnAppearing attaches the timer,
 * connectivity and messaging handlers, and OnDisappearing detaches them, so the two must stay
 * paired. SignIn_Touch and ShowDashboard share _isLoggingIn and _isLoginSuccessful: the login
 * callback sets them, and a later appearance reads them to decide whether to open the dashboard.
 * News is fetched on appearance or on reconnect, and it replaces both the bound collection and the
 * child pages. The timer handler reads CarouselViewNewsArticles, so the view must assign it before
 * any articles are loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Interface;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Models;
using Newtonsoft.Json;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Employment.Mobile.Base.Portable.Helpers.Utilities;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Landing
{
	public class LandingVM : BaseViewModel
	{
		/// <summary>
		/// Set to true only by the login callback on a Suceeded result; ShowDashboard waits for it
		/// and then clears it.
		/// </summary>
		bool _isLoginSuccessful;
		/// <summary>
		/// True from the start of SignIn_Touch until the login fails or the dashboard opens; while
		/// it is set, OnAppearing takes the dashboard route instead of the normal one.
		/// </summary>
		bool _isLoggingIn;
		/// <summary>
		/// Stops PopulateNewsItems from overlapping itself, for example when OnAppearing and a
		/// connectivity change both fetch; the second call returns without fetching.
		/// </summary>
		bool _isPopulatingNews;
		int _currentCarouselPosition;
		ObservableCollection<NewsItemVM> _newsArticles;
		string _signInAs;
		string _notYou;
		bool _showAuthenticationOptions;
		int _selectedTabIndex;

		/// <summary>
		/// Each access resolves the service from ServiceFactory again; nothing is cached in a
		/// field.
		/// </summary>
		INewsService _newsService => ServiceFactory.Resolve<INewsService>();
		IConnectivityService _connectivityService => ServiceFactory.Resolve<IConnectivityService>();
		IOIDCService _iOIDCService => ServiceFactory.Resolve<IOIDCService>();
		IMenuOverride _menuOverride => ServiceFactory.Resolve<IMenuOverride>();

		/// <summary>
		/// The Elapsed handler is attached in OnAppearing, and the timer is started there and
		/// stopped in OnDisappearing.
		/// </summary>
		readonly System.Timers.Timer _newsScrollTimer = new System.Timers.Timer(5000); //5 seconds
		public ProviderSearchVM ProviderSearchVM { get; set; } = new ProviderSearchVM();
		public JobSearchVM JobSearchVM { get; set; } = new JobSearchVM();
		/// <summary>
		/// Assigned by the view; the timer handler dereferences it to check whether the user is
		/// dragging.
		/// </summary>
		public CarouselView CarouselViewNewsArticles { get; set; }

		public ICommand SignInCommand => new Command(async () => await SignIn_Touch());
		public ICommand NotYouCommand => new Command(async () => await NotYou_Touch());
		public ICommand SettingsCommand => new Command(() => ShowSettings_Touch());
		public ICommand NewsListCommand => new Command(() => NewsList_Touch());
		public ICommand FavoriteCommand => new Command(() => Favourite_Touch());

		public int CurrentCarouselPosition
		{
			get
			{
				return _currentCarouselPosition;
			}
			set
			{
				SetProperty(ref _currentCarouselPosition, value);
			}
		}
		public ObservableCollection<NewsItemVM> NewsArticles
		{
			get
			{
				return _newsArticles;
			}
			set
			{
				SetProperty(ref _newsArticles, value);
			}
		}
		public string SignInAs
		{
			get
			{
				return _signInAs;
			}
			set
			{
				SetProperty(ref _signInAs, value);
			}
		}
		public string NotYou
		{
			get
			{
				return _notYou;
			}
			set
			{
				SetProperty(ref _notYou, value);
			}
		}
		/// <summary>
		/// SetProperty returns true only on a real change, so the page is messaged once per change
		/// and not on every assignment.
		/// </summary>
		public bool ShowAuthenticationOptions
		{
			get
			{
				return _showAuthenticationOptions;
			}
			set
			{
				if (SetProperty(ref _showAuthenticationOptions, value))
				{
					MessagingCenter.Send(this, "LandingPage.AuthenticationChanged");
				}
			}
		}
		/// <summary>
		/// Favourite_Touch treats 0 as the jobs tab and any other value as the providers tab.
		/// </summary>
		public int SelectedTabIndex
		{
			get
			{
				return _selectedTabIndex;
			}
			set
			{
				if (SetProperty(ref _selectedTabIndex, value))
				{
					MessagingCenter.Send(this, "LandingPage.SelectedTabChanged");
				}
			}
		}

		#region Constructors
		public LandingVM()
		{
			// Sample state for the designer previewer only; at run time this block is skipped and
			// the news stays null until it is fetched.
			if (DesignMode.IsDesignModeEnabled)
			{
				SelectedTabIndex = SystemPortable.Constants.Random.Next(1);
				ShowAuthenticationOptions = RandomBool();
				if (ShowAuthenticationOptions)
				{
					NotYou = RandomBool() ? "Sign in as someone else" : "Not you? Sign in as someone else";
					SignInAs = RandomBool() ? "Sign in as " + RandomWords(1, 2) : "Sign in";
				}

				List<NewsItemVM> newsNews = new List<NewsItemVM>();
				for (int i = 0; i < SystemPortable.Constants.Random.Next(5) + 2; i++)
				{
					newsNews.Add(new NewsItemVM());
				}
				NewsArticles = new ObservableCollection<NewsItemVM>(newsNews);
			}

			// Runs in every mode, so both search view models are always registered as child pages.
			AddVMPage(JobSearchVM);
			AddVMPage(ProviderSearchVM);
		}
		#endregion

		public async override Task Init()
		{
			SelectedTabIndex = 0;
		}
		public async override Task OnAppearing()
		{
			// Removing before adding leaves exactly one subscription however many times the page
			// appears, so each tick advances the carousel only once.
			_newsScrollTimer.Elapsed -= _newsScrollTimer_Elapsed;
			_newsScrollTimer.Elapsed += _newsScrollTimer_Elapsed;
			// Both flags must be true; if they are not, the connectivity handler fetches the news
			// later, once the connection is back.
			if (_connectivityService.ConnectionState.IsDeviceOnline && _connectivityService.ConnectionState.IsBackEndAvailable)
			{
				await PopulateNewsItems();

				IStoreReviewService storeReviewService = ServiceFactory.Resolve<IStoreReviewService>();
				await storeReviewService.AskForReviewAsync();
			}


			// Consumed once: clearing the flag means the popup does not show again on the next
			// appearance.
			if (AuthenticationController.Logout)
			{
				AuthenticationController.Logout = false;
				_messageService.DisplayPopupMessage("Signed out successfully");
			}

			//Listens to change in the device's online status
			_connectivityService.ConnectionState.ConnectionStateChange += ConnectionState_ConnectionStateChange;

			// Runs on every appearance because the token or the authentication state may have
			// changed while the page was hidden.
			ReEvaluateTokenButtons();
			_newsScrollTimer.Start();
			// Paired with the Unsubscribe calls in OnDisappearing, which use the same message
			// names.
			MessagingCenter.Subscribe<LandingVM>(this, "LandingPage.OpenNewsList", sender =>
			{
				Log.Verbose($"{nameof(LandingVM)}.MessagingCenter: LandingPage.OpenNewsList event.");
				NewsList_Touch();
			});
			MessagingCenter.Subscribe<LandingVM>(this, "LandingPage.OpenFavourites", sender =>
			{
				Log.Verbose($"{nameof(LandingVM)}.MessagingCenter: LandingPage.OpenFavourites event.");
				Favourite_Touch();
			});

			// Still true after a sign-in started in SignIn_Touch that has not failed, so the
			// dashboard opens once ShowDashboard sees _isLoginSuccessful.
			if (_isLoggingIn)
			{
				ShowDashboard();
			}
			else
			{
				// With no authenticated user, the tracking properties are reset; an authenticated
				// user gets the left navigation menu reloaded instead.
				if (!AuthenticationController.IsAuthenticated) //user has not successfully gone through authentication
				{
					_trackService.ResetAdditionalProperties();
				}
				else
				{
					if (AuthenticationController.IsAuthenticated)
					{
						_menuOverride.ReloadLeftNavMenu();
					}
				}
			}
		}
		public async override Task OnDisappearing()
		{
			//Stop listening to change in the device's online status
			_connectivityService.ConnectionState.ConnectionStateChange -= ConnectionState_ConnectionStateChange;
			_newsScrollTimer.Stop();

			MessagingCenter.Unsubscribe<LandingVM>(this, "LandingPage.OpenNewsList");
			MessagingCenter.Unsubscribe<LandingVM>(this, "LandingPage.OpenFavourites");
		}

		#region News Scrolling
		private void _newsScrollTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The timer ticks on a pool thread, so the bound carousel is read and moved on the
			// main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				// Nothing moves when there are no articles or while the user is dragging. With 3
				// articles, position 2 gives 2 + 1 >= 3, so it wraps to 0; position 0 moves to 1.
				if (NewsArticles?.Any() == true && !CarouselViewNewsArticles.IsDragging)
				{
					int oldPosition = CurrentCarouselPosition;
					CurrentCarouselPosition = (CurrentCarouselPosition + 1) >= NewsArticles.Count ? 0 : CurrentCarouselPosition + 1;
					Log.Verbose($"{nameof(LandingVM)}.{nameof(_newsScrollTimer_Elapsed)}: Scrolling was at news index {oldPosition} scrolling to {CurrentCarouselPosition} we have {NewsArticles.Count} items");
				}
			});
		}
		/// <summary>
		/// Fetches the feed, removes the old NewsItemVM child pages, builds the new collection and
		/// registers each item as an initialised child page.
		/// </summary>
		async Task PopulateNewsItems()
		{
			try
			{
				if (!_isPopulatingNews)
				{
					_isPopulatingNews = true;
					List<NewsItem> newsItems = await _newsService.GetNewsItems("jobseekerapp");

					//removed any news items added you remove
					await RemoveAllVMPagesByType(typeof(NewsItemVM), false);

					// Assigning a new collection, instead of editing the old one, raises the
					// property change so the carousel rebinds.
					NewsArticles = new ObservableCollection<NewsItemVM>(newsItems.Select(li => new NewsItemVM(li)));

					//Add newly added news items
					foreach (NewsItemVM viewModel in NewsArticles)
					{
						await AddAndInitVMPage(viewModel, true);
					}
					_isPopulatingNews = false;
				}
			}
			catch (Exception ex)
			{
				// Cleared here too, so that a failed fetch does not block every later attempt.
				_isPopulatingNews = false;
				Log.Error(ex, $"LandingActivity.{nameof(PopulateNewsItems)}: Exception populating news items");
			}
		}
		#endregion

		#region Button events

		void ShowSettings_Touch()
		{
			Log.Verbose($"{nameof(LandingVM)}.ShowSettings");
			_navigateToScreen.StartView(new LinkItem("Settings", "Settings"));
		}
		void ShowDashboard()
		{
			// Navigation waits until the login callback has set _isLoginSuccessful; the flags are
			// cleared once the dashboard is opened, so the waits of later appearances open no other.
			ExecuteWhenReady(() => _isLoginSuccessful, () =>
			{
				Log.Verbose($"{nameof(LandingVM)}.{nameof(ShowDashboard)}");
				_navigateToScreen.StartView(new LinkItem("My Dashboard", "JobSeekerDashboard"));
				_isLoggingIn = false;
				_isLoginSuccessful = false;
			});
		}

		/// <summary>
		/// Fetches only when the connection is fully back and no articles are loaded yet, so a
		/// reconnect after a failed first load fills the carousel without fetching again.
		/// </summary>
		private async void ConnectionState_ConnectionStateChange(object connectionStateObj)
		{
			ConnectionState connectionState = connectionStateObj as ConnectionState;
			if (connectionState?.IsDeviceOnline == true && connectionState.IsBackEndAvailable)
			{
				if (NewsArticles?.Any() != true)
				{
					await PopulateNewsItems();
					Log.Verbose($"{nameof(LandingVM)}.{nameof(ConnectionState_ConnectionStateChange)}: Populating news articles");
				}
			}

			Log.Verbose($"{nameof(LandingVM)}.{nameof(ConnectionState_ConnectionStateChange)}: IsDeviceOnline:{ connectionState?.IsDeviceOnline}, IsBackEndAvailable:{connectionState.IsBackEndAvailable}");
		}

		/// <summary>
		/// Checks the connection first, then shows progress and calls Login with a callback. After
		/// Login returns, an error is shown from LastErrorMessage only if the callback has not
		/// already shown one.
		/// </summary>
		private async Task SignIn_Touch()
		{
			if (await CheckConnectionState())
			{
				bool hasToken = _iOIDCService.HasToken;
				Log.Verbose($"{nameof(LandingVM)}.BtnOAuthLogin_Click: HasToken:{hasToken}");

				_messageService.ShowProgress("Signing in ...");
				_trackService.TrackEvent("oidcsignin", new Dictionary<string, string>()
				{
					{ "action", "initiate_sign_in" }
				});

				_isLoggingIn = true;
				// Captured by the callback so that the check after Login does not show a second
				// error dialog for the same failure.
				bool messageDisplayed = false;
				bool loginCompleted = await _iOIDCService.Login((OperationResult result, string message) =>
				{
					Log.Verbose($"{nameof(LandingVM)}.BtnOAuthLogin_Click: Completed Login with result {result}");
					ReEvaluateTokenButtons();
					// Reset first so only a Suceeded result lets ShowDashboard proceed. Any other
					// result ends the sign-in, so later appearances take the normal path.
					_isLoginSuccessful = false;
					_isLoggingIn = result == OperationResult.Suceeded;
					_messageService.HideProgress();
					if (result == OperationResult.Suceeded)
					{
						_trackService.TrackEvent("oidcsignin", new Dictionary<string, string>()
						{
							{ "action", "initiate_sign_in" },
							{ "result", _iOIDCService.PINLoginEnabled ? "pin_sign_in_successful" : "username_sign_in_successful" }
						});
						_isLoginSuccessful = true;
					}
					// A cancel returns early, so no error dialog or failure event follows, even
					// when a message is passed.
					if (result == OperationResult.Canceled)
					{
						_trackService.TrackEvent("oidcsignin", new Dictionary<string, string>()
						{
							{ "action", "authentication_cancellation" }
						});
						return;
					}
					if (!string.IsNullOrEmpty(message))
					{
						_messageService.DisplayAlertMessageDialog("Error", message, true);
						messageDisplayed = true;
						_trackService.TrackEvent("oidcsignin", new Dictionary<string, string>()
						{
							{ "action", "authentication_failed_in_login" },
							{ "result",  _iOIDCService.PINLoginEnabled ? "pin_sign_in_failed" : "username_sign_in_failed" },
							{ "message", message }
						});
					}
				});

				// A false return ends the sign-in state whatever the callback set, so the next
				// appearance takes the normal path.
				if (!loginCompleted)
				{
					_isLoggingIn = false;
				}
				if (!loginCompleted && !string.IsNullOrEmpty(_iOIDCService.LastErrorMessage) && !messageDisplayed)
				{
					_messageService.HideProgress();
					_messageService.DisplayAlertMessageDialog("Error", _iOIDCService.LastErrorMessage, true);
					_trackService.TrackEvent("oidcsignin", new Dictionary<string, string>()
					{
						{ "action", "authentication_failed_out_of_login" },
						{ "result",  _iOIDCService.PINLoginEnabled ? "pin_sign_in_failed" : "username_sign_in_failed" },
						{ "message", _iOIDCService.LastErrorMessage }
					});
				}
			}
		}

		/// <summary>
		/// With a token, it deletes the token and reruns sign-in so another account can be used.
		/// Without a token, it opens the registration address in the device browser.
		/// </summary>
		private async Task NotYou_Touch()
		{
			if (await CheckConnectionState())
			{
				if (_iOIDCService.HasToken)
				{
					Log.Verbose($"{nameof(LandingVM)}.BtnOAuthNotYou_Click: Deleting local token and calling login to trigger registration then login");
					_trackService.TrackEvent("oidcsignin", new Dictionary<string, string>() { { "action", "initiate_sign_in_not_you" } });
					_iOIDCService.DeleteToken();
					// Runs after DeleteToken, so SignIn_Touch sees no token and
					// ReEvaluateTokenButtons falls back to the plain labels.
					await SignIn_Touch();
				}
				else
				{
					Log.Verbose($"{nameof(LandingVM)}.BtnOAuthNotYou_Click: Calling Registration page for registering to MyGov and linking to JobSeeker account");
					OpenUrlOnDevice(AppMetaData.Current.GetMyGovRegistrationUri(), nameof(LandingVM), "initiate_registration");
				}
			}

		}

		public void NewsList_Touch()
		{
			_trackService.TrackEvent("view_news_feed");
			_navigateToScreen.StartView(new LinkItem() { Title = "News List", Name = "NewsList" });
		}
		void Favourite_Touch()
		{
			string trackingEvent;
			LinkItem linkItem = new LinkItem() { Title = "Landing Favorite Touch" };
			// The tracking event and the target screen both follow the tab: 0 opens favourite
			// jobs, and anything else opens favourite providers.
			if (SelectedTabIndex == 0)
			{
				trackingEvent = "view_favourite_jobs";
				linkItem.Name = "FavouriteJobs";
			}
			else
			{
				trackingEvent = "view_favourite_providers";
				linkItem.Name = "FavouriteProviders";
			}
			_trackService.TrackEvent(trackingEvent);
			_navigateToScreen.StartView(linkItem);
		}
		#endregion

		#region Authentication
		/// <summary>
		/// No token gives "Sign in" and "Register". A token with a given name gives "Sign in as "
		/// plus that name and the "Not you?" text. A token without a name keeps "Sign in" but
		/// offers signing in as someone else.
		/// </summary>
		void ReEvaluateTokenButtons()
		{
			string signInAs = "Sign in";
			string notYou = "Register";
			if (_iOIDCService.HasToken)
			{
				if (!string.IsNullOrEmpty(_iOIDCService.GivenName))
				{
					signInAs = "Sign in as " + _iOIDCService.GivenName;
					notYou = "Not you? Sign in as someone else";
				}
				else
				{
					notYou = "Sign in as someone else";
				}
			}
			SignInAs = signInAs;
			NotYou = notYou;

			CheckAuthenticationState();
		}
		void CheckAuthenticationState()
		{
			// The options are hidden once the user is authenticated; the property setter then
			// messages the page.
			ShowAuthenticationOptions = !AuthenticationController.IsAuthenticated;
		}

		#endregion
		/// <summary>
		/// Returns true only when no error text was produced. When AdalSettings are empty the
		/// backend is not checked at all; otherwise HideErrorMsg is true only for the length of the
		/// backend check.
		/// </summary>
		async Task<bool> CheckConnectionState()
		{
			string errorMessage = string.Empty;
			if (AdalSettings.AreEmpty)
			{
				errorMessage = await LogConnectionIssue("The application is missing some required data to connect", false);
			}
			else
			{
				_connectivityService.HideErrorMsg = true;
				if (!await _connectivityService.IsBackEndAvailable())
				{
					errorMessage = await LogConnectionIssue("We can't connect", true);
				}
				_connectivityService.HideErrorMsg = false;
			}
			bool isConnected = string.IsNullOrEmpty(errorMessage);

			if (!isConnected)
			{
				_messageService.DisplayAlertMessageDialog("Error", errorMessage, false);
			}

			return isConnected;
		}
		/// <summary>
		/// Every call here leaves backendAvailable at its default, so a checked backend is logged
		/// as False, which matches the failed check that led to the call.
		/// </summary>
		async Task<string> LogConnectionIssue(string preface, bool backendChecked, bool backendAvailable = false)
		{
			bool internetConnected = await _connectivityService.IsInternetConnected();
			var connectionProfiles = Connectivity.ConnectionProfiles;
			_trackService.TrackEvent("connection_state",
										new Dictionary<string, string>()
										{
												{"Current_AppName", AppMetaData.Current?.AppName ?? "" },
												{"Current_OS", $"{AppMetaData.Current?.OS}" },
												{"Current_ApplicationVersionForHydra", AppMetaData.Current?.ApplicationVersionForHydra ?? "" },
												{"backendavailable", backendChecked ? $"{backendAvailable}": "not_checked" },
												{"internetconnected", $"{internetConnected}" },
												{"isdeviceonline", $"{_connectivityService.IsDeviceOnline}" },
												{"baseserviceuri", AppMetaData.Current?.BaseServiceUri ?? "" },
												{"startupdatadownloaded", $"{!AdalSettings.AreEmpty}" },
												{"NetworkAccess", $"{Connectivity.NetworkAccess}" },
												{"connectionprofiles", string.Join(" ", connectionProfiles.Select(a => $"{a}")) }
										});
			return ConnectivityIssueText(preface, connectionProfiles);
		}

		/// <summary>
		/// Having both WiFi and Cellular, or neither, suggests either network; having only one
		/// suggests switching to the other.
		/// </summary>
		private string ConnectivityIssueText(string preface, IEnumerable<ConnectionProfile> connectionProfiles)
		{
			string swap;
			bool hasWifi = connectionProfiles.Contains(ConnectionProfile.WiFi);
			bool hasMobilePhone = connectionProfiles.Contains(ConnectionProfile.Cellular);
			if ((hasWifi && hasMobilePhone) || (!hasWifi && !hasMobilePhone))
				swap = "swapping to either WiFi or your mobile Internet";
			else if (hasWifi)
				swap = "swapping to your mobile Internet instead of WiFi";
			else
				swap = "swapping to WiFi instead of your mobile Internet";

			// For example, with the preface "We can't connect" on WiFi only, the text reads "We
			// can't connect, please try swapping to your mobile Internet instead of WiFi and try
			// again after a moment, or close and restart the app."
			return $"{preface}, please try {swap} and try again after a moment, or close and restart the app.";
		} 
	}
}
