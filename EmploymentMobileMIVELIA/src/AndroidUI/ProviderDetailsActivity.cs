/*
 * Shows one provider's details and map, with favourite and share menu actions. LoadMenuData
 * receives JSON that is either a provider contract or a provider details object. For a contract,
 * its site codes are used to fetch the provider. Either way, it then asks the provider service for
 * the details-and-map model, or shows an alert and navigates back when none comes. The loaded
 * details sit in a field that the menu, resume handling and authentication messages read to draw
 * the heart icon.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Android.Support.V4.Content;
using Employment.Mobile.MIVELIA.XForms.Services;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Provider Details", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProviderDetailsActivity : XFBaseActivity
    {
        IProviderService _providerService => ServiceFactory.Resolve<IProviderService>();
        INavigationService _navigationService => ServiceFactory.Resolve<INavigationService>();
        /// <summary>
        /// Captured when the menu is inflated and null until then, so icon updates made before that
        /// are skipped.
        /// </summary>
        IMenuItem _favouriteMenuItem;
        /// <summary>
        /// Null until LoadMenuData sets it; the favourite and share actions break out early while
        /// it is null.
        /// </summary>
        private ProviderDetails _providerDetails;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new DetailsAndMapPage();
            base.OnCreate(savedInstanceState);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_provider_details, menu);
            _favouriteMenuItem = menu.FindItem(Resource.Id.mi_favourite);
            // Applies the heart state at menu creation, covering details that were loaded before
            // the menu existed.
            SetFavouriteProviderState(_providerDetails?.IsFavourite ?? false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mi_favourite:
                    if (_providerDetails == null)
                        break;
                    // Blocks until the toggle completes, so the returned details are in place
                    // before the icon is updated below.
                    AsyncHelpers.RunSync(async () =>
                    {
                        _providerDetails = await _providerService.Favourite_Touch(_providerDetails);
                    });

                    SetFavouriteProviderState(_providerDetails.IsFavourite);
                    // Caches the changed details under a fixed key for the cache's TenMinutes span
                    // after each toggle.
                    _cacheProvider.Set<ProviderDetails>("ProviderDetails_FavouriteStateChanged", _providerDetails, _cacheProvider.TenMinutes, CacheClassification.Model, 1, null, CacheItemPriority.Normal, true);
                    break;
                case Resource.Id.mi_share:
                    if (_providerDetails == null)
                        break;
                    // Runs the share action synchronously; its result is not used.
                    AsyncHelpers.RunSync(() =>
                    {
                        return _providerService.Share_Touch(_providerDetails);
                    });
                    break;
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    break;
            }

            return true;
        }

        public override async void LoadMenuData(string data)
        {
            if (!string.IsNullOrEmpty(data)) // if data is not null and data is JSON, try to deserialise JSON
            {
                if (Utilities.IsJson(data))
                {
                    // Any JSON is first read as a provider contract; only a non-empty ContractId
                    // takes the contract path, so plain details JSON falls to the else branch.
                    var providerContract = JsonConvert.DeserializeObject<ProviderContract>(data); //check for ProviderContract data
                    if (!string.IsNullOrEmpty(providerContract?.ContractId))
                    {
                        _providerDetails = await _providerService.GetProvider(providerContract.SiteCode, providerContract.ContractTypeCode, providerContract.SiteSpecialty);
                        // Marks details fetched through a contract as a provider transfer.
                        if (_providerDetails != null)
                            _providerDetails.IsDESProviderTransfer = true;
                    }
                    else
                    {
                        _providerDetails = JsonConvert.DeserializeObject<ProviderDetails>(data);
                    }

                    await LoadDetailsOrShowError();
                }
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Drops the authentication subscription while paused, so the handler does not run in
            // the background.
            Xamarin.Forms.MessagingCenter.Unsubscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete");
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Unsubscribes before subscribing, so repeated resumes leave a single handler.
            Xamarin.Forms.MessagingCenter.Unsubscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete");

            // After an authentication-complete message, redraws the heart from the current
            // details.
            Xamarin.Forms.MessagingCenter.Subscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete", (o =>
            {
                Log.Verbose(string.Format("ProviderDetailsActivity.OnResume: {0} event, IsAuthenticated:{1}", "OAuth.AuthenticationComplete", AuthenticationController.IsAuthenticated));
                SetFavouriteProviderState(_providerDetails?.IsFavourite ?? false);
            }));

            SetFavouriteProviderState(_providerDetails?.IsFavourite ?? false);
        }

        private void SetFavouriteProviderState(bool isFavourited)
        {
            if (_favouriteMenuItem != null)
            {
                _favouriteMenuItem.SetChecked(isFavourited);
                _favouriteMenuItem.SetIcon(isFavourited ? Resource.Drawable.ic_heart : Resource.Drawable.ic_heart_empty);
            }
        }

        private async Task LoadDetailsOrShowError()
        {
            var model = await _providerService.GetDetailsAndMap(_providerDetails);
            var VM = (Page as DetailsAndMapPage).VM;
            // A null model means no details could be built; the alert is awaited, so navigation
            // goes back only after it completes.
            if (model != null)
                VM.Model = model;
            else
            {
                await _messageService.DisplayAlertMessageDialogForResult("Information", "Provider not found.", "OK", null);
                _navigationService.GoBack();
            }
        }
    }
}
