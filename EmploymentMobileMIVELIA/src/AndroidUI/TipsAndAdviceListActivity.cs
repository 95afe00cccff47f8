/*
 * Shows tips and advice in the generic list page. The page is created and base.OnCreate runs
 * first; the list model from the tips and advice service is assigned to the page view model once
 * the asynchronous fetch completes.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Serilog;
using System;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Tips and Advice", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TipsAndAdviceListActivity : XFAuthenticatedBaseActivity
    {
        ITipsAndAdviceService _tipsAndAdviceService => IoC.ServiceFactory.Resolve<ITipsAndAdviceService>();
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new GenericListPage();
            base.OnCreate(savedInstanceState);
            (Page as GenericListPage).VM.Model = await _tipsAndAdviceService.GetGenericListModel();
        }
    }
}
