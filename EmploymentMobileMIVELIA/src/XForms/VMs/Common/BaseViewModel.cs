/*
 * Two dashboard view-model bases, one plain and one generic, keep a flag showing whether the
 * job-seeker dashboard page is refreshing; a small base class raises property-change events only
 * when a value really changes. While a view model is visible, OnAppearing subscribes to the page's
 * refreshing message and copies the sender's IsBusyRefreshing into _busyRefreshing. OnDisappearing
 * removes that subscription, so the flag only follows the dashboard between the two calls.
 * SetProperty stores the new value, runs an optional callback and then raises PropertyChanged, in
 * that order.
 */
using Employment.Mobile.Base.Portable;
using Serilog;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class DashboardBaseVM : BaseViewModel
    {
        /// <summary>
        /// Written only by the refreshing-message handler; subclasses read it to know whether the
        /// dashboard is refreshing.
        /// </summary>
        protected bool _busyRefreshing = false;

        public override async Task OnAppearing()
        {
            MessagingCenter.Subscribe<JobSeekerDashboard.PageVM>(this, JobSeekerDashboard.PageVM.MessageBusyRefreshing, (sender) =>
            {
                Log.Verbose($"DashboardBaseContentView.OnAppearing: {JobSeekerDashboard.PageVM.MessageBusyRefreshing} event IsRefreshing:{sender?.IsBusyRefreshing ?? false}.");
                // A null sender gives false, so a message without a page clears the flag instead
                // of throwing.
                _busyRefreshing = sender?.IsBusyRefreshing ?? false;
            });
        }

        public override async Task OnDisappearing()
        {
            // Removes the subscription made in OnAppearing, so a hidden view model stops updating
            // _busyRefreshing.
            MessagingCenter.Unsubscribe<JobSeekerDashboard.PageVM>(this, JobSeekerDashboard.PageVM.MessageBusyRefreshing);
        }
    }

    /// <summary>
    /// Same subscribe and unsubscribe pairing as the non-generic class, for view models that carry
    /// a typed model.
    /// </summary>
    public class DashboardBaseVM<T> : BaseViewModel<T>
        where T : class
    {
        protected bool _busyRefreshing = false;

        public override async Task OnAppearing()
        {
            MessagingCenter.Subscribe<JobSeekerDashboard.PageVM>(this, JobSeekerDashboard.PageVM.MessageBusyRefreshing, (sender) =>
            {
                Log.Verbose($"DashboardBaseContentView.OnAppearing: {JobSeekerDashboard.PageVM.MessageBusyRefreshing} event IsRefreshing:{sender?.IsBusyRefreshing ?? false}.");
                _busyRefreshing = sender?.IsBusyRefreshing ?? false;
            });
        }

        public override async Task OnDisappearing()
        {
            MessagingCenter.Unsubscribe<JobSeekerDashboard.PageVM>(this, JobSeekerDashboard.PageVM.MessageBusyRefreshing);
        }
    }

    public class NotifiablePropertyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // See: https://github.com/MvvmCross/MvvmCross/blob/develop/MvvmCross/Core/ViewModels/MvxNotifyPropertyChanged.cs

        protected bool SetProperty<T>(ref T backingStore, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // Uses the type's default equality comparer; setting 5 over 5 returns false and raises
            // no event.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The callback runs after the field is stored, so it sees the new value, and before
            // listeners are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
