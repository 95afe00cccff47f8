/*
 * Shows a generic list page whose content arrives as JSON through LoadMenuData. The text is
 * deserialized into a GenericList, each item's user data is converted to its declared type, and
 * the model is handed to the page's view model. When the list can be sorted, the sort keys become
 * checkable entries under the sort-by menu item. Picking one of those entries sends the matching
 * sort value to the view model over MessagingCenter.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Models.Forms;
using Newtonsoft.Json;
using Serilog;
using Xamarin.Forms;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "")]
	public class GenericListActivity : XFBaseActivity
	{
		// We need this in here since it's supposed to be a sub menu for Sort by
		// Since there are no events for that the xml can hook into we have to do this
		private IMenu _popupMenu;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			Page = new GenericListPage();
			base.OnCreate(savedInstanceState);
		}

		public override void LoadMenuData(string data)
		{
			// Empty or non-JSON data is ignored, and the view model stays as it was.
			if (!string.IsNullOrEmpty(data) && Utilities.IsJson(data))
			{
				var model = JsonConvert.DeserializeObject<GenericList>(data);
				if (model != null)
				{
					var vm = (Page as GenericListPage).VM;
					if (model.Items?.Any() == true)
					{
						foreach (var item in model.Items)
						{
							// After the first pass UserData is only a generic JSON value, so its
							// text is deserialized again into the type given by UserDataType.
							item.UserData = JsonConvert.DeserializeObject(item.UserData.ToString(), item.UserDataType);
						}
					}

					vm.Model = model;
					Title = vm.Title;

					if (model.CanSort && model.SortBy?.Any() == true)
					{
						CreateNotificationBar(model.SortBy);
					}
				}
			}
		}

		protected void CreateNotificationBar(Dictionary<string, object> sortBy)
		{
			// Nothing is added if the options menu has not been created yet.
			if (_popupMenu != null)
			{
				var sortMenu = _popupMenu.FindItem(Resource.Id.generic_list_menu_sort_by);
				if (sortMenu != null)
				{
					sortMenu.SetVisible(true);
					int order = 0;
					foreach (string key in sortBy.Keys)
					{
						// Each item id is the key's position in SortBy.Keys, and its sort order is
						// one more, so the first key gets id 0 and order 1. OnOptionsItemSelected
						// uses that id to find the key again.
						var item = sortMenu.SubMenu.Add(Resource.Id.adjusted_actions_group, order++, order, key);
						if (item != null)
						{
							item.SetCheckable(true);
						}
					}
					sortMenu.SubMenu.SetGroupCheckable(Resource.Id.adjusted_actions_group, true, true);
				}
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.generic_list, menu);
			_popupMenu = menu;

			return base.OnCreateOptionsMenu(_popupMenu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				OnBackPressed();
			}
			else if (item.ItemId != Resource.Id.generic_list_menu_sort_by && !_cacheProvider.Get<bool>("NavBar_ActioningButton"))
			{
				// Sets a one-second flag, and other selections apart from home and sort-by are
				// ignored until it expires.
				_cacheProvider.Set("NavBar_ActioningButton", true, absoluteExpiry: _cacheProvider.OneSecond);

				var vm = (Page as GenericListPage).VM;
				var key = vm.Model.SortBy.Keys.ElementAtOrDefault(item.ItemId);
				if (!string.IsNullOrEmpty(key))
				{
					item.SetChecked(true);
					var value = vm.Model.SortBy[key];
					Log.Verbose($"GenericListActivity.OnOptionsItemSelected: Sending message to sort list {vm.Title} for key {key} with value {value}");
					MessagingCenter.Send(vm, $"GenericListVM.OnSort.{vm.Title}", value);
				}
			}

			return true;
		}
	}
}
