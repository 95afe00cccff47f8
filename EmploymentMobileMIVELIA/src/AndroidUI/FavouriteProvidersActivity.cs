/*
 * Lists favourite providers on a generic list page. After the page is created, the provider
 * service supplies the list model. The provider list controller then wires its favourites
 * messaging to that model, and the view model's appearing logic is run by hand.
 */
using Android.App;
using Android.Widget;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms.Platform.Android;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.XForms.Services;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Favourite Providers", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FavouriteProvidersActivity : GenericListActivity
    {
        IProviderService _providerService => ServiceFactory.Resolve<IProviderService>();
        ProviderListController _providerListController => ServiceFactory.Resolve<ProviderListController>();

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new GenericListPage();
            base.OnCreate(savedInstanceState);
            var pageVM = (Page as GenericListPage).VM;
            pageVM.Model = await _providerService.GetGenericProviderFavouritesListModel();
            // Wiring follows the model assignment because the controller is handed the model
            // itself.
            _providerListController.AssignProviderFavouritesMessaging(pageVM.Model);
            // Called explicitly because the model is assigned asynchronously, after creation has
            // finished.
            await pageVM.OnAppearing();
        }
    }
}
