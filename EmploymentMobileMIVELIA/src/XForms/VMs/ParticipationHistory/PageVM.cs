/*
 * Fills the participation history screen from a compliance status. Init fetches that status and
 * fills the header only when the zone is not Compliant or a pre-compliance zone is set. It then
 * builds one item view model per non-compliance event and initialises each in turn. A null status
 * shows an alert and navigates back, but the progress indicator is still hidden and HasLoaded
 * still ends true. Tapping an item logs a tracking event, opens the detail screen with the item's
 * model serialised to JSON, and clears the selection. In design mode the constructor fills random
 * sample values instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Newtonsoft.Json;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Extensions;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ParticipationHistory
{
	public class PageVM : BaseViewModel
	{
		// backing variables
		private bool _hasLoaded;
		private bool _showParticipationHistoryHeader;
		private bool _showComplianceDate;
		private string _complianceDate;
		private string _complianceImage;
		private string _zoneTitle;
		private string _addendum;
		private string _addendumColor;
		private ParticipationHistoryItemVM _selectedParticipationHistoryItem;
		private ObservableCollection<ParticipationHistoryItemVM> _participationHistoryItems;

		private IParticipationHistoryService _participationHistoryService =>
			ServiceFactory.Resolve<IParticipationHistoryService>();


		/// <summary>
		/// Each read creates a new Command bound to the tap handler.
		/// </summary>
		public ICommand SelectedParticipationHistoryItemCommand => new Command(OnTouch_ParticipationHistoryItem);

		/// <summary>
		/// False while Init is fetching and true once it ends, whether or not the fetch succeeded.
		/// </summary>
		public bool HasLoaded
		{
			get => _hasLoaded;
			set => SetProperty(ref _hasLoaded, value);
		}


		public bool ShowParticipationHistoryHeader
		{
			get => _showParticipationHistoryHeader;
			set => SetProperty(ref _showParticipationHistoryHeader, value);
		}

		public bool ShowComplianceDate
		{
			get => _showComplianceDate;
			set => SetProperty(ref _showComplianceDate, value);
		}

		public string ComplianceDate
		{
			get => _complianceDate;
			set => SetProperty(ref _complianceDate, value);
		}

		public string ComplianceImage
		{
			get => _complianceImage;
			set => SetProperty(ref _complianceImage, value);
		}

		public string ZoneTitle
		{
			get => _zoneTitle;
			set => SetProperty(ref _zoneTitle, value);
		}

		public string Addendum
		{
			get => _addendum;
			set => SetProperty(ref _addendum, value);
		}

		public string AddendumColor
		{
			get => _addendumColor;
			set => SetProperty(ref _addendumColor, value);
		}

		public ParticipationHistoryItemVM SelectedParticipationHistoryItem
		{
			get => _selectedParticipationHistoryItem;
			set => SetProperty(ref _selectedParticipationHistoryItem, value);
		}

		public ObservableCollection<ParticipationHistoryItemVM> ParticipationHistoryItems
		{
			get => _participationHistoryItems;
			set => SetProperty(ref _participationHistoryItems, value);
		}

		public PageVM()
		{
			// Random sample content is used only in the designer; at runtime the constructor
			// leaves every property at its default.
			if (DesignMode.IsDesignModeEnabled)
			{
				this.ShowParticipationHistoryHeader = Utilities.RandomBool();
				this.ShowComplianceDate = Utilities.RandomBool();
				this.ComplianceDate = Utilities.RandomDateTime().ToString("dd MMM yyyy");
				this.ComplianceImage = Utilities.RandomResourceImage();
				var zones = new List<string> {"Demerit Zone", "Payment Suspension", "Warning Zone"};
				this.ZoneTitle = Utilities.RandomEntryFromList(zones);
				this.Addendum = Utilities.GenerateHtml();
				this.AddendumColor = Utilities.RandomBool() ? "#FF0000" : "#191919";
				if (Utilities.RandomBool())
				{
					var items = new List<ParticipationHistoryItemVM>();
					// Constants.Random.Next(5) sits in the loop condition, so the bound is drawn
					// again on every pass and the item count is not fixed beforehand.
					for (var i = 0; i < Constants.Random.Next(5) + 2; i++)
					{
						items.Add(new ParticipationHistoryItemVM());
					}

					// Items are ordered newest first by EventDate, in the same way the page lists
					// them.
					this.ParticipationHistoryItems = new ObservableCollection<ParticipationHistoryItemVM>(
						items.OrderByDescending(a => a.EventDate));
				}
			}
		}


		public override async Task Init()
		{
			HasLoaded = false;
			_messageService.ShowProgress("Loading");

			var zoneViewModel = await _participationHistoryService.GetComplianceStatusViewModel();
			if (zoneViewModel != null)
			{
				// The header shows if the current zone is not Compliant or a pre-compliance zone is
				// set.
				this.ShowParticipationHistoryHeader = (zoneViewModel.JobSeekerComplianceZone != JobSeekerComplianceZone.Compliant) ||
				                                (zoneViewModel.JobSeekerPreComplianceZone != JobSeekerPreComplianceZone.NA);
				if (this.ShowParticipationHistoryHeader)
				{
					this.ComplianceDate = zoneViewModel.ComplianceDate ?? string.Empty;
					// Bound to the inverse of HideDate.
					this.ShowComplianceDate = !zoneViewModel.HideDate;
					this.ComplianceImage = zoneViewModel.ImageEmbeddedResource;
					this.ZoneTitle = zoneViewModel.ZoneTitle ?? string.Empty;
					// A blank reminder leaves Addendum and AddendumColor as they were; an
					// important reminder uses "#FF0000", otherwise "#191919".
					if (!string.IsNullOrWhiteSpace(zoneViewModel.Reminder))
					{
						this.Addendum = zoneViewModel.Reminder;
						this.AddendumColor = zoneViewModel.ReminderImportant ? "#FF0000" : "#191919";
					}
				}

				// A null or empty event list leaves ParticipationHistoryItems unset, so the list
				// stays empty.
				if (zoneViewModel.NonComplianceEvents?.Any() == true)
				{
					this.ParticipationHistoryItems = new ObservableCollection<ParticipationHistoryItemVM>(
						zoneViewModel.NonComplianceEvents.Select(a => new ParticipationHistoryItemVM {Model = a}));
					foreach (var participationHistoryItemVm in ParticipationHistoryItems)
					{
						// Items are initialised one after another, each awaited before the next
						// starts.
						await participationHistoryItemVm.Init();
					}
				}
			}
			else
			{
				// The alert is awaited before GoBack, and execution then falls through to hide the
				// progress indicator.
				await _messageService.DisplayAlertMessageDialogForResult("Network Error",
					"An error was encountered retrieving Participation History details, please try again later", "OK", null);
				_navigateToScreen.GoBack();
			}

			_messageService.HideProgress();
			this.HasLoaded = true;
		}

		private void OnTouch_ParticipationHistoryItem()
		{
			// The selection can be null when the handler runs, including right after it clears the
			// selection itself, so the tracking and navigation are skipped then.
			if (SelectedParticipationHistoryItem != null)
			{
				_trackService.TrackEvent("Opening_participation_history_details", new Dictionary<string, string>
				{
					{"screen", "ParticipationHistory"},
					{"event_Type", $"{SelectedParticipationHistoryItem.Model.ParticipationEventType}"}
				});

				_navigateToScreen.StartView(new LinkItem
				{
					Title = "Participation History details",
					Name = "ParticipationHistoryDetail",
					Data = JsonConvert.SerializeObject(SelectedParticipationHistoryItem.Model)
				});
			}

			// The selection is cleared after every tap, whether or not it was set.
			SelectedParticipationHistoryItem = null;
		}
	}
}
