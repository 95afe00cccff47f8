/*
 * Base activity for signed-in screens built from a Xamarin Forms page. A subclass sets Page before
 * calling OnCreate. OnCreate then takes the page's title, gives the view model the "LinkData"
 * extra through LoadMenuData, sets up the toolbar and adds the page as a fragment. Resume and
 * pause are passed on to the page, Back can go to an Rg popup, and permission results go to
 * Xamarin.Essentials and the Permissions plugin. Forms initialisation is checked when the activity
 * is built and again on every resume. If it is missing, Forms is initialised again and an error is
 * logged.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.AndroidUI.Views.Shared;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Services.Interface;
using Java.IO;
using Java.Lang;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Plugin.Media;
using Rg.Plugins.Popup;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using Plugin.Permissions;
using Uri = Android.Net.Uri;
using File = Android.Support.V4.Content.FileProvider;
using Employment.Mobile.MIVELIA.XForms.VMs;
using Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.ProviderTransfer;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Android.App.Activity(Label = "XFAuthenticatedBaseActivity")]
    public class XFAuthenticatedBaseActivity : AuthenticatedBaseActivity, IBaseView, ILoadMenuData
    {
        /// <summary>
        /// The toolbar is set up from Page in OnCreate.
        /// </summary>
        private readonly ToolbarView _toolbarView = new ToolbarView();
        /// <summary>
        /// Left false by default. Only when true does the activity init Rg popups on resume and let
        /// them handle Back.
        /// </summary>
        public bool HasPopUpModal; //can be assigned with help from https://rotorgames.com/api/popuppluginquickstart/4_popup_pluin_usage_in_xamarin_forms_project

        /// <summary>
        /// Forms is checked here, before OnCreate, so Forms is ready before a subclass builds its
        /// page.
        /// </summary>
        public XFAuthenticatedBaseActivity() : base()
        {
            _topMostViewService.view = this;
            CheckAndLogFormsInitialisation();
        }


        protected override int ContentLayout => Resource.Layout.activity_xamarinforms_web_page;

        /// <summary>
        /// Container in activity_xamarinforms_web_page into which the page fragment is added.
        /// </summary>
        private int FragmentFrameId => Resource.Id.fragment_base;

        /// <summary>
        /// Subclasses must assign this before calling base.OnCreate; OnResume and OnPause also
        /// assume it is set.
        /// </summary>
        public BaseContentPage Page { get; set; }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            Log.Verbose($"{GetType().Name}.OnCreate");
            base.OnCreate(savedInstanceState);

            if (Page == null)
                throw new InvalidOperationException("Xamarin Forms page is not initialised");

            // A page with no title leaves the activity title unchanged.
            if (!string.IsNullOrEmpty(Page.Title))
                Title = Page.Title;

            // The extra may be missing, in which case null is passed on, and subclasses may
            // override how the data is used.
            LoadMenuData(Intent.GetStringExtra("LinkData"));

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;

            _toolbarView.InitiliseToolbar(Page);

            var fragment = Page.CreateSupportFragment(this);
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Add(FragmentFrameId, fragment);
            transaction.Commit();

        }

        /// <summary>
        /// Injects the data only when the page's binding context is a BaseViewModel; any other
        /// binding context gets nothing.
        /// </summary>
        public virtual void LoadMenuData(string data)
        {
            (Page.BindingContext as BaseViewModel)?.InjectModel(data);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            //Android does not automatically go back, manually need to call it
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            // Items other than Home are handled by the base implementation.
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();

            _topMostViewService.view = this;
            _topMostViewService.FormContext = this;
            //i.e. From Background / killed
            CheckAndLogFormsInitialisation();
            if (HasPopUpModal)
            {
                Popup.Init(this);
            }

            // Runs after the view service and Forms check above, so the page resumes with Forms
            // ready.
            Page.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Page.OnPause();
        }

        /// <summary>
        /// Passes permission results to Xamarin.Essentials, then the Permissions plugin, then the
        /// base activity, so that requests from any of them complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnBackPressed()
        {
            // Without a popup modal, the condition is true straight away and normal Back runs.
            // With one, normal Back runs only if SendBackPressed returns false.
            if (!HasPopUpModal || !Popup.SendBackPressed(base.OnBackPressed))
            {
                base.OnBackPressed();
            }
        }

        private void CheckAndLogFormsInitialisation()
        {
            if (!Xamarin.Forms.Forms.IsInitialized)
            {
				// Forms is initialised again first; the error is then logged with an exception to
				// record that it had been lost.
				_appInitialiserHelper.InitialiseForms();
                var message = $"XFAuthenticatedBaseActivity.CheckForInitilisation: Forms not initilised in OnResume, ReInitilising";
                Log.Error(new System.Exception(message), message);
            }
        }
    }
}
