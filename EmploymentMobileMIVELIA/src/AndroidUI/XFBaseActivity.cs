/*
 * Base activity for Forms-page screens that do not need a signed-in user. A subclass sets Page
 * before calling OnCreate. OnCreate then sets the title from the page, injects the "LinkData"
 * extra through LoadMenuData, sets up the toolbar and adds the page fragment. Resume and pause go
 * to the page, Back can go to an Rg popup when HasPopUpModal is set, and Forms is initialised
 * again when it is found missing.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Employment.Mobile.MIVELIA.AndroidUI.Views.Shared;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using Rg.Plugins.Popup;
using Xamarin.Forms.Platform.Android;
using Employment.Mobile.MIVELIA.XForms.VMs;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "XFBaseActivity")]
    public class XFBaseActivity : BaseActivity, ILoadMenuData
    {
        /// <summary>
        /// Resolved from the service factory each time it is read, not stored.
        /// </summary>
        protected ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();

        private readonly ToolbarView _toolbarView;

        /// <summary>
        /// Only when true are Rg popups initialised on resume and given Back presses first.
        /// </summary>
        public bool HasPopUpModal; //can be assigned with help from https://rotorgames.com/api/popuppluginquickstart/4_popup_pluin_usage_in_xamarin_forms_project

        /// <summary>
        /// The toolbar view is created here, and Forms is checked before a subclass builds its
        /// page.
        /// </summary>
        public XFBaseActivity() : base()
        {
            _toolbarView = new ToolbarView();
            _topMostViewService.view = this;
            CheckAndLogFormsInitialisation();
        }

        protected override int ContentLayout => Resource.Layout.activity_xamarinforms_web_page;

        private int FragmentFrameId => Resource.Id.fragment_base;

        /// <summary>
        /// Must be assigned by the subclass before base.OnCreate, or OnCreate throws.
        /// </summary>
        public BaseContentPage Page { get; set; }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            Log.Verbose(GetType().Name + ".OnCreate");
            base.OnCreate(savedInstanceState);

            if (Page == null)
                throw new InvalidOperationException("Xamarin Forms page is not initialised");

            // Only a non-empty page title replaces the activity title.
            if (!string.IsNullOrEmpty(Page.Title))
                this.Title = Page.Title;

            // Called before the fragment is added, so an override such as XamarinWebPageActivity's
            // fills the view model before the page is shown.
            LoadMenuData(Intent.GetStringExtra("LinkData"));

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;

            // The toolbar is built from the page before the page is added as a fragment.
            _toolbarView.InitiliseToolbar(Page);

            var fragment = Page.CreateSupportFragment(this);
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Add(FragmentFrameId, fragment);
            transaction.Commit();
        }

        /// <summary>
        /// Does nothing unless the binding context is a BaseViewModel.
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

            // Only the Home item navigates back; other items go to the base handler.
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

            // Called after the Forms check above, so the page resumes with Forms ready.
            Page.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Page.OnPause();
        }

        public override void OnBackPressed()
        {
            // When HasPopUpModal is false, the normal Back runs at once. Otherwise the popup gets
            // the Back press first.
            if (!HasPopUpModal || !Popup.SendBackPressed(base.OnBackPressed))
            {
                base.OnBackPressed();
            }
        }

        private void CheckAndLogFormsInitialisation()
        {
            if (!Xamarin.Forms.Forms.IsInitialized)
            {
				// Forms is reinitialised before the error is logged, so later calls find it ready.
				this._appInitialiserHelper.InitialiseForms();
                var message = "XFBaseActivity.CheckForInitilisation: Forms not initilised in OnResume, ReInitialising";
                Log.Error(new Exception(message), message);
            }
        }
    }
}
