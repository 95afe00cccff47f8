/*
 * Base view model with a title, toolbar settings and a page-loaded flag. It also keeps a set of
 * child view models registered with it, so one page can pass its lifecycle events on to each of
 * them. Children join through AddVMPage or AddAndInitVMPage and leave one at a time, by predicate
 * or by exact type, optionally receiving OnDisappearing first. InformViewVMsOfPageEvent calls the
 * matching hook on every registered child, and the hooks here are empty virtual methods for
 * subclasses.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Newtonsoft.Json;
using Employment.Mobile.MIVELIA.XForms.Models;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Employment.Mobile.MIVELIA.Portable.Models;

namespace Employment.Mobile.MIVELIA.XForms.VMs
{
    public class BaseViewModel : NotifiablePropertyModel
    {
        /// <summary>
        /// Registered child view models; AddVMPage stores as the int the entry count at the time of
        /// adding.
        /// </summary>
        private ConcurrentDictionary<BaseViewModel, int> _pageLifecycleViews = new ConcurrentDictionary<BaseViewModel, int>();
        private string _title;
        /// <summary>
        /// Starts as true, so assigning true first causes no change and sends no message.
        /// </summary>
        private bool _pageLoaded = true;

        /// <summary>
        /// Each access resolves the service again from ServiceFactory; nothing is cached in this
        /// class.
        /// </summary>
        protected IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();

        protected INavigateToScreen _navigateToScreen => ServiceFactory.Resolve<INavigateToScreen>();

        protected ITrackService _trackService => ServiceFactory.Resolve<ITrackService>();

        protected ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();

        protected IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();

        protected ICMSService _cmsService => ServiceFactory.Resolve<ICMSService>();

        public bool ShowToolbar { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool PageLoaded
        {
            get => _pageLoaded;
            set
            {
                // The message is sent only when SetProperty reports a change, so repeated
                // assignments of the same value stay silent.
                if (SetProperty(ref _pageLoaded, value))
                {
                    MessagingCenter.Send(this, "BasePageLoadedPropertyChanged");
                }
            }
        }

        public int ToolbarHeight { get; set; } = 50;

        public BaseViewModel()
        {
        }

        /// <summary>
        /// These hooks contain no await, so each returned Task is already complete and callers that
        /// await them continue at once.
        /// </summary>
        public virtual async Task OnDisappearing()
        {
        }

        public virtual async Task OnAppearing()
        {
        }

        public virtual async Task Init()
        {
        }

        public virtual void InjectModel(string data)
        {
        }

        public virtual async Task Refresh()
        {
        }

        public virtual void OnPageSizeAllocated(double width, double height)
        {
        }

        public void AddVMPage(BaseViewModel baseViewModel)
        {
            // Indexer assignment adds or overwrites: adding A then B gives A=0 and B=1, and adding
            // A again sets A=2 without duplicating it.
            _pageLifecycleViews[baseViewModel] = _pageLifecycleViews.Count;
        }

        protected async Task AddAndInitVMPage(BaseViewModel baseViewModel, bool needsInit = false)
        {
            AddVMPage(baseViewModel);
            if (needsInit)
            {
                // OnAppearing is awaited before Init, so a newly added child sees appearing first.
                await baseViewModel.OnAppearing();
                await baseViewModel.Init();
            }
        }

        public async Task RemoveVMPage(BaseViewModel baseViewModel, bool needsDisappearing = false)
        {
            if (baseViewModel != null)
            {
                if (needsDisappearing)
                {
                    await baseViewModel.OnDisappearing();
                }
                // Removing a child that is not registered does nothing.
                _pageLifecycleViews.TryRemove(baseViewModel, out int _);
            }
        }

        public async Task RemoveAllVMPages(System.Linq.Expressions.Expression<Func<BaseViewModel, bool>> predicate = null, bool needsDisappearing = false)
        {
            if (predicate == null)
            {
                // Enumerating a ConcurrentDictionary while entries are removed does not throw, so
                // children can be removed inside this loop.
                foreach (var page in _pageLifecycleViews)
                {
                    await RemoveVMPage(page.Key, needsDisappearing);
                }
            }
            else
            {
                // Keys returns a snapshot collection, and the expression is evaluated over it
                // lazily as the loop runs.
                var pagesToRemove = _pageLifecycleViews.Keys.AsQueryable().Where(predicate);
                foreach (var page in pagesToRemove)
                {
                    await RemoveVMPage(page, needsDisappearing);
                }
            }
        }

        public async Task RemoveAllVMPagesByType(Type type, bool needsDisappearing = false)
        {
            // The match is on the exact type, so instances of classes derived from type are kept.
            await RemoveAllVMPages(a => a.GetType() == type, needsDisappearing);
        }
        public async Task InformViewVMsOfPageEvent(PageLifeCycleEvent pageLifeCycleEvent, double? width= null, double? height = null)
        {
            // Nothing happens when no child is registered.
            if (_pageLifecycleViews?.Any() == true)
            {
                switch (pageLifeCycleEvent)
                {
                    case PageLifeCycleEvent.Init:
                        // Children are awaited one after another in the dictionary's enumeration
                        // order, which is not guaranteed to be the order in which they were added.
                        foreach (KeyValuePair<BaseViewModel, int> item in _pageLifecycleViews)
                        {
                            await item.Key.Init();
                        }
                        break;
                    case PageLifeCycleEvent.OnAppearing:
                        foreach (KeyValuePair<BaseViewModel, int> item in _pageLifecycleViews)
                        {
                            await item.Key.OnAppearing();
                        }
                        break;
                    case PageLifeCycleEvent.OnDisappearing:
                        foreach (KeyValuePair<BaseViewModel, int> item in _pageLifecycleViews)
                        {
                            await item.Key.OnDisappearing();
                        }
                        break;
                    case PageLifeCycleEvent.Refresh:
                        foreach (KeyValuePair<BaseViewModel, int> item in _pageLifecycleViews)
                        {
                            await item.Key.Refresh();
                        }
                        break;
                    case PageLifeCycleEvent.OnSizeAllocated:
                        foreach (KeyValuePair<BaseViewModel, int> item in _pageLifecycleViews)
                        {
                            // A missing width or height is passed as 0.
                            item.Key.OnPageSizeAllocated(width.GetValueOrDefault(), height.GetValueOrDefault());
                        }
                        break;
                    // Any other event value is ignored.
                    default:
                        break;

                }
            }
        }
    }
}
