/*
 * Connects provider list screens to the Xamarin.Forms MessagingCenter events that GenericListVM
 * publishes, with each message name suffixed by the list's Title so every list has its own
 * channel. When a list appears, its handler applies any favourite change cached by the details
 * screen, then subscribes a tap handler that fetches full provider details and navigates to them.
 * When it disappears, the tap handler and the disappearing handler remove themselves. The search
 * list also handles sort and refresh by querying the provider service again, and sets a one-second
 * cache flag that makes the model-updated handler return early. This instance is the subscriber in
 * every call, so subscriptions can only be removed through the same controller object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services.Interface;

using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Provider;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;

using Employment.Mobile.MIVELIA.XForms.VMs.Common;

using Newtonsoft.Json;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
    public class ProviderListController
    {
        /// <summary>
        /// Each of these properties asks ServiceFactory again every time it is read; the controller
        /// keeps no fields of its own.
        /// </summary>
        private IProviderService _providerService => ServiceFactory.Resolve<IProviderService>();
        private ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();
        private INavigateToScreen _navigateToScreen => ServiceFactory.Resolve<INavigateToScreen>();
        private IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();
        private ITrackService _trackService => ServiceFactory.Resolve<ITrackService>();

        public void UnSubscribeProviderList()
        {
            // These are the names AssignProviderListMessaging stored under this route-scoped key;
            // if that method never ran on this route, the value is null and nothing is
            // unsubscribed.
            var lastSubscribed = _cacheProvider.Get<List<string>>("ProviderSearch_OnAppearing", CacheClassification.RouteSpecific);

            if (lastSubscribed != null && lastSubscribed.Any())
            {
                foreach (var messageName in lastSubscribed)
                {
                    // MessagingCenter matches on subscriber and message name, so only handlers
                    // registered by this instance are removed.
                    MessagingCenter.Unsubscribe<GenericListVM>(this, messageName);
                }
            }
        }

        /// <summary>
        /// GenericListVM - MessagingCenter events.
        /// </summary>
        /// <param name="genericList"></param>
        public void AssignProviderFavouritesMessaging(GenericList genericList)
        {
            #region - MessagingCenter events -

            // Removing before adding keeps repeated calls for the same Title from stacking
            // duplicate OnAppearing handlers.
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}");

            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}", (sender) =>
            {
                var providerModel = _cacheProvider.Get<ProviderDetails>("ProviderDetails_FavouriteStateChanged", CacheClassification.Model); // Only used when coming back from the profile page.
                if (providerModel != null)
                {
                    // Finds the first row whose Provider has the cached Key; a null sender or null
                    // Items list gives no match and leaves the list unchanged.
                    var vm = sender?.Items?.FirstOrDefault(p => (p.Model.UserData as Provider).Key == providerModel.Key);
                    if (vm != null)
                    {
                        // Only unfavouriting changes this list; a provider that is still a
                        // favourite keeps its row.
                        if (providerModel.IsFavourite == false)
                        {
                            // Need to remove list item as it's no longer a favourite
                            sender.Items.Remove(vm);

                            // With n0 formatting, 1 row left gives "1 favourited provider", while
                            // 0 gives "0 favourited providers" and 1234 gives "1,234 favourited
                            // providers" in an English culture.
                            sender.Description = $"{sender.Items.Count:n0} favourited provider{(sender.Items.Count != 1 ? "s" : string.Empty)}";
                        }
                    }
                }

                // The tap handler is added again on each appearance because the OnDisappearing
                // handler below removes it.
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}", async (a, providerObj) =>
                {
                    // The payload arrives as object; a tap that carries anything other than a
                    // Provider does nothing.
                    var tappedProvider = providerObj as Provider;
                    if (tappedProvider != null)
                    {
                        // 01/12/2018: Needs full Provider details
                        var item = await _providerService.GetProvider(tappedProvider.SiteCode, tappedProvider.ContractType, tappedProvider.SpecialtyType);
                        // The row holds only a summary, so full details are looked up by site
                        // code, contract type and specialty type; a null result shows an alert
                        // instead of navigating.
                        if (item != null)
                        {
                            _trackService.TrackEvent("View Provider Detail", new Dictionary<string, string> { { "key", tappedProvider.Key ?? "" } });

                            // The details screen gets the full provider as JSON text in the link's
                            // Data.
                            var navigationLink = new LinkItem("Provider details", "ProviderDetails") { Data = JsonConvert.SerializeObject(item) };
                            _navigateToScreen.StartView(navigationLink);
                        }
                        else
                        {
                            _messageService.DisplayAlertMessageDialog("Information", "Couldn't find provider details.");
                        }
                    }
                });

                // Unsubscribe when page is not visible.
                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
                // This handler leaves OnAppearing in place, so the next appearance adds the tap
                // and disappearing handlers again.
                MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}", (a) =>
                {
                    MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");

                    MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
                });
            });

            #endregion
        }

        /// <summary>
        /// GenericListVM - MessagingCenter events.
        /// </summary>
        /// <param name="genericList"></param>
        public void AssignProviderListMessaging(GenericList genericList, ProviderSearchCriteria searchCriteria)
        {
            #region - MessagingCenter events -

            // Records the route-scoped message names so UnSubscribeProviderList can remove them
            // later; OnTouched and OnDisappearing rely on OnDisappearing instead, and OnSort and
            // Refresh are replaced when the messaging is assigned again.
            _cacheProvider.Set(
                "ProviderSearch_OnAppearing",
                new List<string> {
                    $"GenericListVM.OnModelUpdated.{genericList.Title}",
                    $"GenericListVM.OnAppearing.{genericList.Title}"
                },
                null,
                CacheClassification.RouteSpecific);

            // As in the favourites list, the old handler for this Title is replaced rather than
            // added alongside.
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}", async (sender) =>
            {
                Log.Verbose($"ProviderListController.MessagingCenter: GenericListVM.OnAppearing.{genericList.Title} event.");
                // Read as CacheClassification.Model, as the favourites list reads it and the
                // details screen stores it.
                var providerModel = _cacheProvider.Get<ProviderDetails>("ProviderDetails_FavouriteStateChanged", CacheClassification.Model); // Only used when coming back from the profile page.
                if (providerModel != null)
                {
                    // Stops at the first matching Key; sender.Items is used without a null check
                    // here.
                    foreach (var vm in sender.Items)
                    {
                        var provider = vm.Model.UserData as Provider;
                        if (provider != null && provider.Key == providerModel.Key)
                        {
                            // Copies the new favourite state onto the row's Provider and stores it
                            // back before the row redraws itself.
                            provider.IsFavourite = providerModel.IsFavourite; // Update model.
                            vm.Model.UserData = provider; // Update model.

                            // After the row is updated the cached change is removed, so later
                            // appearances don't apply it again. If no row matches, the entry stays
                            // in the cache.
                            await vm.UpdateItem();

                            // Clear cache now that we have used it to amend the user list.
                            _cacheProvider.Remove("ProviderDetails_FavouriteStateChanged");

                            Log.Verbose($"ProviderListController.AssignVacancyListMessaging: Updating model for provider with favourite change is now {(provider.IsFavourite ? "favourited" : "unfavourited")} for provider {provider.Key}");

                            break;
                        }
                    }
                }

                // Same tap handling as the favourites list: fetch full details, record a tracking
                // event, then navigate or show an alert.
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}", async (a, providerObj) =>
                {

                    var tappedProvider = providerObj as Provider;
                    if (tappedProvider != null)
                    {
                        // 01/12/2018: Needs full Provider details
                        var item = await _providerService.GetProvider(tappedProvider.SiteCode, tappedProvider.ContractType, tappedProvider.SpecialtyType);
                        if (item != null)
                        {
                            _trackService.TrackEvent("view_provider_detail", new Dictionary<string, string> { { "key", tappedProvider.Key ?? "" } });

                            var navigationLink = new LinkItem("Provider details", "ProviderDetails") { Data = JsonConvert.SerializeObject(item) };
                            _navigateToScreen.StartView(navigationLink);
                        }
                        else
                        {
                            _messageService.DisplayAlertMessageDialog("Information", "Couldn't find provider details.");
                        }
                    }
                });
            });

            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnModelUpdated.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnModelUpdated.{genericList.Title}", (sender) =>
            {
                // Sort and Refresh set this flag for one second. While it is set, any
                // OnModelUpdated for this Title returns before the sort and refresh handlers are
                // replaced.
                if (_cacheProvider.Get<bool>($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}"))
                {
                    return;
                }

                Log.Verbose($"ProviderListController.MessagingCenter: GenericListVM.OnModelUpdated.{genericList.Title} event.");

                #region - GenericListVM.OnSortOrderChanged or GenericListVM.OnSort -

                // Sort and refresh handlers exist only after the first model update for this
                // Title, and each later update replaces them.
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnSort.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnSort.{genericList.Title}", async (genericListVM, sortOrderKey) =>
                {
                    Log.Verbose($"ProviderListController.MessagingCenter: {$"GenericListVM.OnSort"}.{genericList.Title} event SortOrderKey:{sortOrderKey}.");

                    _cacheProvider.Set($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", true, _cacheProvider.OneSecond);

                    // An unrecognised sort key falls back to default(ProviderSearchOrder). Because
                    // searchCriteria is captured and changed here, later refreshes keep the chosen
                    // order.
                    searchCriteria.SortBy = default(ProviderSearchOrder).ParseEnum(sortOrderKey.ToString(), default(ProviderSearchOrder));
                    await UpdateSearchResults(genericListVM, genericList, searchCriteria);
                });

                #endregion

                #region - GenericListVM.Refresh -

                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}");
                // A refresh reruns the search with the same captured criteria, including the last
                // SortBy set by OnSort.
                MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}", async (genericListVM) =>
                {
                    Log.Verbose($"ProviderListController.MessagingCenter: GenericListVM.Refresh.{genericList.Title} event.");

                    _cacheProvider.Set($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", true, _cacheProvider.OneSecond);

                    await UpdateSearchResults(genericListVM, genericList, searchCriteria);
                });

                #endregion
            });

            // Unsubscribe when page is not visible.
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
            // Only the tap handler and this handler are removed here. OnAppearing and
            // OnModelUpdated stay until UnSubscribeProviderList runs or this method is called
            // again.
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}", (sender) =>
            {
                Log.Verbose($"ProviderListController.MessagingCenter: GenericListVM.OnDisappearing.{genericList.Title} event.");

                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");

                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
            });

            #endregion
        }

        /// <summary>
        /// Shared by sort and refresh: runs the search, swaps the view model's Model, then clears
        /// the refreshing flag.
        /// </summary>
        private async Task UpdateSearchResults(GenericListVM genericListVM, GenericList genericList, ProviderSearchCriteria searchCriteria)
        {
            // Reassigning the parameter is local to this method; the closures in
            // AssignProviderListMessaging keep the GenericList object they captured.
            genericList = await _providerService.GetProvidersAsGenericListItems(genericList, searchCriteria);

            genericListVM.Model = genericList;

            // A null Items collection is logged as 0 fetched items.
            Log.Verbose($"ProviderListController.MessagingCenter: Refresh event, fetched { genericListVM.Items?.Count ?? 0 } items.");

            // Waits 350 ms after the model is replaced before clearing the busy state.
            await Task.Delay(350); // Give it a moment before triggering.

            Device.BeginInvokeOnMainThread(() => 
            {
                // default for this bool is false. The flag is cleared in a main-thread callback,
                // so the view model changes on the UI thread even though the awaits above may have
                // resumed elsewhere.
                genericListVM.IsBusyRefreshing = default;
            });
        }
    }
}
