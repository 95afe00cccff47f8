/*
 * Shows the important notices list. A generic list page is created, and after base creation the
 * jobseeker message service supplies its list model asynchronously.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.Services;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.IoC;
using Newtonsoft.Json;
using SkiaSharp.Views.Forms;
using System;
using Android.Webkit;
using Android.Graphics;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Important Notices", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class JobseekerMessageListActivity : XFBaseActivity
    {
        MIVELIA.Portable.IJobseekerMessageService _jobseekerMessageService => ServiceFactory.Resolve<MIVELIA.Portable.IJobseekerMessageService>();
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new GenericListPage();
            // The page is attached before the await, so the model is written into a page the base
            // activity has already set up; no appearing call follows the assignment here.
            base.OnCreate(savedInstanceState);

            (Page as GenericListPage).VM.Model = await _jobseekerMessageService.GetGenericListModel();
        }
    }
}
