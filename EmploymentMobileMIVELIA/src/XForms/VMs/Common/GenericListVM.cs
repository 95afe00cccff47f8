/*
 * Backs a configurable list screen: it takes a GenericList model, builds one item view model per
 * entry and pushes list-wide settings (separator, fixed height, cell style, placeholder images)
 * down to every item. The item view model type is chosen from the first entry's UserData.
 * Communication with the hosting page goes through MessagingCenter messages whose keys end in the
 * list's Title, for model updates, touches, refreshes, appearing and disappearing, so subscribers
 * must use the same Title. Tapping an item with UserData opens a screen for that data. Pull to
 * refresh tracks an event, sends the refresh message and clears the busy flag after a short pause.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Models.Forms;
using Serilog;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
	public class GenericListVM : BaseViewModel<GenericList>
	{
		#region Properties

		ObservableCollection<GenericListItemVM> _items;
		GenericListItemVM _selectedItem;
		bool _hasSeperator = true;
        public string _seperatorColor = "#7E7E7E";
		string _noItemsInList;
		bool _canSort;
		ItemSizingStrategy _itemSizingStrategy;		
		int _fixedItemHeight;		
		string _description;
		string _listHeaderLeft;
		string _listHeaderRight;
		bool _isPullToRefreshEnabled = true;
		string _cellStyle;
		bool _isBusyRefreshing;

		/// <summary>
		/// Turns the bool into the Xamarin.Forms enum that the list's separator binding needs.
		/// </summary>
		public SeparatorVisibility SeparatorVisibility => HasSeperator ? SeparatorVisibility.Default : SeparatorVisibility.None;
		/// <summary>
		/// A null collection counts as empty.
		/// </summary>
		public bool HasItems => Items?.Any() ?? false;
		public bool HasHeader => !string.IsNullOrEmpty(Description) || !string.IsNullOrEmpty(ListHeaderLeft) || !string.IsNullOrEmpty(ListHeaderRight);
		/// <summary>
		/// The sub header needs text in at least one column; a Description alone gives a header but
		/// no sub header.
		/// </summary>
		public bool HasSubHeader => !string.IsNullOrEmpty(ListHeaderLeft) || !string.IsNullOrEmpty(ListHeaderRight);

		/// <summary>
		/// Every read creates a new Command that runs OnSelectedItem on the current SelectedItem.
		/// </summary>
		public ICommand SelectionChangedCommand => new Command(() => OnSelectedItem());
		public ICommand PullToRefreshCommand { get; set; }

		public bool CircumventAuthorization { get; set; }

		public bool IsPullingToRefreshNow { get; set; }

		public ObservableCollection<GenericListItemVM> Items
		{
			get => _items;
			set
			{
				// Replacing the collection re-applies list settings to its items and raises
				// HasItems; adding to or removing from the same collection through this setter
				// does not.
				if (SetProperty(ref _items, value))
				{
					UpdateListItemProperties();
					OnPropertyChanged(nameof(HasItems));
				}
			}
		}
		public GenericListItemVM SelectedItem
		{
			get => _selectedItem;
			set => SetProperty(ref _selectedItem, value);
		}
		public string NoItemsInList
		{
			get => _noItemsInList;
			set => SetProperty(ref _noItemsInList, value);
		}
		public bool CanSort
		{
			get => _canSort;
			set => SetProperty(ref _canSort, value);
		}
		public ItemSizingStrategy ItemSizingStrategy
		{
			get => _itemSizingStrategy;
			set
			{
				// Each list-wide display setting re-applies itself to all existing items when it
				// changes.
				if (SetProperty(ref _itemSizingStrategy, value))
				{
					UpdateListItemProperties();
				}
			}
		}
		public int FixedItemHeight
		{
			get => _fixedItemHeight;
			set
			{
				if (SetProperty(ref _fixedItemHeight, value))
				{
					UpdateListItemProperties();
				}
			}
		}
		public string Description
		{
			get => _description;
			set
			{
				if (SetProperty(ref _description, value))
				{
					OnPropertyChanged(nameof(HasHeader));
					OnPropertyChanged(nameof(HasSubHeader));
				}
			}
		}
		public string ListHeaderLeft
		{
			get => _listHeaderLeft;
			set
			{
				if (SetProperty(ref _listHeaderLeft, value))
				{
					OnPropertyChanged(nameof(HasHeader));
					OnPropertyChanged(nameof(HasSubHeader));
				}
			}
		}
		public string ListHeaderRight
		{
			get => _listHeaderRight;
			set
			{
				if (SetProperty(ref _listHeaderRight, value))
				{
					OnPropertyChanged(nameof(HasHeader));
					OnPropertyChanged(nameof(HasSubHeader));
				}
			}
		}
		public bool HasSeperator
		{
			get => _hasSeperator;
			set
			{
				if (SetProperty(ref _hasSeperator, value))
				{
					UpdateListItemProperties();
					OnPropertyChanged(nameof(SeparatorVisibility));
				}
			}
		}
		public string SeperatorColor
		{
			get => _seperatorColor;
			set
			{
				if (SetProperty(ref _seperatorColor, value))
				{
					UpdateListItemProperties();
				}
			}
		}
		public string CellStyle
		{
			get => _cellStyle;
			set
			{
				if (SetProperty(ref _cellStyle, value))
				{
					UpdateListItemProperties();
				}
			}
		}
		public bool IsBusyRefreshing
		{
			get => _isBusyRefreshing;
			set => SetProperty(ref _isBusyRefreshing, value);
		}
		public bool IsPullToRefreshEnabled
		{
			get => _isPullToRefreshEnabled;
			set => SetProperty(ref _isPullToRefreshEnabled, value);
		}

		#endregion

		public GenericListVM()
        {
            // Runs only while pull to refresh is enabled; Refresh just sends a message, so the
            // reload itself is done by whatever subscribes to it.
            PullToRefreshCommand = new Command(async () =>
            {
                if (IsPullToRefreshEnabled)
                {
                    Log.Verbose("GenericListVM.PullToRefresh: User initiated pull to refresh on list, performing refresh");

                    // The tracked event names this view model as the screen and the list's Title
                    // as the purpose.
                    _trackService.TrackEvent("Pull_to_refresh", new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "screen", nameof(GenericListVM) },
                        { "purpose", Title }
                    });

                    await Refresh();

                    // Trigger animation and then stop refreshing
                    await Task.Delay(200);
                    IsBusyRefreshing = false;
                }
            });

			// Design-time preview: random headers, separator and two to four sample rows.
			if (DesignMode.IsDesignModeEnabled)
			{
				if (Utilities.RandomBool(0.5))
					Description = Utilities.GenerateSentences(1, " ");
				if (Utilities.RandomBool(0.5))
					ListHeaderLeft = Utilities.RandomWords(3, 7);
				if (Utilities.RandomBool(0.5))
					ListHeaderRight = Utilities.GenerateWords(1);
				HasSeperator = Utilities.RandomBool(0.5);
				NoItemsInList = "There are no items in the list today.";
				if (Utilities.RandomBool(0.7))
				{
					var isVacancyList = Utilities.RandomBool(0.3);
					var isProviderList = Utilities.RandomBool(0.3);
					Items = new ObservableCollection<GenericListItemVM>();
					// The bound is drawn anew on each pass, so at least 2 rows are made and the
					// loop can never pass 4.
					for (int i = 0; i < Constants.Random.Next(3) + 2; i++)
					{
						// A vacancy list wins over a provider list when both random flags are set.
						Items.Add(
							!isVacancyList
								? (isProviderList ? (GenericListItemVM)new ProviderListItemVM() : (GenericListItemVM)new GenericListItemVM())
								: new VacancyListItemVM()
							);
					}
				}
			}
		}

		/// <summary>
		/// List settings are copied before the items, so the new items pick up the current
		/// separator, height and style. Items are replaced only when the model has at least one
		/// entry; a null or empty model list keeps the previous items. The child pages are then
		/// rebuilt from the new items.
		/// </summary>
		protected async override Task ModelUpdated()
		{
			if (Model != null)
			{
				Title = Model.Title;
				CanSort = Model.CanSort;
				Description = Model.Description;
				ListHeaderLeft = Model.ListHeaderLeft;
				ListHeaderRight = Model.ListHeaderRight;
				HasSeperator = Model.HasSeperator;
				SeperatorColor = Model.SeperatorColor;
				IsPullToRefreshEnabled = Model.IsPullToRefreshEnabled;
				NoItemsInList = Model.NoItemsInList;
				FixedItemHeight = Model.FixedItemHeight;
				CellStyle = Model.CellStyle;
				if (Model.Items?.Any() == true)
				{					
					Items = FetchItemModels(Model.Items);
					UpdateListItemProperties();
					await RemoveAllVMPages();
					foreach (var item in Items)
						await AddAndInitVMPage(item);
				}
			}
			// Sent even when Model is null; with a null Title the key ends right after the last
			// dot.
			MessagingCenter.Send(this, $"GenericListVM.OnModelUpdated.{Title}");
		}

		void OnSelectedItem()
		{
			// Items without UserData have nowhere to navigate to, so a tap on them is ignored.
			if (SelectedItem?.Model?.UserData != null)
			{
				// A cache flag that lives one second drops repeated selections, such as a double
				// tap. Its key is fixed, so a tap in any list blocks all lists for that second.
				if(_cacheProvider.Get<bool>("GenericList_OnOpen_Partial."))
				{
					return;
				}
				_cacheProvider.Set("GenericList_OnOpen_Partial.", true, _cacheProvider.OneSecond);
				Log.Verbose($"GenericListVM.SelectedItem: Selected {SelectedItem.Title}");
				
					_trackService.TrackEvent("generic_list_open", new Dictionary<string, string>
					{
						{ "screen", nameof(GenericListVM) },
						{ "purpose", Title }
					});
				

				// Subscribers receive the item's UserData before the screen for it is opened.
				MessagingCenter.Send(this, $"GenericListVM.OnTouched.{Title}", SelectedItem.Model.UserData);

				_navigateToScreen.OpenScreen(SelectedItem.Model.UserData);

				// Clearing the selection lets the same row be tapped again; the selection change
				// this causes finds no UserData and returns at once.
				SelectedItem = null;
			}
		}

		public override async Task Refresh() => MessagingCenter.Send(this, $"GenericListVM.Refresh.{Title}");

		public async override Task OnDisappearing() => MessagingCenter.Send(this, $"GenericListVM.OnDisappearing.{Title}");

		public async override Task OnAppearing() => MessagingCenter.Send(this, $"GenericListVM.OnAppearing.{Title}");

		/// <summary>
		/// Overwrites each item's separator, colour, height, style and placeholder images with the
		/// list's values. The placeholder images come from the list model, not from each item's
		/// model.
		/// </summary>
		private void UpdateListItemProperties()
		{
			if (HasItems)
			{
				foreach (var item in Items)
				{
					item.HasSeperator = HasSeperator;
					item.SeperatorColor = SeperatorColor;
					item.FixedHeight = FixedItemHeight;
					item.CellStyle = CellStyle;
                    item.LoadingImageSource = Model.LoadingImage;
                    item.ErrorImageSource = Model.ErrorImage;
				}
				// The last row never gets a separator; for example, with three rows and
				// HasSeperator true only the first two show one. Through the item setter the last
				// item's model is set to false too.
				Items.LastOrDefault().HasSeperator = false;
			}
		}

		/// <summary>
		/// The type is decided by the first entry's UserData alone, and every entry gets that same
		/// type. The list must not be empty, which ModelUpdated checks before calling this.
		/// </summary>
		private ObservableCollection<GenericListItemVM> FetchItemModels(List<GenericListItem> items)
		{
			ObservableCollection<GenericListItemVM> newItems = null;
			switch (items.FirstOrDefault().UserData)
			{
				case VacancySearchModel vac:
					newItems = new ObservableCollection<GenericListItemVM>(items?.Select(li => new VacancyListItemVM() { Model = li }));
					break;
				case Provider provider:
					newItems = new ObservableCollection<GenericListItemVM>(items?.Select(li => new ProviderListItemVM() { Model = li }));
					break;
				default:
					newItems = new ObservableCollection<GenericListItemVM>(items?.Select(li => new GenericListItemVM() { Model = li }));
					break;
			}
			return newItems;
		}
	}
}
