/*
 * Picks list-cell and application-question templates by view-model type, and wires MessagingCenter
 * handlers for job list pages. VacancyListController ties each handler to the list's Title, and it
 * unsubscribes each message just before subscribing to it, so calling a setup method again
 * replaces its handlers instead of adding to them. An OnAppearing handler registers the OnTouched,
 * OnSort and Refresh handlers, and OnDisappearing removes them. Handlers share state through the
 * cache: a session entry naming a vacancy whose favourite state changed, a one-second flag that
 * mutes model-update handling, and the list of message names that UnSubscribeVacancyList removes.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services.Interface;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
    /// <summary>
    /// Returns VacancyListTemplate for VacancyListItemVM items, ProviderListTemplate for
    /// ProviderListItemVM items, and DefaultTemplate for anything else, including null; a template
    /// property left unset yields null.
    /// </summary>
    public class GenericListDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate VacancyListTemplate { get; set; }
        public DataTemplate ProviderListTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is VacancyListItemVM)
            {
                return VacancyListTemplate;
            }

            if (item is ProviderListItemVM)
            {
                return ProviderListTemplate;
            }

            return DefaultTemplate;
        }
    }

    /// <summary>
    /// Holds no state of its own; the handlers it registers use this instance as subscriber, so
    /// only this same instance can unsubscribe them.
    /// </summary>
    public class VacancyListController
    {
        /// <summary>
        /// Each of these properties resolves the service again on every access instead of keeping a
        /// reference.
        /// </summary>
        private Portable.Services.Interface.IVacancyService _vacancyService => ServiceFactory.Resolve<IVacancyService>();
        private ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();
        private INavigateToScreen _navigateToScreen => ServiceFactory.Resolve<INavigateToScreen>();
        private IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();

        /// <summary>
        /// Removes the single-argument handlers whose names AssignVacancyListMessaging stored in
        /// the cache; does nothing if that entry is missing or empty.
        /// </summary>
        public void UnSubscribeVacancyList()
        {
            var messageHandlers = _cacheProvider.Get<List<string>>("VacancySearch_OnAppearing");

            if (messageHandlers != null)
            {
                if (messageHandlers.Any())
                {
                    foreach (var messageHandler in messageHandlers)
                    {
                        MessagingCenter.Unsubscribe<VMs.Common.GenericListVM>(this, messageHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Sets up a favourites list: when the page appears, it drops a vacancy that was
        /// unfavourited on the job details screen, then enables tap-to-open until the page
        /// disappears.
        /// </summary>
        public void AssignVacancyFavouritesMessaging(GenericList genericList)
        {
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}",
            (sender) =>
            {
                // The entry is read from the session cache but not removed here, so every later
                // appearance sees it again until something else removes it.
                var vacancyModel = _cacheProvider.Get<VacancyModel>("JobDetails_FavouriteStateChanged", CacheClassification.Session);

                if (vacancyModel != null)
                {
                    // Update Favourites if appropriate
                    var existingVacancyListItemVM = sender?.Items?.FirstOrDefault(a => a.Model.UserData is JobHistory jobHistory && jobHistory.JobID == vacancyModel.VacancyId);

                    // Only removals happen here: a vacancy that was newly favourited and is not
                    // yet in the list is not added.
                    if (existingVacancyListItemVM != null && !vacancyModel.IsFavourite)
                    {
                        // Vacancy has now been unfavourited, so remove it from the list view
                        sender.Items.Remove(existingVacancyListItemVM);
                        // Plural suffix example: 2 items left gives "2 favourited jobs", 1 gives
                        // "1 favourited job", 0 gives "0 favourited jobs"; the n0 format adds
                        // group separators for large counts.
                        sender.Description = $"{sender.Items.Count:n0} favourited job{(sender.Items.Count != 1 ? "s" : string.Empty)}";
                    }
                }

                Log.Verbose($"{nameof(VacancyListController)}.MessagingCenter: GenericListVM.OnAppearing.{genericList.Title} event.");

                // Tap handling is registered again on each appearance, so taps are handled only
                // between an appearance and the next disappearance.
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}",
                async (a, jobHistoryObj) =>
                {
                    // Any payload that is not a JobHistory is ignored.
                    if (jobHistoryObj is JobHistory jobHistory)
                        {
                            // A null result means the vacancy could not be fetched, and the user
                            // gets an alert instead of navigation.
                            var vacancyResult = await _vacancyService.GetVacancy(jobHistory.JobID);

                            if (vacancyResult != null)
                            {
                                // The job details screen receives the vacancy as JSON in the
                                // link's Data.
                                _navigateToScreen.StartView(new LinkItem("Job details", "JobDetails")
                                { Data = JsonConvert.SerializeObject(vacancyResult)});
                            }
                            else
                            {
                                _messageService.DisplayAlertMessageDialog("Information", "This job is no longer available, it has been filled or closed.", false);
                            }
                        }
            });

                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
                // This handler removes the tap handler and then itself; the OnAppearing handler
                // stays registered.
                MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}",
                (listVM) =>
                {
                    Log.Verbose($"{nameof(VacancyListController)}.MessagingCenter: GenericListVM.OnDisappearing.{genericList.Title} event.");

                    MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
                    MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
                });
            });
        }

        /// <summary>
        /// Sets up a search results list: favourite changes are synced on appearance, and sort and
        /// refresh handlers are registered after each model update.
        /// </summary>
        public void AssignVacancyListMessaging(GenericList genericList, VacancySearchCriteria vacancySearchCriteria)
        {
            // Overwrites any earlier entry, so UnSubscribeVacancyList only knows the names for the
            // list configured most recently.
            _cacheProvider.Set("VacancySearch_OnAppearing", new List<string>()
            {
                $"GenericListVM.OnModelUpdated.{genericList.Title}",
                $"GenericListVM.OnAppearing.{genericList.Title}",
            });

            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{genericList.Title}",
            async (sender) =>
            {
                // Update Favourites if appropriate
                var vacancyModel = _cacheProvider.Get<VacancyModel>("JobDetails_FavouriteStateChanged", CacheClassification.Session);

                if (vacancyModel != null)
                {
                    // Stops at the first matching vacancy; if no item matches, the cache entry is
                    // left in place for another list to consume.
                    foreach (var item in sender.Items)
                    {
                        var data = item.Model.UserData;

                        if (data is VacancySearchModel searchResult && searchResult.VacancyId == vacancyModel.VacancyId)
                        {
                            searchResult.IsFavourite = vacancyModel.IsFavourite;
                            // The updated model is written back before UpdateItem so that the item
                            // refreshes from the new favourite state.
                            item.Model.UserData = searchResult;

                            await item.UpdateItem();
                        
                            // Removing the entry after applying it stops the same change from
                            // being applied again on the next appearance.
                            _cacheProvider.Remove("JobDetails_FavouriteStateChanged", CacheClassification.Session, Base.Portable.Models.Cache.CacheEvictionReason.Other);

                            Log.Verbose($"{nameof(VacancyListController)}.AssignVacancyListMessaging: Updating model for vacancy with favourite change is now {(searchResult.IsFavourite ? "favourited" : "unfavourited")} for vacancy {searchResult.VacancyId}");
                            break;
                        }
                    }
                }
            });

            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnModelUpdated.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnModelUpdated.{genericList.Title}",
            (sender) =>
            {
                // Sort and Refresh set this flag for one second, so model updates arriving within
                // that second return early instead of subscribing the handlers again.
                if (_cacheProvider.Get<bool>($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", CacheClassification.Session))
                {
                    return;
                }

                Log.Verbose($"{nameof(VacancyListController)}.MessagingCenter: GenericListVM.OnModelUpdated.{genericList.Title} event.");

                // OnSort and Refresh exist only after the first model update and are subscribed
                // again on every update that is not muted.
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnSort.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM, object>(this, $"GenericListVM.OnSort.{genericList.Title}",
                async (genericListVM, sortOrderKey) =>
                {
                    Log.Verbose($"{nameof(VacancyListController)}.MessagingCenter: GenericListVM.OnSort.{genericList.Title} event SortOrderKey:{sortOrderKey}.");

                    // Set before the fetch so the model update it triggers falls inside the
                    // one-second mute window.
                    _cacheProvider.Set($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", true, _cacheProvider.OneSecond, CacheClassification.Session);
                    // This changes the vacancySearchCriteria captured by the closure, so later
                    // Refresh events reuse the sort that was chosen here.
                    vacancySearchCriteria.Sort = default(VacancySearchOrder).ParseEnum(sortOrderKey.ToString(), default(VacancySearchOrder));
                    await UpdateSearchResults(genericListVM, genericList, vacancySearchCriteria);
                });

                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}");
                MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}",
                async (genericListVM) =>
                {
                    Log.Verbose($"{nameof(VacancyListController)}.MessagingCenter: GenericListVM.Refresh.{genericList.Title} event.");
                    // Same mute as in OnSort, so a refresh does not subscribe the handlers again.
                    _cacheProvider.Set($"GenericListOnUpdate_Ignore_Partial.{genericList.Title}", true, _cacheProvider.OneSecond, CacheClassification.Session);
                    await UpdateSearchResults(genericListVM, genericList, vacancySearchCriteria);
                });
            });

            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{genericList.Title}",
            (sender) =>
            {
                Log.Verbose($"{nameof(VacancyListController)}.MessagingCenter: GenericListVM.OnDisappearing.{genericList.Title} event.");

                // OnModelUpdated and OnAppearing stay subscribed here; only UnSubscribeVacancyList
                // removes them.
                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{genericList.Title}");
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnSort.{genericList.Title}");
                MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{genericList.Title}");
            });
        }

        /// <summary>
        /// Fetches the list again with the current criteria, assigns it to the view model, and then
        /// ends the pull-to-refresh busy state.
        /// </summary>
        private async Task UpdateSearchResults(GenericListVM genericListVM, GenericList genericList, VacancySearchCriteria vacancySearchCriteria)
        {
            // This only rebinds the local parameter; the GenericList held by the subscribing
            // closures keeps pointing at the original object.
            genericList = await _vacancyService.GetVacanciesAsGenericListItems(genericList, vacancySearchCriteria);

            genericListVM.Model = genericList;

            Log.Verbose($"{nameof(VacancyListController)}.MessagingCenter: Refresh event, fetched {genericListVM.Items?.Count ?? 0} items.");

            // The busy flag is cleared 350 ms after the model is set, and the clearing is
            // marshalled to the main thread because the await may not resume there.
            await Task.Delay(350);
            Device.BeginInvokeOnMainThread(() => { genericListVM.IsBusyRefreshing = false; });
        }
    }
}

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
    /// <summary>
    /// Uses QuestionTextTemplate for any item that is neither a QuestionYesNoVM nor a
    /// QuestionSelectChoiceVM, null included.
    /// </summary>
    public class ApplyForJobDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate QuestionYesNoTemplate { get; set; }
        public DataTemplate QuestionTextTemplate { get; set; }
        public DataTemplate QuestionSelectChoiceTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var result = this.QuestionTextTemplate;

            if (item is QuestionYesNoVM)
            {
                result = this.QuestionYesNoTemplate;
            }
            else if (item is QuestionSelectChoiceVM)
            {
                result = this.QuestionSelectChoiceTemplate;
            }

            return result;
        }
    }
}
