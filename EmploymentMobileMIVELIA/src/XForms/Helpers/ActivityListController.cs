/*
 * Connects a GenericListVM list screen to activity search through MessagingCenter messages whose
 * names end with the list title. AssignActivityListMessaging registers handlers for appearance,
 * model updates and disappearance, and those handlers in turn register handlers for taps, sorting
 * and refreshing. A tap loads the activity's details, records a tracking event and opens the
 * details page. A sort or refresh updates the shared searchCriteria and reloads through
 * UpdateSearchResults. A one-second cache flag, keyed by title, makes the model-update handler
 * skip re-registration right after a reload.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
    public class ActivityListController
    {
        /// <summary>
        /// Each service property calls ServiceFactory.Resolve on every access rather than holding a
        /// stored reference.
        /// </summary>
        ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();
        IActivityService _activityService => ServiceFactory.Resolve<IActivityService>();
        ITrackService _trackService => ServiceFactory.Resolve<ITrackService>();
        INavigateToScreen _navigateToScreen => ServiceFactory.Resolve<INavigateToScreen>();
        IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();
        ActivityDetailsController _activityDetailsController => ServiceFactory.Resolve<ActivityDetailsController>();

        /// <summary>
        /// Removes only the two handlers whose names AssignActivityListMessaging cached, which are
        /// OnModelUpdated and OnAppearing; the tap, sort, refresh and disappearance handlers stay
        /// in place.
        /// </summary>
        public void UnSubscribeActivityList()
        {
            // The cache key is not per title, so it holds only the names from the latest
            // AssignActivityListMessaging call; a null or empty list makes this a no-op.
            var subNames = _cacheProvider.Get<List<string>>("ActivitySearch_OnAppearing");
            if (subNames != null && subNames.Any())
            {
                foreach (var subName in subNames)
                {
                    MessagingCenter.Unsubscribe<GenericListVM>(this, subName);
                }
            }
        }

        /// <summary>
        /// searchCriteria is captured by the sort and refresh handlers and changed in place, so it
        /// carries state between messages.
        /// </summary>
        public void AssignActivityListMessaging(GenericList genericList, ActivitySearchCriteria searchCriteria)
        {
            _cacheProvider.Set("ActivitySearch_OnAppearing", new List<string>
            {
                $"GenericListVM.OnModelUpdated.{genericList.Title}",
                $"GenericListVM.OnAppearing.{genericList.Title}",
            });

            // Unsubscribing this instance before each Subscribe keeps one handler per message, so
            // calling this method again replaces handlers instead of stacking duplicates.
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}", async (sender) =>
           {
               Serilog.Log.Verbose($"ActivityListController.MessagingCenter: GenericListVM.OnAppearing.{genericList.Title} event.");

               MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
               MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}", async (_, activityObj) =>
               {
                   if (activityObj is ActivityModel activityModel)
                   {
                       var detailsAndMap = await _activityDetailsController.GetActivityDetails(activityModel);
                       // A null result shows an alert instead of navigating and records no
                       // tracking event.
                       if (detailsAndMap != null)
                       {
                           _trackService.TrackEvent("view_activity_detail", new Dictionary<string, string>
                           {
                               {"id", $"{activityModel.Id}"},
                               {"activity_name", activityModel.Name ?? ""},
                               {"source", "activity_list"}
                           });

                           // The page receives the details as a JSON string in Data, not as the
                           // object itself.
                           _navigateToScreen.StartView(new LinkItem("Details and Map", "DetailsAndMapPage")
                           {
                               Data = JsonConvert.SerializeObject(detailsAndMap)
                           });
                       }
                       else
                       {
                           _messageService.DisplayAlertMessageDialog("Information", "Couldn't find activity details.");
                       }
                   }
               });
           });

            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnModelUpdated.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnModelUpdated.{genericList.Title}", async (sender) =>
            {
                // For one second after a sort or refresh sets this flag, model updates return here
                // without re-registering the sort and refresh handlers.
                if (_cacheProvider.Get<bool>($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}"))
                {
                    return;
                }

                Serilog.Log.Verbose($"ActivityListController.MessagingCenter: GenericListVM.OnModelUpdated.{genericList.Title} event.");

                // The sort and refresh handlers exist only after a model update has been received.
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnSort.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnSort.{genericList.Title}", async (genericListVM, sortOrderKey) =>
                {
                    Serilog.Log.Verbose($"ActivityListController.MessagingCenter: {$"GenericListVM.OnSort."}{genericList.Title} event SortOrderKey:{sortOrderKey}.");
                    // The flag is set before the reload, so any OnModelUpdated message in the next
                    // second is skipped.
                    _cacheProvider.Set($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", true, _cacheProvider.OneSecond);
                    // sortOrderKey is turned into text and parsed with None as the default; since
                    // searchCriteria is shared, a later Refresh keeps this order.
                    searchCriteria.SortBy = ExtensionMethods.ParseEnum(ActivitySearchOrder.None, $"{sortOrderKey}");
                    await UpdateSearchResults(genericListVM, genericList, searchCriteria);
                });
                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}", async (genericListVM) =>
                {
                    Serilog.Log.Verbose($"ProviderListController.MessagingCenter: GenericListVM.Refresh.{genericList.Title} event.");
                    _cacheProvider.Set($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", true, _cacheProvider.OneSecond);
                    await UpdateSearchResults(genericListVM, genericList, searchCriteria);
                });
            });

            // This handler is registered once per AssignActivityListMessaging call. After it has
            // run, later appearances re-add the tap handler but not this one, so that tap handler
            // stays subscribed.
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
            // Removes the tap handler and itself. OnAppearing and OnModelUpdated stay until
            // UnSubscribeActivityList is called.
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}", (sender) =>
            {
                Serilog.Log.Verbose($"ActivityListController.MessagingCenter: GenericListVM.OnDisappearing.{genericList.Title} event.");

                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
            });
        }
        async Task UpdateSearchResults(GenericListVM genericListVM, GenericList genericList, ActivitySearchCriteria searchCriteria)
        {
            // Reassigning genericList changes only this local reference; the closures keep passing
            // the originally captured list to the service.
            genericList = await _activityService.GetActivitiesAsGenericListItems(genericList, searchCriteria);
            genericListVM.Model = genericList;
            Serilog.Log.Verbose($"ProviderListController.MessagingCenter: Refresh event, fetched {genericListVM.Items?.Count ?? 0} items.");

            //delay to give the animation some 'feel'
            await Task.Delay(350);
            // IsBusyRefreshing is cleared on the main thread because code after the awaits is not
            // guaranteed to run there.
            Device.BeginInvokeOnMainThread(() =>
            {
                genericListVM.IsBusyRefreshing = false;
            });
        }
    }
}
