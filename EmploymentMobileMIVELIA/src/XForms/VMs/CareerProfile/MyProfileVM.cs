/*
 * Holds the about-me text and LinkedIn profile id of a career profile for display and editing. The
 * constructor that takes a model copies its values into the bindable properties. The save command
 * toggles between viewing and editing, and on leaving edit mode saves the trimmed values through a
 * validating controller. Display-only properties derive from the two values: the about-me text is
 * cut to 300 characters behind a More/Less toggle, and the profile id becomes link text and a
 * colour. Setters raise change events for the derived properties that depend on them.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.CareerProfile;
using Employment.Mobile.Base.Portable.Helpers;
using Serilog;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
	public class MyProfileVM : BaseViewModel
	{
		private const string LinkedInUrlString = "https://www.linkedin.com/in/{0}";

		private const string noAboutMeText = "You have not added anything to your about me section";

		private const string noLinkText = "You have not added a link to the LinkedIn Profile.";

		private const int NumberOfCharacters = 300;

		private const string TruncatedStringEnd = "...";

		private Portable.Models.CareerProfile.MyProfile MyProfile;

		private bool _isAboutMeExpanded;

		private string _aboutMe;

		private string _linkedInProfileId;

		private bool _isEditing;

		/// <summary>
		/// Each access builds a new controller; none is kept between calls.
		/// </summary>
		private CareerProfileController _careerProfileController => new CareerProfileController();

		/// <summary>
		/// Each command property returns a new Command on every read.
		/// </summary>
		public ICommand MoreCommand => new Command(delegate()
		{
			ShowHideAboutMe();
		});

		public ICommand StartEditCommand => new Command(delegate()
		{
			StartEdit();
		});

		public ICommand SaveEditCommand => new Command(async delegate()
		{
			await PerformAction();
		});

		public ICommand ClearLinkedInProfileIdCommand => new Command(delegate()
		{
			ClearLinkedInProfileId();
		});

		public ICommand LinkedInLinkTappedCommand => new Command(delegate()
		{
			LinkedInLinkTapped();
		});

		/// <summary>
		/// True only when the trimmed text exceeds 300 characters and the view is not in edit mode.
		/// </summary>
		public bool IsMoreButtonVisible
		{
			get
			{
				if (IsTextTooLong)
				{
					return !IsEditing;
				}
				return false;
			}
		}

		public string LinkTextColor
		{
			get
			{
				if (!string.IsNullOrEmpty(LinkedInProfileId))
				{
					return "#006399";
				}
				return "#7E7E7E";
			}
		}

		public string AboutMeText => GetAboutMeText();

		public string LinkedInUrl
		{
			get
			{
				if (!string.IsNullOrEmpty(LinkedInProfileId))
				{
					// The id is placed into the profile URL template; without an id the property
					// returns the no-link message, so it also serves as display text.
					return string.Format("https://www.linkedin.com/in/{0}", new object[1] { LinkedInProfileId });
				}
				return "You have not added a link to the LinkedIn Profile.";
			}
		}

		public string MoreButtonTitle
		{
			get
			{
				if (!IsAboutMeExpanded)
				{
					return "More";
				}
				return "Less";
			}
		}

		private bool IsTextTooLong
		{
			get
			{
				// A null AboutMe yields a null length that GetValueOrDefault turns into 0, so null
				// never counts as too long.
				int? num = AboutMe?.Trim()?.Length;
				int valueOrDefault = num.GetValueOrDefault();
				return valueOrDefault > 300;
			}
		}

		public bool IsAboutMeExpanded
		{
			get
			{
				return _isAboutMeExpanded;
			}
			set
			{
				if (SetProperty(ref _isAboutMeExpanded, value, "IsAboutMeExpanded"))
				{
					OnPropertyChanged("MoreButtonTitle");
					OnPropertyChanged("AboutMeText");
				}
			}
		}

		public string AboutMe
		{
			get
			{
				return _aboutMe;
			}
			set
			{
				if (SetProperty(ref _aboutMe, value, "AboutMe"))
				{
					OnPropertyChanged("AboutMeText");
					OnPropertyChanged("IsMoreButtonVisible");
				}
			}
		}

		public string LinkedInProfileId
		{
			get
			{
				return _linkedInProfileId;
			}
			set
			{
				if (SetProperty(ref _linkedInProfileId, value, "LinkedInProfileId"))
				{
					OnPropertyChanged("LinkedInUrl");
					OnPropertyChanged("LinkTextColor");
				}
			}
		}

		public bool IsEditing
		{
			get
			{
				return _isEditing;
			}
			set
			{
				if (SetProperty(ref _isEditing, value, "IsEditing"))
				{
					OnPropertyChanged("AboutMeText");
					OnPropertyChanged("IsMoreButtonVisible");
				}
			}
		}

		public MyProfileVM()
		{
			if (DesignMode.IsDesignModeEnabled)
			{
				// Sample text appears only in the designer; the default constructor leaves
				// MyProfile null.
				AboutMe = "I am an experienced IT professional looking for jobs as a Mobile Apps Development Manager in Sydney&#10;I am an experienced IT professional looking for jobs as a Mobile Apps Development Manager in Sydney&#10;I am an experienced IT professional looking for jobs as a Mobile Apps Development Manager in Sydney&#10;I am an experienced IT professional looking for jobs as a Mobile Apps Development Manager in Sydney";
			}
		}

		private bool IsChanged()
		{
			// Compares untrimmed values, so "abc " against a stored "abc" counts as a change, and
			// SaveChanges then stores "abc".
			if (!(MyProfile.AboutMe != AboutMe))
			{
				return MyProfile.LinkedInPartialProfileUrl != LinkedInProfileId;
			}
			return true;
		}

		protected async Task PerformAction()
		{
			// In edit mode the button saves and leaves editing only when the save succeeds;
			// otherwise it enters edit mode.
			if (IsEditing)
			{
				if (await SaveChanges())
				{
					IsEditing = false;
				}
			}
			else
			{
				IsEditing = true;
			}
		}

		private async Task<bool> SaveChanges()
		{
			// No model or nothing changed counts as success, so editing ends.
			if (MyProfile == null || !IsChanged())
			{
				return true;
			}
			// The model is changed before validation, and on a failed validation it gets its
			// previous values back.
			string previousAboutMe = MyProfile.AboutMe;
			string previousLinkedInProfileId = MyProfile.LinkedInPartialProfileUrl;
			// Null values are stored as empty strings.
			MyProfile.AboutMe = AboutMe?.Trim() ?? string.Empty;
			MyProfile.LinkedInPartialProfileUrl = LinkedInProfileId?.Trim() ?? string.Empty;
			if (await _careerProfileController.ValidateMyProfileInformation(MyProfile))
			{
				await _careerProfileController.UpdateMyProfileInformation(MyProfile);
				_messageService.DisplayPopupMessage("Saved");
				return true;
			}
			MyProfile.AboutMe = previousAboutMe;
			MyProfile.LinkedInPartialProfileUrl = previousLinkedInProfileId;
			return false;
		}

		internal void LinkedInLinkTapped()
		{
			try
			{
				// Without an id the tap does nothing; any exception raised while opening the link
				// is caught and shown as an error dialog.
				if (!string.IsNullOrEmpty(LinkedInProfileId))
				{
					Utilities.OpenUrlOnDevice(LinkedInUrl, "MyProfile", "LinkedIn_Profile");
				}
			}
			catch
			{
				_messageService.DisplayAlertMessageDialog("Error", "Unable to display Linked In profile. Are you sure your profile name is correct?");
			}
		}

		private void StartEdit()
		{
			Log.Verbose("MyProfileVM.StartEdit");
			IsEditing = true;
		}

		internal void ClearLinkedInProfileId()
		{
			Log.Verbose("MyProfileVM.ClearLinkedInProfileId");
			LinkedInProfileId = string.Empty;
		}

		private void ShowHideAboutMe()
		{
			Log.Verbose("MyProfileVM.ShowHideAboutMe");
			IsAboutMeExpanded = !IsAboutMeExpanded;
		}

		public MyProfileVM(Portable.Models.CareerProfile.MyProfile myProfile)
		{
			MyProfile = myProfile;
			// Runs before IsEditing is cleared, so the view starts in read mode showing the
			// model's values.
			LoadChanges();
			IsEditing = false;
		}

		private void LoadChanges()
		{
			AboutMe = MyProfile.AboutMe;
			LinkedInProfileId = MyProfile.LinkedInPartialProfileUrl;
		}

		private string GetAboutMeText()
		{
			// Placeholder shown when AboutMe is null or empty.
			string text = "You have not added anything to your about me section";
			if (!string.IsNullOrEmpty(AboutMe))
			{
				text = AboutMe;
				if (!IsAboutMeExpanded && IsTextTooLong)
				{
					// The cut cannot run past the end because IsTextTooLong checked the trimmed
					// length: 450 trimmed characters become the first 300 plus "...", 303 in all.
					// The expanded view returns the untrimmed text.
					text = AboutMe.Trim().Substring(0, 300) + "...";
				}
			}
			return text;
		}
	}
}
