/*
 * Shows news in the generic list page. The page is created and base.OnCreate runs first; the news
 * service's list model is assigned to the page view model only once the asynchronous fetch
 * completes.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Interface;
using System;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "News", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewsListActivity : XFBaseActivity
    {
        INewsService _newsService => IoC.ServiceFactory.Resolve<INewsService>();

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new GenericListPage();
            base.OnCreate(savedInstanceState);
            (Page as GenericListPage).VM.Model = await _newsService.GetNewsGenericListModel();
        }
    }
}
