/*
 * Bridges Xamarin.Forms page lifecycle callbacks to an async view-model lifecycle. The sealed
 * overrides for appearing, disappearing and size allocation each await a virtual Task hook. The
 * default hooks act only when the BindingContext is a BaseViewModel: they call the matching
 * view-model method, then InformViewVMsOfPageEvent with the same event. The first run of the
 * appearing path calls Init, and every later run calls Refresh.
 */
using System;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.XForms.VMs;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.Models;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    public class BaseContentPage : ContentPage
    {
        private long pageAppearingCount = 0;
        private bool initilised = false;

        /// <summary>
        /// Resolves the service from ServiceFactory on each access instead of holding an instance.
        /// </summary>
        protected IMessageService _messageService
        {
            get { return ServiceFactory.Resolve<IMessageService>();}
        }

        protected ITrackService _trackService
        {
            get { return ServiceFactory.Resolve<ITrackService>();}
        }

        public BaseContentPage()
        {
        }

        /// <summary>
        /// Sealed so that subclasses react to size changes through OnPageSizeAllocated rather than
        /// through this override.
        /// </summary>
        protected sealed override async void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            await OnPageSizeAllocated(width, height);
        }

        /// <summary>
        /// Lets callers replay pause and resume as disappear and appear, so a resume also counts
        /// toward pageAppearingCount.
        /// </summary>
        public void OnPause() { OnDisappearing(); }
        public void OnResume() { OnAppearing(); }

        protected sealed override async void OnDisappearing()
        {
            Log.Verbose($"BaseContentPage.OnDisappearing: {this}");
            base.OnDisappearing();

            await OnPageDisappearing();
        }

        protected sealed override async void OnAppearing()
        {
            pageAppearingCount++;

            // On Android the second appearance skips the hooks entirely; on other platforms every
            // appearance runs them. For example, on Android the first call runs Init, the second
            // runs nothing and the third runs Refresh.
            if (Device.RuntimePlatform != Device.Android || pageAppearingCount != 2)
            {
                await OnPageAppearing_internal();
            }

            // Runs only after the awaited hooks finish, because it follows the await in this async
            // void method.
            base.OnAppearing();
        }

        //to cover Android Bug first call they dont call OnSizeAllocated, Second call doesnt do OnAppearing
        async Task OnPageAppearing_internal()
        {
            Log.Verbose($"BaseContentPage.OnPageAppearing: {this}");
            await OnPageAppearing();

            // The flag is set before Init is awaited, so an appearance that arrives while Init is
            // still running goes to Refresh rather than to a second Init.
            if (!initilised)
            {
                initilised = true;
                Log.Verbose($"BaseContentPage.Init: {this}");
                await Init();

            }
            else
            {
                Log.Verbose($"BaseContentPage.Refresh: {this}");
                await Refresh();
            }
        }

        protected virtual async Task Init()
        {
            if (this.BindingContext is BaseViewModel vm)
            {
                await vm?.Init();
                await vm?.InformViewVMsOfPageEvent(PageLifeCycleEvent.Init);
            }
        }

        protected virtual async Task Refresh()
        {
            if (this.BindingContext is BaseViewModel vm)
            {
                await vm?.Refresh();
                await vm?.InformViewVMsOfPageEvent(PageLifeCycleEvent.Refresh);
            }
        }

        protected virtual async Task OnPageAppearing()
        {
            if (this.BindingContext is BaseViewModel vm)
            {
                await vm?.OnAppearing();
                await vm?.InformViewVMsOfPageEvent(PageLifeCycleEvent.OnAppearing);
            }
        }


        protected virtual async Task OnPageDisappearing()
        {
            if (this.BindingContext is BaseViewModel vm)
            {
                await vm?.OnDisappearing();
                await vm?.InformViewVMsOfPageEvent((PageLifeCycleEvent.OnDisappearing));
            }
        }

        protected virtual async Task OnPageSizeAllocated(double width, double height)
        {
            if (this.BindingContext is BaseViewModel vm)
            {
                vm?.OnPageSizeAllocated(width, height);
                await vm?.InformViewVMsOfPageEvent((PageLifeCycleEvent.OnSizeAllocated), width, height);
            }
        }


    }
}
