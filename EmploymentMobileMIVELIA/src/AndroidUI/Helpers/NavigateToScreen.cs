/*
 * Routes a model object to the screen that shows it and forwards plain navigation calls.
 * OpenScreen switches on the runtime type of its argument. For career profile view models it
 * starts a native activity and places the model in the cache under a fixed key as a one-time
 * entry. Other types become a LinkItem for the resolved INavigationService, usually with the model
 * serialised to JSON. The target activity reads a one-time entry back through GetViewModel, which
 * removes it after reading. The Activity in use is taken on every access from ITopMostViewService,
 * preferring FormContext over view.
 */
using Android.App;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using Intent = Android.Content.Intent;
using ServiceFactory = Employment.Mobile.Base.Portable.IoC.ServiceFactory;

namespace Employment.Mobile.MIVELIA.AndroidUI.Helpers
{
    public class NavigateToScreen : INavigationService, INavigateToScreen
    {
        /// <summary>
        /// Resolved once when the object is constructed, while the tracking, cache and navigation
        /// services below are resolved again on every property access.
        /// </summary>
        private ITopMostViewService _topMostViewService = ServiceFactory.Resolve<ITopMostViewService>();

        /// <summary>
        /// Returns null when both FormContext and view are null; a non-null object that is not an
        /// Activity makes the cast throw InvalidCastException.
        /// </summary>
        private Activity Activity
        {
            get
            {
                object context = _topMostViewService?.FormContext;
                if (context == null)
                {
                    context = _topMostViewService?.view;
                }

                return (Activity)context;
            }
        }

        private ITrackService _trackService
        {
            get { return ServiceFactory.Resolve<ITrackService>(); }
        }

        private ICacheProvider _cacheProvider
        {
            get { return ServiceFactory.Resolve<ICacheProvider>(); }
        }

        private INavigationService _navigationService
        {
            get { return ServiceFactory.Resolve<INavigationService>(); }
        }

        /// <summary>
        /// Looks for a hosted page on an XFBaseActivity first, then on CareerProfileActivity and
        /// JobSeekerDashboardActivity; returns null when none match or when the page is not a T.
        /// </summary>
        public T GetPage<T>()
            where T : class
        {
            var page = (_topMostViewService.FormContext as XFBaseActivity)?.Page;
            if (page == null)
            {
                if (_topMostViewService.FormContext is CareerProfileActivity)
                {
                    page = (_topMostViewService.FormContext as CareerProfileActivity)?.Page;
                }
                else if (_topMostViewService.FormContext is JobSeekerDashboardActivity)
                {
                    page = (_topMostViewService.FormContext as JobSeekerDashboardActivity)?.Page;
                }
            }

            return page as T;
        }

        /// <summary>
        /// The default key is the type name, e.g. "WorkHistoryVM", while OpenScreen stores under
        /// keys such as "NavigateToCareerProfile.WorkHistory", so screens opened that way must pass
        /// that key explicitly.
        /// </summary>
        public T GetViewModel<T>(string cacheKey = null)
            where T : new()
        {
            if (string.IsNullOrEmpty(cacheKey))
            {
                cacheKey = typeof(T).Name;
            }

            var cacheClassification = Base.Portable.Models.CacheClassification.OneTime;
            var result = _cacheProvider.Get<T>(cacheKey, cacheClassification);

            // Removing right after reading makes the value one-shot: a second call with the same
            // key returns whatever the cache gives for a missing entry.
            _cacheProvider.Remove(cacheKey, cacheClassification, CacheEvictionReason.Removed);
            return result;
        }

        /// <summary>
        /// Does nothing at all when no Activity is available. Branches that start an activity only
        /// set intent and trackName; the event and StartActivity happen together after the type
        /// chain. The other branches track and navigate inside themselves.
        /// </summary>
        public void OpenScreen<T>(T data)
            where T : new()
        {
            if (Activity != null)
            {
                var trackName = string.Empty;
                Intent intent = null;
                // The provider travels as JSON in the LinkItem's Data, so the ProviderDetails view
                // must deserialise the same contract type.
                if (data is ProviderContract provider)
                {
                    _trackService.TrackEvent(
                        "Transfer view Provider Detail",
                        new Dictionary<string, string> { { "sitecode", $"{provider.SiteCode}" } });
                    _navigationService.StartView(new LinkItem
                    {
                        Title = "Provider Details",
                        Name = "ProviderDetails",
                        Data = JsonConvert.SerializeObject(provider)
                    });
                }
                else if (data is NudgeMessage nudge)
                {
                    ServiceFactory.Resolve<INudgeService>().OpenNudgeMessage(nudge, false);
                }
                else if (data is EducationHistoryVM education)
                {
                    trackName = "Open EducationHistory";
                    intent = new Intent(Activity, typeof(EducationHistoryActivity));

                    // The key must match the one the EducationHistory screen passes to
                    // GetViewModel, and the entry uses the cache's ThirtySeconds lifetime as a
                    // OneTime entry, so it is removed on first read.
                    _cacheProvider.Set("NavigateToCareerProfile.EducationHistory", education, _cacheProvider.ThirtySeconds, Base.Portable.Models.CacheClassification.OneTime);
                }
                else if (data is WorkHistoryVM workHistory)
                {
                    trackName = "Open WorkHistory";
                    intent = new Intent(Activity, typeof(WorkHistoryActivity));
                    _cacheProvider.Set("NavigateToCareerProfile.WorkHistory", workHistory, _cacheProvider.ThirtySeconds, Base.Portable.Models.CacheClassification.OneTime);
                }
                else if (data is LicenceVM licence)
                {
                    trackName = "Open Licence";
                    intent = new Intent(Activity, typeof(LicenceActivity));
                    _cacheProvider.Set("NavigateToCareerProfile.Licences", licence, _cacheProvider.ThirtySeconds, Base.Portable.Models.CacheClassification.OneTime);
                }
                else if (data is SkillVM skill)
                {
                    trackName = "Open Skill";
                    intent = new Intent(Activity, typeof(SkillActivity));
                    _cacheProvider.Set("NavigateToCareerProfile.Skills", skill, _cacheProvider.ThirtySeconds, Base.Portable.Models.CacheClassification.OneTime);
                }
                else if (data is LocationVM location)
                {
                    trackName = "Open Location";
                    intent = new Intent(Activity, typeof(LocationActivity));
                    _cacheProvider.Set("NavigateToCareerProfile.Location", location, _cacheProvider.ThirtySeconds, Base.Portable.Models.CacheClassification.OneTime);
                }
                else if (data is OccupationVM occupation)
                {
                    trackName = "Open Occupation";
                    intent = new Intent(Activity, typeof(OccupationActivity));
                    _cacheProvider.Set("NavigateToCareerProfile.Occupation", occupation, _cacheProvider.ThirtySeconds, Base.Portable.Models.CacheClassification.OneTime);
                }
                else if (data is NewsItem newsItem)
                {
                    _trackService.TrackEvent(
                        "View News Detail",
                        new Dictionary<string, string> { { "articleid", $"{newsItem.PageID}" } });
                    // Stored as Generic rather than OneTime, so the detail screen can read it more
                    // than once. The link carries only the cache key.
                    _cacheProvider.Set("NewsArticle.Details", newsItem, _cacheProvider.ThirtySeconds, Base.Portable.Models.CacheClassification.Generic);
                    // Here Data holds the cache key instead of the article, so the NewsDetail view
                    // looks the item up in the Generic cache.
                    _navigationService.StartView(new LinkItem
                    {
                        Title = "News Details",
                        Name = "NewsDetail",
                        Data = "NewsArticle.Details"
                    });
                }
                else if (data is VacancySearchModel vacancy)
                {
                    _trackService.TrackEvent(
                        "View Job Detail",
                        new Dictionary<string, string> { { "jobid", $"{vacancy.VacancyId}" } });
                    _navigationService.StartView(new LinkItem
                    {
                        Title = "Job Details",
                        Name = "JobDetails",
                        Data = JsonConvert.SerializeObject(vacancy)
                    });
                }
                else if (data is ProviderSearchCriteria criteria)
                {
                    trackName = "Open ProviderSearch list " + criteria.ProviderType + "." + criteria.LocationCode;
                    _navigationService.StartView(new LinkItem("Provider List", "ProviderList")
                    {
                        Data = JsonConvert.SerializeObject(criteria)
                    });
                }
                else if (data is Portable.Models.Activity.ActivitySearchCriteria searchCriteria)
                {
                    // With a postcode the track name carries postcode and radius; otherwise it
                    // carries a "-" geopoint and only the radius.
                    if (!string.IsNullOrEmpty(searchCriteria.Postcode))
                    {
                        trackName = $"Open Activity list postcode: {searchCriteria.Postcode}" +
                                    $", radius: {searchCriteria.Radius}";
                    }
                    else
                    {
                        trackName = $"Open Activity list geopoint: -, radius: {searchCriteria.Radius}";
                    }

                    _navigationService.StartView(new LinkItem("Activity List", "ActivityList")
                    {
                        Data = JsonConvert.SerializeObject(searchCriteria)
                    });
                }
                else if (data is TipsAndAdvice tip)
                {
                    trackName = "Open Tip and Advice " + tip.Title;
                    // A tip with a URL opens in the web page view titled by the tip; otherwise the
                    // view named by tip.Screen opens under the "Tips and Advice" title.
                    if (!string.IsNullOrEmpty(tip.Url))
                    {
                        _navigationService.StartView(new LinkItem { Title = tip.Title, Name = "XamarinWebPage", Data = tip.Url });
                    }
                    else
                    {
                        _navigationService.StartView(new LinkItem("Tips and Advice", tip.Screen));
                    }

                    _trackService.TrackEvent(
                        trackName,
                        new Dictionary<string, string> { { "screen", nameof(NavigateToScreen) } });
                }
                else if (data is JobseekerMessage jobseekerMessage)
                {
                    trackName = "jobseeker_message_" + jobseekerMessage.Title;
                    // InternalPage passes LinkContent through unchanged as the web page Data, and
                    // Content wraps Title and LinkContent in serialised HtmlContent. ExternalLink
                    // uses LinkContent as the LinkItem's second constructor argument. Any other
                    // link type navigates nowhere and sends no event.
                    switch (jobseekerMessage.AppActionLinkType)
                    {
                        case AppActionLinkType.InternalPage:
                        case AppActionLinkType.Content:
                            _navigationService.StartView(new LinkItem()
                            {
                                Name = "XamarinWebPage",
                                Data = jobseekerMessage.AppActionLinkType == AppActionLinkType.InternalPage ? jobseekerMessage.LinkContent : JsonConvert.SerializeObject(new HtmlContent
                                {
                                    Title = jobseekerMessage.Title,
                                    Content = jobseekerMessage.LinkContent
                                })
                            });
                            _trackService.TrackEvent(
                                trackName,
                                new Dictionary<string, string> { { "screen", nameof(NavigateToScreen) } });
                            break;
                        case AppActionLinkType.ExternalLink:
                            _navigationService.StartView(new LinkItem("JobseekerMessage_ExternalLink_" + jobseekerMessage.LinkContent, jobseekerMessage.LinkContent));
                            _trackService.TrackEvent(
                                trackName,
                                new Dictionary<string, string> { { "screen", nameof(NavigateToScreen) } });
                            break;
                    }
                }
                else
                {
                    // Unmapped types are only logged; a null argument fails every type test, and
                    // GetType then throws NullReferenceException here.
                    var message = "NavigateToScreen.OpenScreen: No mapping opening screen for obj of type:" + data.GetType().Name;
                    Log.Error(new Exception(message), message);
                }

                // The event is sent before the activity starts, using the trackName chosen in the
                // matching branch.
                if (intent != null)
                {
                    _trackService.TrackEvent(
                        trackName,
                        new Dictionary<string, string> { { "screen", nameof(NavigateToScreen) } });
                    Activity.StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// The navigation members of both interfaces share the same behaviour and forward to
        /// whichever INavigationService the factory resolves at call time.
        /// </summary>
        void INavigationService.StartView(LinkItem menuItem)
        {
            _navigationService.StartView(menuItem);
        }

        public void StartContinuation(Base.Portable.Models.Continuation continuation)
        {
            _navigationService.StartContinuation(continuation);
        }

        void INavigationService.GoBack()
        {
            _navigationService.GoBack();
        }

        void INavigateToScreen.GoBack()
        {
            _navigationService.GoBack();
        }

        void INavigateToScreen.StartView(LinkItem menuItem)
        {
            _navigationService.StartView(menuItem);
        }
    }
}
