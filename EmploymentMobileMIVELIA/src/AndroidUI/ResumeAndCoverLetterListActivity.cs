/*
 * Hosts the resumé and cover letter list page inside a drawer activity, embedding it as a support
 * fragment in the left single-pane slot and adding the bottom toolbar. Pause and resume are
 * forwarded to the page after the base handling. When another activity returns a result with data,
 * the returned content URI is opened for writing and handed to the document viewer, which copies
 * into it.
 */
#region Using Directives

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Xamarin.Forms.Platform.Android;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Resumés and Cover letters", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ResumeAndCoverLetterListActivity : AuthenticatedDrawerBaseActivity
    {
        private XForms.Views.Resumes.ListPage Page;
        /// <summary>
        /// Both services are resolved again on every access.
        /// </summary>
        private IDocumentViewer _documentViewer => ServiceFactory.Resolve<IDocumentViewer>();
        private Base.Portable.Services.FileService _fileService => ServiceFactory.Resolve<Base.Portable.Services.FileService>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The menu type is set before base.OnCreate so the base setup already has it.
            FlyoutMenuType = ServiceFactory.Resolve<IMenuOverride>().GetMenuType();
            base.OnCreate(savedInstanceState);

            // Registers this activity as the service's form context and view.
            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;

            Page = new XForms.Views.Resumes.ListPage();
           
            // Xamarin.Forms.ContentPage -> Xamarin.Forms.View -> Xamarin.Forms.Element -> Xamarin.Forms.BindableObject
            var fragment = Page.CreateSupportFragment(this);
            var rootLayout = (ViewGroup)FindViewById(Base.AndroidUI.Resource.Id.base_main_layout);
            ToolbarHelper.InitBottomToolbar(this, rootLayout);

            var trans = SupportFragmentManager.BeginTransaction();
            trans.Add(Resource.Id.singlepane_layout_left, fragment);
            trans.Commit();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Page.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Page.OnResume();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (data != null)
            {
                // Mode "w" opens the destination for writing, and the using block closes the
                // stream after the copy.
                using (var fs = ContentResolver.OpenOutputStream(data.Data, "w"))
                {
                    _documentViewer.CopyStreamToDownloads(fs, data.Data.ToString());
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
