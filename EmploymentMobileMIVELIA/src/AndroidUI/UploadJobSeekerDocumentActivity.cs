/*
 * Shows the document upload page. When menu data arrives, it sets the screen title and the view
 * model's document type from that text.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Resumes;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UploadJobSeekerDocumentActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new UploadADocumentPage();
            // Page is set before base.OnCreate, as in the other XFAuthenticatedBaseActivity
            // screens here.
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Overrides the base handler. It casts Page, so it relies on OnCreate having already set
        /// an UploadADocumentPage whose binding context is a JobSeekerDocumentVM.
        /// </summary>
        public override void LoadMenuData(string data)
        {
            // The title follows the parsed type. CoverLetter gives "Upload Cover letter"; every other
            // value gives the résumé title.
            var docType = JobSeekerDocumentType.CoverLetter.ParseEnum(data, JobSeekerDocumentType.Resume);
            Title = docType == JobSeekerDocumentType.CoverLetter ? "Upload Cover letter" : "Upload " + Constants.ResumeWithAccent;
            (((XForms.Views.Resumes.UploadADocumentPage)Page).BindingContext as XForms.VMs.Resumes.JobSeekerDocumentVM).DocumentType = docType;
        }
    }
}
