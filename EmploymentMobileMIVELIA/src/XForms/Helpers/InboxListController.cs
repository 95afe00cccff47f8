/*
 * Connects a GenericListVM inbox list to MessagingCenter messages whose names end with the list
 * title. Each appearance registers handlers for taps, refresh and disappearance, and the
 * disappearance handler removes all three, leaving only the appearance handler. A tap opens the
 * InboxMessage screen with the message serialized to JSON. A refresh reloads the list from the
 * inbox service and then clears the view model's refreshing flag.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services.Interface;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
    public class InboxListController
    {
        INavigateToScreen _navigateToScreen => ServiceFactory.Resolve<INavigateToScreen>();
        IInboxService _inboxService => ServiceFactory.Resolve<IInboxService>();
        ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();

        /// <summary>
        /// Unsubscribing first keeps a single appearance handler per title for this instance when
        /// the method is called repeatedly.
        /// </summary>
        public void AssignInboxListMessaging(GenericList genericList)
        {
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}", (sender) =>
            {
                Serilog.Log.Verbose($"InboxListController.MessagingCenter: GenericListVM.OnAppearing.{genericList.Title} event.");

                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}", async (_, inboxMessageObj) =>
                {
                    // Items that are not InboxMessage are ignored, and the app navigates without
                    // any further check or tracking.
                    if (inboxMessageObj is InboxMessage inboxMessage)
                    {
                        _navigateToScreen.StartView(new LinkItem("Open InboxMessage", "InboxMessage")
                        {
                            Data = JsonConvert.SerializeObject(inboxMessage)
                        });
                    }
                });

                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}", async (genericListVM) =>
                {
                    Serilog.Log.Verbose($"InboxListController.MessagingCenter: GenericListVM.Refresh.{genericList.Title} event.");
                    // This sets the same title-keyed, one-second flag that
                    // ActivityListController's model-update handler checks; this class never reads
                    // it.
                    _cacheProvider.Set($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", true, _cacheProvider.OneSecond);
                    await UpdateSearchResults(genericListVM, genericList);
                });

                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}", (_) =>
                {
                    Serilog.Log.Verbose($"InboxListController.MessagingCenter: GenericListVM.OnDisappearing.{genericList.Title} event.");

                    // Refresh is removed as well, so a refresh message sent while the list is
                    // hidden has no handler until the next appearance.
                    MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
                    MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}");
                    MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
                });
            });
        }
        async Task UpdateSearchResults(GenericListVM genericListVM, GenericList genericList)
        {
            // The incoming genericList is replaced outright by GetGenericList(false), so its
            // contents play no part in the request.
            genericList = await _inboxService.GetGenericList(false);
            genericListVM.Model = genericList;
            Serilog.Log.Verbose($"InboxListController.MessagingCenter: Refresh event, fetched {genericListVM.Items?.Count ?? 0} items.");

            //delay to give the animation some 'feel'
            await Task.Delay(350);
            // The flag is cleared on the main thread after the 350 ms pause, since code after the
            // awaits may not be running there.
            Device.BeginInvokeOnMainThread(() =>
            {
                genericListVM.IsBusyRefreshing = false;
            });
        }
    }
}
